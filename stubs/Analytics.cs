// Stand-in for Unity Analytics and Remote Settings: events are kept in Analytics.Events and
// written to the log instead of being sent; remote settings are read from remote-settings.json in
// the persistent data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
        AnalyticsDisabled,
        TooManyItems,
        SizeLimitReached,
        TooManyRequests,
        InvalidData,
        UnsupportedPlatform
    }

    public class AnalyticsEventRecord
    {
        public AnalyticsEventRecord(string name, Dictionary<string, object> data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; private set; }
        public Dictionary<string, object> Data { get; private set; }
    }

    public static class Analytics
    {
        /// <summary>
        /// Every event sent, in order, each with a copy of its data.
        /// </summary>
        public static readonly List<AnalyticsEventRecord> Events = new List<AnalyticsEventRecord>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = new Dictionary<string, object>(eventData);
            Events.Add(new AnalyticsEventRecord(customEventName, data));
            Debug.Log("Analytics: " + customEventName + " " + Describe(data));
            return AnalyticsResult.Ok;
        }

        internal static void Reset()
        {
            Events.Clear();
        }

        private static string Describe(Dictionary<string, object> data)
        {
            StringBuilder text = new StringBuilder("{");
            foreach (KeyValuePair<string, object> pair in data)
            {
                if (text.Length > 1)
                {
                    text.Append(", ");
                }
                text.Append(pair.Key).Append(": ").Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            return text.Append("}").ToString();
        }
    }

    /// <summary>
    /// Standard events, sent as custom events with the level under "level_name" and "level_index"
    /// ahead of the given data; the standard keys win over given data of the same name.
    /// </summary>
    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(string levelName)
        {
            return Send("level_start", levelName, null, null);
        }

        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null)
        {
            return Send("level_fail", levelName, null, eventData);
        }

        public static AnalyticsResult LevelComplete(string levelName, int levelIndex, IDictionary<string, object> eventData = null)
        {
            return Send("level_complete", levelName, levelIndex, eventData);
        }

        private static AnalyticsResult Send(string eventName, string levelName, int? levelIndex, IDictionary<string, object> eventData)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("level_name", levelName);
            if (levelIndex.HasValue)
            {
                data.Add("level_index", levelIndex.Value);
            }
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    if (!data.ContainsKey(pair.Key))
                    {
                        data.Add(pair.Key, pair.Value);
                    }
                }
            }
            return Analytics.CustomEvent(eventName, data);
        }
    }
}

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        private static UpdatedEventHandler updated;
        private static bool updatePending;

        /// <summary>
        /// Adding a handler asks for an update, which is raised once at the start of the next frame.
        /// </summary>
        public static event UpdatedEventHandler Updated
        {
            add
            {
                if (value != null)
                {
                    updated += value;
                    updatePending = true;
                }
            }
            remove
            {
                updated -= value;
            }
        }

        /// <summary>
        /// Called by the engine at the start of every frame.
        /// </summary>
        internal static void OnFrame()
        {
            if (!updatePending)
            {
                return;
            }
            updatePending = false;
            UpdatedEventHandler handler = updated;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// The key's value in remote-settings.json, or the default when the file or the key is
        /// missing.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            string path = Path.Combine(Application.persistentDataPath, "remote-settings.json");
            if (!File.Exists(path))
            {
                return defaultValue;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement value;
                return document.RootElement.TryGetProperty(key, out value) ? value.GetInt32() : defaultValue;
            }
        }

        internal static void Reset()
        {
            updated = null;
            updatePending = false;
        }
    }
}
