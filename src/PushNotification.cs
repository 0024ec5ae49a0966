/*
 * Sets up OneSignal on start with a handler for opened notifications, shows notifications even
 * while the app is in focus, and stores itself in a static instance so other code can call
 * createPushBoxWillBeOpenedInMinutes. That method posts a notification with English and Russian
 * text aimed only at this device's OneSignal user id and scheduled the given number of minutes
 * from now. It then logs the service's success or failure reply as JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using OneSignalPush.MiniJSON;
using System;
using System.Globalization;

public class PushNotification : MonoBehaviour {
    public static PushNotification instance;
	// Use this for initialization
	void Start () {
        // Replace 'YOUR_ONESIGNAL_APP_ID' with your OneSignal App ID.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
            .HandleNotificationOpened(HandleNotificationOpened)
            .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

        instance = this;
	}

    private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
    }

    public void createPushBoxWillBeOpenedInMinutes(int minutes) {
        Debug.Log("called createPushBoxWillBeOpenedInMinutes");

        // This device's subscription user id is the only recipient listed.
        string playerId = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;

        // Build a notification object
        Dictionary<string, object> notification = new Dictionary<string, object>();
        // Put your message/alert text here. It is shown on Notification and passed to your Handler (depending on setting)
        notification["contents"] = new Dictionary<string, string>()
        {
            {"en", "DNA is done! New skin is ready."},
            { "ru", "Ура! Новый вид бактерии открыт"}
        };
        notification["include_player_ids"] = new List<string>()
        {
            playerId
        };
        // Adds the minutes to the current UTC time, and "U" formats the result as a full universal
        // date and time in the invariant culture; e.g. 30 minutes at 12:00 UTC schedules 12:30.
        DateTime date = DateTime.Now.ToUniversalTime().AddMinutes(minutes);
        notification["send_after"] = date.ToString("U", CultureInfo.InvariantCulture);

        OneSignal.PostNotification(notification, (Dictionary<string, object> responseSuccess) =>
        {
            string oneSignalDebugMessage = "Notification posted successful! Delayed by about 30 secounds to give you time to press the home button to see a notification vs an in-app alert.\n"
                                     + Json.Serialize(responseSuccess);
            Debug.Log(oneSignalDebugMessage);
        }, (Dictionary<string, object> responseFailure) =>
        {
            string oneSignalDebugMessage = "Notification failed to post:\n" + Json.Serialize(responseFailure);
            Debug.Log(oneSignalDebugMessage);
        });
    }
}
