/*
 * Drives the level-select scene with GameTest's click commands. It checks season paging, the
 * thousand-vial season unlock with its no-vials and store popups, popups that stop time, the
 * animated vial counter, the decoration animator's delay, and key skins bought on a timer. Each
 * test starts with StartGame, which builds a new host over an empty save folder, so every vial sum
 * here starts from the new-save count of 200 checked in the first test.
 */
using System;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : GameTest
{
    [Fact]
    public void SeasonPagesAndLevelButtons()
    {
        StartGame();
        Run("click Canvas/NewGame");
        // A new save shows 200 vials; the unlock, gift and skin sums below all start from this
        // count.
        Assert.Equal("200", Find<Text>("NewLevelControls/VialText").text);
        // On the first season page Prev is not interactable, so paging cannot go below Season 1.
        Assert.False(Find<Button>("NewLevelControls/Prev").interactable);

        Run("click NewLevelControls/Next");
        Assert.Equal("Season 2", Find<Text>("NewLevelControls/SeasonText").text);
        // With no stars earned, Season 2 stays behind its Lock, and for a fresh save the lock
        // popup's two star texts read 25 and 0.
        Assert.Equal("/50", Find<Text>("NewLevelControls/StarsNeedText").text);
        Assert.True(GameHost.Find("NewLevelControls/Seasons/Season2").activeSelf);
        Assert.False(GameHost.Find("NewLevelControls/Seasons/Season1").activeSelf);
        Assert.True(GameHost.Find("NewLevelControls/Lock").activeSelf);
        Assert.Equal("25", Find<Text>("NewLevelControls/Lock/LockPopup/firstText/StarText").text);
        Assert.Equal("0", Find<Text>("NewLevelControls/Lock/LockPopup/secondText/StarText").text);

        Run("click NewLevelControls/Prev");
        Assert.Equal("Season 1", Find<Text>("NewLevelControls/SeasonText").text);
        // Returning to Season 1 hides the lock, since the first season is open from the start.
        Assert.False(GameHost.Find("NewLevelControls/Lock").activeSelf);

        // Clicking a level button sets currentLevel and loads that level's scene by its path,
        // opening the PreLevelPopup titled with the number.
        Run("click NewLevelControls/grids/Level7");
        Assert.Equal(7, GameManager.GM.currentLevel);
        Assert.Equal("Scenes/Levels/Level7", SceneManager.GetActiveScene().name);
        Assert.Equal("Level 7", Find<Text>("PreLevelPopup/Title").text);
    }

    [Fact]
    public void UnlockingASeasonTakesAThousandVialsOrAsksForMore()
    {
        StartGame();
        // With 200 vials the thousand-vial unlock cannot be paid, so NoVialsPopup opens instead.
        Run("click Canvas/NewGame", "click NewLevelControls/Next", "click NewLevelControls/Lock/LockPopup/Unlock");
        Assert.True(GameHost.Find("NewLevelControls/NoVialsPopup").activeSelf);
        Run("click NewLevelControls/NoVialsPopup/NotNow");
        Assert.False(GameHost.Find("NewLevelControls/NoVialsPopup").activeSelf);
        // ToStore closes the no-vials popup and opens the vial store, which is closed again before
        // the purchase below.
        Run("click NewLevelControls/Lock/LockPopup/Unlock", "click NewLevelControls/NoVialsPopup/ToStore");
        Assert.False(GameHost.Find("NewLevelControls/NoVialsPopup").activeSelf);
        Assert.True(GameHost.Find("LevelPopups/VialPopup").activeSelf);
        Run("click LevelPopups/VialPopup/Close");

        // The purchase goes straight to the Purchaser component on LevelPopups, with no store UI.
        // Worked sum: 200 at the start, plus 1500, minus 1000 for the unlock, leaves the 700
        // checked two lines below.
        Find<Purchaser>("LevelPopups").ProcessPurchase(new PurchaseEventArgs(new Product("flasks1500", ProductType.Consumable)));
        Run("click NewLevelControls/Lock/LockPopup/Unlock");
        Assert.Equal(700, Stats.vialCount);
        Assert.False(GameHost.Find("NewLevelControls/Lock").activeSelf);
        // The unlock is written to save.json at once: the first entry of SeasonIsOpen reads 1.
        Assert.Equal(1, ReadSave().GetProperty("SeasonIsOpen")[0].GetInt32());
    }

    [Fact]
    public void PopupsOpenAndCloseAndStopTime()
    {
        StartGame();
        Run("click Canvas/NewGame");
        // PopupStopsTime checks that timeScale is 0 while each popup is open and 1 after Close;
        // the shop's money text shows the same 200 vials while it is open.
        PopupStopsTime("click LevelPopups/Gift", "LevelPopups/GiftPopup", "click LevelPopups/GiftPopup/Close");
        PopupStopsTime("click LevelPopups/Shop", "LevelPopups/ShopPopup", "click LevelPopups/ShopPopup/Close",
            () => Assert.Equal("200", Find<Text>("LevelPopups/ShopPopup/Money/MoneyText").text));
        PopupStopsTime("click SaleManager/Sale", "SaleManager/SalePopup", "click SaleManager/SalePopup/Close");

        // The vial popup is checked only for opening and closing, not for time.
        Run("click LevelPopups/Vials");
        Assert.True(GameHost.Find("LevelPopups/VialPopup").activeSelf);
        Run("click LevelPopups/VialPopup/Close");
        Assert.False(GameHost.Find("LevelPopups/VialPopup").activeSelf);
    }

    [Fact]
    public void VialCounterRunsToTheNewCountOverASecond()
    {
        StartGame();
        // The counter moves over real time, so frames are paced for this test.
        Game.Paced = true;
        // Watching the gift video and closing the ad adds 100 vials, which takes the target from
        // 200 to 300.
        Run("click Canvas/NewGame", "click LevelPopups/Gift", "click LevelPopups/GiftPopup/WatchVideo", "closead");
        Run("wait 0.5");
        int shown = int.Parse(Find<Text>("VialCounter/Text").text);
        // Half a second in, the shown count is strictly between the old and the new count.
        Assert.InRange(shown, 201, 299);
        Run("wait 0.6");
        // After 1.1 seconds in all, the counter has reached 300, so the run takes no more than
        // about a second.
        Assert.Equal("300", Find<Text>("VialCounter/Text").text);
    }

    [Fact]
    public void DecorationStartsItsAnimatorAfterADelay()
    {
        StartGame();
        Run("click Canvas/NewGame");
        Animator animator = Find<Animator>("Decoration");
        Assert.InRange(animator.speed, 0.1f, 0.25f);
        // WaitFor allows up to 4.1 game seconds, about 246 frames at 60 per second, for the
        // animator to become enabled.
        Assert.True(WaitFor(() => animator.enabled, 4.1f));
    }

    [Fact]
    public void KeySkinsAreBoughtOnATimerAndSelectedWhenItRunsOut()
    {
        StartGame();
        Run("click Canvas/NewGame");
        Assert.Equal(4, GameHost.Find("SkinManager/spriteForMoney").transform.childCount);
        Assert.Equal("100", Find<Text>("SkinManager/spriteForMoney/[2]/ButtonPrice/Text").text);
        // Key skins cost 100 vials plus a three-hour wait, shown as "100 + 3h"; skin 0 starts
        // selected.
        Assert.Equal("100 + 3h", Find<Text>("SkinManager/spriteForPushWithKey/[2]/ButtonPrice/Text").text);
        Assert.True(GameHost.Find("SkinManager/spriteForPushWithKey/[0]/Selected").activeSelf);

        // The notification count is taken first, so the check below sees exactly one new
        // notification posted by the purchase.
        int posted = OneSignal.PostedNotifications.Count;
        Run("click SkinManager/spriteForPushWithKey/[2]");
        Assert.Equal(100, Stats.vialCount);
        // The purchase takes 100 of the 200 vials, and the price label becomes a countdown just
        // under three hours.
        Assert.StartsWith("02:59:", Find<Text>("SkinManager/spriteForPushWithKey/[2]/ButtonPrice/Text").text);
        Assert.Equal(posted + 1, OneSignal.PostedNotifications.Count);
        Run("click SkinManager/spriteForPushWithKey/[1]");
        // Clicking skin 1 while skin 2's timer runs adds no second entry: only one of indices 1
        // and 2 is in openedSkin.
        Assert.Equal(1, Stats.openedSkin.Count(skin => skin.index == 1 || skin.index == 2));

        // Setting openedAfter to one tick before now ends the timer, so the next click selects the
        // skin, and selectedSkinIndex 2 is saved.
        Stats.openedSkin.Single(skin => skin.index == 2).openedAfter = DateTime.Now.Ticks - 1;
        Run("click SkinManager/spriteForPushWithKey/[2]");
        Assert.Equal(2, ReadSave().GetProperty("selectedSkinIndex").GetInt32());
        Assert.False(GameHost.Find("SkinManager/spriteForPushWithKey/[2]/ButtonPrice").activeSelf);
        Assert.True(GameHost.Find("SkinManager/spriteForPushWithKey/[2]/Selected").activeSelf);

        Run("click NewLevelControls/grids/Level1");
        // In a level the player's cell takes the selected skin's sprite, named group and index,
        // while the enemy keeps its team sprite.
        Assert.Equal("spriteForPushWithKey-2", Find<SpriteRenderer>("PlayerCell").sprite.name);
        Assert.Equal("cell-PinkEnemy", Find<SpriteRenderer>("EnemyCell").sprite.name);
    }
}
