/*
 * Tests for the shop, the rewarded video, the interstitial countdown and push scheduling. Each
 * test calls StartGame, drives the UI through Run command strings, and then checks the shared Log,
 * Stats and objects fetched with Find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CompleteProject;
using GoogleMobileAds.Api;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void StoreAnswersUnpaidAndOnlyProcessedPurchasesCredit()
    {
        StartGame();
        Run("click Canvas/NewGame", "click LevelPopups/Shop");
        // The store declines all six purchases. The log therefore gets six PaymentDeclined lines,
        // and vialCount stays at 200.
        foreach (string amount in new[] { "500", "1500", "5000", "10000", "20000", "Sale10000" }) Run("click LevelPopups/ShopPopup/Buy" + amount);
        Assert.Equal(6, Log.ToString().Split('\n').Count(line => line.Contains("PurchaseFailureReason: PaymentDeclined")));
        Assert.Equal(200, Stats.vialCount);

        var purchaser = Find<Purchaser>("LevelPopups");
        var credits = new Dictionary<string, int>
        {
            { "flasks500", 500 }, { "flasks1500", 1500 }, { "flasks5000", 5000 },
            { "flasks10000", 10000 }, { "flasks20000", 20000 }, { "saleflasks10000", 10000 }, { "unknown", 0 },
        };
        // ProcessPurchase is called directly for each product id. Comparing against the count read
        // just before each call keeps every check independent of iteration order. The "unknown" id
        // adds nothing and is expected to be logged as unrecognized.
        foreach (var credit in credits)
        {
            int before = Stats.vialCount;
            purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(credit.Key, ProductType.Consumable)));
            Assert.Equal(before + credit.Value, Stats.vialCount);
        }
        Assert.Contains("Unrecognized product: 'unknown'", Log.ToString());

        // On Android, restoring is expected to log that it is unsupported rather than restore
        // anything.
        purchaser.RestorePurchases();
        Assert.Contains("Not supported on this platform. Current = Android", Log.ToString());
    }

    [Fact]
    public void AWatchedVideoGivesAHundredVialsAndTheNextIsLoaded()
    {
        StartGame();
        Run("click Canvas/NewGame", "click LevelPopups/Gift");
        Assert.True(Find<Button>("LevelPopups/GiftPopup/WatchVideo").interactable);
        // Clicking disables the button, and no vials are added yet. Only the "closead" command
        // credits the reward (200 to 300) and re-enables the button.
        Run("click LevelPopups/GiftPopup/WatchVideo");
        Assert.False(Find<Button>("LevelPopups/GiftPopup/WatchVideo").interactable);
        Assert.Equal(200, Stats.vialCount);
        Run("closead");
        Assert.Equal(300, Stats.vialCount);
        Assert.True(Find<Button>("LevelPopups/GiftPopup/WatchVideo").interactable);
    }

    [Fact]
    public void InterstitialShowsWhenTheCountdownRunsOut()
    {
        StartGame();
        // Losing lowers the countdown from 5 to 2 without reaching zero, so no interstitial is
        // shown.
        CurrentLevelManagerScript.BeforeAdsCount = 5;
        LoseLevel();
        Assert.Equal(2, CurrentLevelManagerScript.BeforeAdsCount);
        Assert.False(GoogleAdmob.AdmobInstance.isInterstitialShownNow);

        // With the countdown at 1, the win runs it out. The ad shows, the counter resets to
        // showAdsAfter, and the music is muted until the ad closes, which restores volume 0.85.
        CurrentLevelManagerScript.BeforeAdsCount = 1;
        Run("click LosePopup/Restart");
        WinThisLevel();
        Assert.True(GoogleAdmob.AdmobInstance.isInterstitialShownNow);
        Assert.Equal(GameManager.GM.showAdsAfter, CurrentLevelManagerScript.BeforeAdsCount);
        Run("wait 0.1");
        Assert.Equal(0, Find<UnityEngine.AudioSource>("GameManager").volume);

        Run("closead");
        Assert.False(GoogleAdmob.AdmobInstance.isInterstitialShownNow);
        Assert.Equal(0.85f, Find<UnityEngine.AudioSource>("GameManager").volume);
        Assert.True(GoogleAdmob.AdmobInstance.ShowInterstitial());
    }

    [Fact]
    public void PushIsPostedForThisDeviceToBeSentLater()
    {
        StartGame();
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is switched to ru-RU so the notification gets both "en" and "ru" texts. It
        // is restored in finally so later tests keep the original culture.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            PushNotification.instance.createPushBoxWillBeOpenedInMinutes(10);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        // The newest posted notification must target only this device's userId. Its send_after
        // must fall within 9 to 11 minutes, which gives slack around the requested 10.
        Dictionary<string, object> notification = OneSignal.PostedNotifications.Last();
        var contents = (Dictionary<string, string>)notification["contents"];
        Assert.Equal(new[] { "en", "ru" }, contents.Keys);
        Assert.Equal(new[] { OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId }, (List<string>)notification["include_player_ids"]);
        DateTime sendAfter = DateTime.Parse((string)notification["send_after"], CultureInfo.InvariantCulture);
        Assert.InRange((sendAfter - DateTime.UtcNow).TotalMinutes, 9, 11);
        Assert.Contains("Notification posted successful", Log.ToString());
    }
}
