// Stand-in for the OneSignal push notification SDK: this device gets a player id when the game
// finishes initializing, and notifications posted to that id are kept in PostedNotifications
// instead of being sent.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

public class OSNotificationOpenedResult
{
}

public class OSSubscriptionState
{
    public string userId;
}

public class OSPermissionSubscriptionState
{
    public OSSubscriptionState subscriptionStatus;
}

public class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    /// <summary>
    /// Every notification accepted by PostNotification, in the order posted.
    /// </summary>
    public static List<Dictionary<string, object>> PostedNotifications = new List<Dictionary<string, object>>();

    // This device's player id; null until the first EndInit.
    private static string playerId;

    public class Builder
    {
        internal Builder()
        {
        }

        // No notification is ever opened here, so the handler is never called.
        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            return this;
        }

        /// <summary>
        /// Gives this device its player id, which stays the same afterwards.
        /// </summary>
        public void EndInit()
        {
            if (playerId == null)
            {
                playerId = Guid.NewGuid().ToString();
            }
        }
    }

    public static Builder StartInit(string appId)
    {
        return new Builder();
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        OSPermissionSubscriptionState state = new OSPermissionSubscriptionState();
        state.subscriptionStatus = new OSSubscriptionState();
        state.subscriptionStatus.userId = playerId;
        return state;
    }

    /// <summary>
    /// Keeps the notification when it has contents and is addressed only to known player ids, and
    /// answers success with its id; otherwise answers failure with the reason.
    /// </summary>
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
    {
        object ids;
        data.TryGetValue("include_player_ids", out ids);
        List<string> players = ids as List<string>;
        if (!data.ContainsKey("contents") || players == null || players.Count == 0 || players.Exists(id => id == null || id != playerId))
        {
            onFailure(new Dictionary<string, object> { { "errors", "All included players are not subscribed" } });
            return;
        }
        PostedNotifications.Add(new Dictionary<string, object>(data));
        onSuccess(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString() }, { "recipients", players.Count } });
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            // Letters such as Cyrillic are written as they are, not as \u escapes.
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
            return JsonSerializer.Serialize(obj, options);
        }
    }
}
