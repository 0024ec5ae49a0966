/*
 * Checks what starts keep and load: the first save's contents, the launch counters, passed levels
 * with their stars, padding of a short save, the remote ad interval and analytics events. A repeat
 * call to StartGame reuses the same save folder, so the second start reads what the first wrote.
 * Files written with WriteFile before StartGame act as an earlier save or as remote settings.
 */
using System.Linq;
using System.Text.Json;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void FirstStartWritesTheSaveAndTheNextStartCountsOn()
    {
        StartGame();
        JsonElement save = ReadSave();
        string uid = save.GetProperty("uid").GetString();
        // The first start writes an 18-character uid, which later starts keep, and sets both
        // counters to 1.
        Assert.Equal(18, uid.Length);
        Assert.Equal(1, save.GetProperty("enterGame").GetInt32());
        Assert.Equal(1, save.GetProperty("launchCount").GetInt32());
        // A new save holds 150 levels, and its first opened skin is in the key-skin group.
        Assert.Equal(150, save.GetProperty("levels").GetArrayLength());
        Assert.Equal("spriteForPushWithKey", save.GetProperty("openedSkin")[0].GetProperty("groupName").GetString());

        StartGame();
        save = ReadSave();
        Assert.Equal(uid, save.GetProperty("uid").GetString());
        Assert.Equal(2, save.GetProperty("enterGame").GetInt32());
        Assert.Equal(2, save.GetProperty("launchCount").GetInt32());
    }

    [Fact]
    public void APassedLevelShowsItsMarkAndStarsOnTheLevelSelect()
    {
        StartGame();
        // All 150 levels are separate non-null objects, with no entry shared.
        Assert.Equal(150, Stats.levels.Where(level => level != null).Distinct().Count());
        GameManager.GM.currentLevel = 2;
        // Passing level 2 in 25000 (25 seconds at the save's ×1000 scale) earns two of three
        // stars, shown on its button, in the star total and in the save.
        GameManager.GM.PassLevel(25000);
        Run("click Canvas/NewGame", "wait 0.1");

        Assert.True(Find<Image>("NewLevelControls/grids/Level2/SelectImage").enabled);
        Assert.False(Find<Image>("NewLevelControls/grids/Level1/SelectImage").enabled);
        Assert.Equal(new[] { "star", "star", "star-empty" },
            new[] { 1, 2, 3 }.Select(s => Find<Image>("NewLevelControls/grids/Level2/Star" + s).sprite.name));
        Assert.Equal("2", Find<Text>("NewLevelControls/StarsText").text);
        Assert.True(ReadSave().GetProperty("levels")[1].GetProperty("passed").GetBoolean());
    }

    [Fact]
    public void LoadingPadsAShortSaveWithLevelsOfTheirOwn()
    {
        // A save with only two levels, the second null, keeps its 70 vials and its passed first
        // level, and is padded out to 150 separate levels.
        WriteFile("save.json", "{\"vialCount\": 70, \"levels\": [{\"passed\": true, \"timePassed\": 5000}, null]}");
        StartGame();
        Assert.Equal(70, Stats.vialCount);
        Assert.True(Stats.levels[0].passed);
        Assert.Equal(150, Stats.levels.Where(level => level != null).Distinct().Count());
    }

    [Fact]
    public void RemoteSettingsSetTheAdInterval()
    {
        StartGame();
        // With no remote file the ad interval is 6; remote-settings.json with 3 sets the interval,
        // the level manager's counter and the logged event.
        Assert.Equal(6, GameManager.GM.showAdsAfter);

        WriteFile("remote-settings.json", "{\"showAdAfter\": 3}");
        StartGame();
        Assert.Equal(3, GameManager.GM.showAdsAfter);
        Assert.Equal(3, CurrentLevelManagerScript.BeforeAdsCount);
        Assert.Equal(3, Analytics.Events.Last(e => e.Name == "RemoteConfigFetched").Data["showAdAfter"]);
    }

    [Fact]
    public void AnalyticsFollowStartsLevelsAndResults()
    {
        StartGame();
        // StartMy on a first start has a count of 0.
        Assert.Equal(0, Analytics.Events.Single(e => e.Name == "StartMy").Data["count"]);
        WinLevel();
        Run("click WinPopup/Next");
        LoseThisLevel();

        string[] names = Analytics.Events.Select(e => e.Name).ToArray();
        Assert.Equal(2, names.Count(name => name == "level_start"));
        Assert.Contains("level_complete", names);
        Assert.Contains("level_fail", names);
        Assert.Equal(2, Analytics.Events.Last(e => e.Name == "levelStartPlayingCount").Data["levelStartPlayingCount"]);
        Assert.Equal("1W2L", Analytics.Events.Last(e => e.Name == "levelInfoForAnalytics").Data["levelInfoForAnalytics"]);
        // After a win on level 1 and a loss on level 2, two level starts are logged, and the same
        // levelInfoForAnalytics string is sent and saved.
        Assert.Equal("1W2L", ReadSave().GetProperty("levelInfoForAnalytics").GetString());
    }
}
