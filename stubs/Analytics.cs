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

        /// <summary>
        /// Answers InvalidData, keeping nothing, when the name is empty.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName))
            {
                return AnalyticsResult.InvalidData;
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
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
        private const string FileName = "remote-settings.json";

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
        /// The key's integer value in remote-settings.json, or the default when the file, the key or
        /// an integer value is missing.
        /// </summary>
        public static int GetInt(string key, int defaultValue)
        {
            string folder = Application.persistentDataPath;
            if (key == null || string.IsNullOrEmpty(folder))
            {
                return defaultValue;
            }
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path))
            {
                return defaultValue;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement value;
                    int number;
                    if (document.RootElement.ValueKind == JsonValueKind.Object
                        && document.RootElement.TryGetProperty(key, out value)
                        && value.ValueKind == JsonValueKind.Number
                        && value.TryGetInt32(out number))
                    {
                        return number;
                    }
                }
            }
            catch (JsonException)
            {
                Debug.Log("RemoteSettings: " + path + " is not valid JSON; using defaults");
            }
            catch (IOException)
            {
                Debug.Log("RemoteSettings: " + path + " cannot be read; using defaults");
            }
            return defaultValue;
        }

        internal static void Reset()
        {
            updated = null;
            updatePending = false;
        }
    }
}
