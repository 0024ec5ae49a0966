/*
 * Covers the start menu and the Features scene. It checks the buttons that load scenes or end the
 * game, the music and sound toggles, the privacy and rate popups, the fifty-vial upgrades, I18n
 * texts chosen by UI culture, and the Features icons and tutorial video. OpenURL calls show up in
 * the captured error log, so link checks read Log. Calling StartGame again builds a new GameHost
 * over the same save folder.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuButtonsOpenTheirScenesAndExitQuits()
    {
        // Each button is pressed on a newly started game, so every check begins from the start
        // menu.
        StartGame();
        Run("click Canvas/NewGame");
        Assert.Equal("NewSelectLevel", SceneManager.GetActiveScene().name);

        StartGame();
        Run("click Canvas/Features");
        Assert.Equal("Features", SceneManager.GetActiveScene().name);

        StartGame();
        Run("click Canvas/Exit");
        // Exit does not load a scene; it ends the host, which shows as Game.Ended.
        Assert.True(Game.Ended);
    }

    [Fact]
    public void MusicAndSoundButtonsToggleTheirStateAndSprite()
    {
        StartGame();
        AudioSource music = Find<AudioSource>("GameManager");
        // 0.85 is the music volume when music is on; the toggle sets stateMusic to 0 and the
        // volume to 0, then restores 0.85.
        Assert.Equal(0.85f, music.volume);

        Run("click Canvas/Music");
        Assert.Equal(0, Stats.stateMusic);
        Assert.Equal(0, music.volume);
        Assert.Equal("music-off", Find<Image>("Canvas/Music").sprite.name);
        Run("click Canvas/Music");
        Assert.Equal(0.85f, music.volume);
        Assert.Equal("music-on", Find<Image>("Canvas/Music").sprite.name);

        Run("click Canvas/Sounds");
        Assert.False(Stats.stateSounds);
        Assert.Equal("sounds-off", Find<Image>("Canvas/Sounds").sprite.name);
        // The sound setting carries into a level: selecting a cell then leaves the camera's second
        // AudioSource silent, the one PlayTests expects to play when sounds are on.
        PlayLevel(1);
        Run(Touch("down", Cell("PlayerCell").transform.position));
        Assert.Contains(Cell("PlayerCell"), Level.selectedBacts);
        Assert.False(Camera.main.GetComponents<AudioSource>()[1].isPlaying);
    }

    [Fact]
    public void PrivacyPopupOpensTheAddressAndCloses()
    {
        StartGame();
        Run("click Canvas/NewGame", "click NewLevelControls/Privacy");
        Assert.True(GameHost.Find("NewLevelControls/PrivacyPopup").activeSelf);
        Run("click NewLevelControls/PrivacyPopup/Open");
        // GameTest sends Console.Error into Log, which is where the OpenURL call for the privacy
        // link appears.
        Assert.Contains("OpenURL https://", Log.ToString());
        Run("click NewLevelControls/PrivacyPopup/Close");
        Assert.False(GameHost.Find("NewLevelControls/PrivacyPopup").activeSelf);
    }

    [Fact]
    public void RatePopupShowsOnTheFifthStartAndOpensTheStoreOnlyForTheTopStar()
    {
        // A save with enterGame 4 makes this start the fifth, which opens the rate popup and saves
        // seeRate as true.
        WriteFile("save.json", "{\"enterGame\": 4}");
        StartGame();
        Run("click Canvas/NewGame");
        Assert.True(GameHost.Find("NewLevelControls/RatePopup").activeSelf);
        Assert.True(ReadSave().GetProperty("seeRate").GetBoolean());

        Run("click NewLevelControls/RatePopup/Star5", "click NewLevelControls/RatePopup/Rate");
        Assert.Equal(5, Enumerable.Range(1, 5).Count(s => Find<Image>("NewLevelControls/RatePopup/Star" + s).sprite.name == "star"));
        // Five stars followed by Rate lights all five star sprites and opens a market link.
        Assert.Contains("OpenURL market://", Log.ToString());

        Run("click NewLevelControls/RatePopup/Star2", "click NewLevelControls/RatePopup/Rate");
        Assert.False(GameHost.Find("NewLevelControls/RatePopup").activeSelf);
        // Two stars followed by Rate closes the popup without a second market link, so the log
        // holds exactly one such line.
        Assert.Single(Log.ToString().Split('\n'), line => line.StartsWith("OpenURL market://"));
    }

    [Fact]
    public void UpgradesCostFiftyVialsAndAreSaved()
    {
        StartGame();
        // Both upgrades raise their stat from 1 to 1.2, and at fifty vials each they take 200 down
        // to the 100 found in the save.
        Run("click Canvas/Features", "click Canvas/VirusMass", "click Canvas/DefendCircle");
        Assert.Equal(1.2f, Stats.virusMass);
        Assert.Equal(1.2f, Stats.defendPower);
        Assert.Equal(100, ReadSave().GetProperty("vialCount").GetInt32());

        Stats.vialCount = 40;
        Run("click Canvas/VirusMass");
        Assert.Equal(1.2f, Stats.virusMass);
        // With 40 vials, below the fifty-vial price, the upgrade does nothing and no vials are
        // taken.
        Assert.Equal(40, Stats.vialCount);
    }

    [Fact]
    public void TextsFollowTheSystemLanguage()
    {
        // The UI culture is process-wide, so it is restored in finally; GameTest's assembly
        // attribute also stops tests from running in parallel.
        CultureInfo culture = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            // I18n follows CurrentUICulture directly, so texts can be looked up before the game
            // starts.
            Assert.Equal("Уровень", I18n.GetText("level"));
            StartGame();
            PlayLevel(1);
            Run("key Escape", "wait 0.1");
            Assert.Equal("Пауза", Find<Text>("PauseScreen/PausePopup/Title").text);

            CultureInfo.CurrentUICulture = new CultureInfo("uk-UA");
            foreach (string key in new[] { "notEnoughFlasks", "needMoreFlasks", "buyInStoreText", "notNow", "goToStore", "lvl10Boss0", "lvl10Boss1", "lvl10Boss2" })
                Assert.NotEqual(key, I18n.GetText(key));

            string[] guides = { "lvl1Guide0", "lvl1Guide1", "lvl1Guide2" };
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            string[] english = guides.Select(I18n.GetText).ToArray();
            CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
            string[] french = guides.Select(I18n.GetText).ToArray();
            Assert.Equal(3, french.Distinct().Count());
            // The French guide texts are three different strings, and none is the same as its
            // English text.
            Assert.Empty(french.Intersect(english));

            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            // A culture with no translations falls back to the English text, and a missing key
            // returns the key itself.
            Assert.Equal("Level", I18n.GetText("level"));
            Assert.Equal("noSuchKey", I18n.GetText("noSuchKey"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void FeaturesShowTheIconsAndTheTutorialVideo()
    {
        StartGame();
        Run("click Canvas/Features");
        Assert.Equal(new[] { "icon-speed", "icon-mass", "icon-shield" },
            GameHost.Find("IconPreview").GetComponentsInChildren<Image>().Select(image => image.sprite.name));
        Texture texture = Find<RawImage>("VideoTutorial").texture;
        Assert.Equal(640, texture.width);
        Assert.Equal(360, texture.height);
        // The tutorial video plays into a 640 by 360 texture, and the RawImage shows that same
        // texture object.
        Assert.Same(texture, Find<VideoPlayer>("VideoTutorial").targetTexture);
    }
}
