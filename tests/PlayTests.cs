/*
 * Plays levels through touches and direct calls on level objects. It checks effects bought before
 * a level, firing and selection, doctors, damage and capture sums, regrowth, guide texts, the
 * enemy handicap, shields, rocks, the win and lose popups, pause, and damage numbers. Germs are
 * Virus objects among EngineHost.Roots: Germs counts them by team, and Germ spawns one aimed at a
 * named cell, so tests can set up a hit without waiting on the game's own firing.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Only root objects are scanned, so this counts germs that sit at the top of the scene.
    /// </summary>
    private static int Germs(Team team)
    {
        return EngineHost.Roots.Count(root => root.GetComponent<Virus>() != null && root.GetComponent<Virus>().team == team);
    }

    /// <summary>
    /// Instantiates the level's virus prefab at a point, then sets team, parent type and target; a
    /// null target name passes a null target to AddTarget.
    /// </summary>
    private Virus Germ(Team team, BactType parentType, Vector3 at, string target)
    {
        Transform germ = UnityEngine.Object.Instantiate(Level.virus, at, Quaternion.identity);
        var virus = germ.GetComponent<Virus>();
        virus.team = team;
        virus.parentType = parentType;
        virus.AddTarget(target == null ? null : Cell(target));
        return virus;
    }

    [Fact]
    public void EffectsChosenBeforeALevelCostAHundredVialsEach()
    {
        StartGame();
        OpenLevel(1);
        Assert.Equal("Level 1", Find<Text>("PreLevelPopup/Title").text);
        // After Speed and Mass are bought, the description shows the text for the last effect
        // chosen.
        Run("click PreLevelPopup/Speed/Button", "click PreLevelPopup/Mass/Button");
        Assert.Equal(I18n.GetText("increaseVirusWeight"), Find<Text>("PreLevelPopup/Description").text);
        Assert.True(GameHost.Find("PreLevelPopup/Speed/Button/Image").activeSelf);
        Assert.False(GameHost.Find("PreLevelPopup/Odds/Button/Image").activeSelf);
        Run("click PreLevelPopup/Odds/Button");
        // Odds cannot be bought at this point and shows the not-enough-money text; after the
        // rewarded ad closes, the prompt to choose returns.
        Assert.Equal(I18n.GetText("notHaveMoneyText"), Find<Text>("PreLevelPopup/Description").text);
        GoogleAdmob.AdmobInstance.WatchAd();
        Run("closead");
        Assert.Equal(I18n.GetText("effectChooseText"), Find<Text>("PreLevelPopup/Description").text);
        Run("click PreLevelPopup/Odds/Button");
        Assert.Equal(I18n.GetText("oddsEffect"), Find<Text>("PreLevelPopup/Description").text);

        Run("click PreLevelPopup/Start");
        Assert.False(GameHost.Find("PreLevelPopup").activeSelf);
        Assert.Equal(100, Stats.vialCount);
        Assert.Equal(1.6f, CurrentLevelManagerScript.effectSpeed);
        Assert.Equal(1.4f, CurrentLevelManagerScript.effectMass);
        // After Start, speed and mass come to 1.6 and 1.4, the handicap stays 0, and 100 vials
        // remain.
        Assert.Equal(0, CurrentLevelManagerScript.effectHandicapSecond);
        Fire("PlayerCell", "EnemyCell");
        Virus germ = EngineHost.Roots.Select(root => root.GetComponent<Virus>()).First(virus => virus != null);
        // A fired germ takes both effects: acceleration 8 × 1.6 = 12.8, and body mass 1.4.
        Assert.Equal(8 * 1.6f, germ.acceleration, 3);
        Assert.Equal(1.4f, germ.GetComponent<Rigidbody2D>().mass, 3);
    }

    [Fact]
    public void SelectedCellsFireHalfTheirGermsWhichFlyAndCapture()
    {
        StartGame();
        PlayLevel(1);
        Assert.Equal(I18n.GetText("lvl1Guide0"), Find<Text>("GuidePanel/GuideText").text);
        Run(Touch("down", Cell("PlayerCell").transform.position));
        Assert.Contains(Cell("PlayerCell"), Level.selectedBacts);
        // Touching a player cell selects it and plays the select sound on the camera's second
        // AudioSource.
        Assert.True(Camera.main.GetComponents<AudioSource>()[1].isPlaying);
        Run(Touch("move", Cell("EnemyCell").transform.position));
        Assert.True(Find<SpriteRenderer>("EnemyCell/Aim").enabled);
        // The level clock has not started; it begins with the first shot, as the check after the
        // capture shows.
        Assert.Equal(0, Level.passLevelTime);

        Run(Touch("up", Cell("EnemyCell").transform.position));
        Assert.Equal(15, Germs(Team.Player));
        // Releasing on the enemy fires half of the cell's 30: 15 germs fly, and about 15 stay,
        // with room for a little regrowth.
        Assert.InRange(Cell("PlayerCell").virusCount, 15, 15.1f);
        Assert.Empty(Level.selectedBacts);
        Assert.True(WaitFor(() => Cell("EnemyCell").team == Team.Player, 5));
        Assert.True(Level.passLevelTime > 0);
        // The germs capture the enemy within 5 seconds, the clock is running, and the guide panel
        // is hidden.
        Assert.False(GameHost.Find("GuidePanel").activeSelf);
    }

    [Fact]
    public void TouchesSelectAndClearAndDoctorsFeedTheirOwn()
    {
        StartGame();
        PlayLevel(1);
        // Releasing at an empty point after touching the doctor keeps it selected and moves the
        // guide to its second text.
        Run(Touch("down", Cell("PlayerDoctor").transform.position), "up 0 -1");
        Assert.Contains(Cell("PlayerDoctor"), Level.selectedBacts);
        Assert.Equal(I18n.GetText("lvl1Guide1"), Find<Text>("GuidePanel/GuideText").text);
        // A tap on empty ground clears the selection.
        Run("down 0 -1", "up 0 -1");
        Assert.Empty(Level.selectedBacts);

        Run(Touch("down", Cell("PlayerCell").transform.position), Touch("move", Cell("PlayerDoctor").transform.position),
            Touch("move", Cell("PlayerCell").transform.position), Touch("up", Cell("PlayerCell").transform.position));
        Assert.Equal(10, Germs(Team.Player));
        // The drag passes over the doctor and ends on PlayerCell: 10 player germs fly, while
        // PlayerCell keeps its 30 as the target.
        Assert.Equal(30, Cell("PlayerCell").virusCount, 0);
        Assert.True(WaitFor(() => Germs(Team.Player) == 0, 12));
        // Once all have landed, within 12 seconds, the cell holds between 45 and 60.
        Assert.InRange(Cell("PlayerCell").virusCount, 45, 60);
    }

    [Fact]
    public void GermsAddToTheirTeamAndCaptureOthersCells()
    {
        StartGame();
        PlayLevel(1);
        Bact enemy = Cell("EnemyCell");
        enemy.virusCount = 2;
        enemy.ApplyDamage(Germ(Team.PinkEnemy, BactType.Regular, Vector3.zero, "EnemyCell"));
        Assert.Equal(3, enemy.virusCount);
        enemy.ApplyDamage(Germ(Team.PinkEnemy, BactType.Doctor, Vector3.zero, "EnemyCell"));
        // Worked sums: a same-team regular germ adds 1 (2 to 3), a same-team doctor germ adds 2 (3
        // to 5), and a player germ takes 1.3 (5 to 3.7).
        Assert.Equal(5, enemy.virusCount);
        enemy.ApplyDamage(Germ(Team.Player, BactType.Regular, Vector3.zero, "EnemyCell"));
        Assert.Equal(3.7f, enemy.virusCount, 3);
        enemy.virusCount = 1;
        enemy.ApplyDamage(Germ(Team.Player, BactType.Regular, Vector3.zero, "EnemyCell"));
        Assert.Equal(Team.Player, enemy.team);
        // With one left, a hostile hit captures the cell for the Player and sets its count to 8.
        Assert.Equal(8, enemy.virusCount);
    }

    [Fact]
    public void CellsRegrowAndNeutralsOnlyToAThird()
    {
        StartGame();
        PlayLevel(1);
        Fire("PlayerDoctor", "PlayerCell");
        // A 1000-second handicap keeps enemies from firing during the wait, and the first shot has
        // already started play.
        CurrentLevelManagerScript.effectHandicapSecond = 1000;
        Cell("NeutralCell").virusCount = 25;
        Run("wait 10");
        // A neutral cell at 25 sinks toward a third of 60, about 19.8, instead of growing; the
        // doctor regrows to between 11 and 40.
        Assert.InRange(Cell("NeutralCell").virusCount, 60 * 0.33f, 24.5f);
        Assert.InRange(Cell("PlayerDoctor").virusCount, 11, 40);
    }

    [Fact]
    public void GuideTextsShowOnTheFirstLevelsAndLevelTen()
    {
        StartGame();
        foreach (int level in new[] { 2, 3, 4, 5, 10 })
        {
            GameManager.GM.currentLevel = level;
            Run("click Canvas/NewGame", "click NewLevelControls/grids/Level" + level, "wait 0.1");
            Assert.True(GameHost.Find("GuidePanel").activeSelf);
            Assert.NotEqual("", Find<Text>("GuidePanel/GuideText").text);
            // Each of levels 2 to 5 and 10 shows a non-empty guide, and only levels 5 and 10 have
            // a BlackEnemyCell.
            Assert.Equal(level == 5 || level == 10, GameHost.Find("BlackEnemyCell") != null);
            // Pause, then the menu buttons, return to the start menu, so the next pass can click
            // NewGame again.
            Run("click PauseScreen/Pause", "click PauseScreen/PausePopup/Menu", "click NewLevelControls/Menu");
        }
        Run("click Canvas/NewGame", "click NewLevelControls/grids/Level6");
        // Level 6 shows no guide.
        Assert.False(GameHost.Find("GuidePanel").activeSelf);
    }

    [Fact]
    public void EnemiesFireOnlyAfterTheHandicap()
    {
        StartGame();
        OpenLevel(1);
        Run("click PreLevelPopup/Odds/Button", "click PreLevelPopup/Start");
        // Choosing Odds sets a 6-second handicap.
        Assert.Equal(6, CurrentLevelManagerScript.effectHandicapSecond);
        Cell("EnemyCell").virusCount = 100;
        Fire("PlayerCell", "NeutralCell");
        Run("wait 5.5");
        // At 5.5 seconds, inside the handicap, no enemy germ has been fired.
        Assert.Equal(0, Germs(Team.PinkEnemy));
        Assert.True(WaitFor(() => Germs(Team.PinkEnemy) > 0, 10));
        // Once firing starts, the enemy's 100 drops to about half, between 45 and 55.
        Assert.InRange(Cell("EnemyCell").virusCount, 45, 55);
    }

    [Fact]
    public void ALongPressRaisesAShieldThatPushesOtherTeamsGerms()
    {
        StartGame();
        PlayLevel(1);
        // The long press is timed in real time, so frames are paced from here on.
        Game.Paced = true;
        Vector3 cell = Cell("PlayerCell").transform.position;
        // Holding for 0.45 seconds before release raises exactly one shield, on the player's team
        // with the shield sprite.
        Run(Touch("down", cell), "hold 0.45", Touch("up", cell));
        DefendCircle shield = EngineHost.Roots.Select(root => root.GetComponent<DefendCircle>()).Single(circle => circle != null);
        Assert.Equal(Team.Player, shield.team);
        Assert.Equal("shield", shield.GetComponent<SpriteRenderer>().sprite.name);

        Virus enemyGerm = Germ(Team.PinkEnemy, BactType.Regular, cell + new Vector3(0.5f, 0, 0), "PlayerCell");
        Virus ownGerm = Germ(Team.Player, BactType.Regular, cell + new Vector3(-0.5f, 0, 0), "EnemyCell");
        Run("wait 0.05");
        Assert.True(enemyGerm.defenceCircleForce.x > 0);
        // The enemy germ, 0.5 to the right of the cell, is pushed in +x, while the player's own
        // germ gets no force.
        Assert.Equal(0, ownGerm.defenceCircleForce.magnitude);
        // The shield is gone within a second; a destroyed object tests false.
        Assert.True(WaitFor(() => !shield, 1));

        Stats.defendPower = 0;
        Vector3 doctor = Cell("PlayerDoctor").transform.position;
        Run(Touch("down", doctor), "hold 0.45", Touch("up", doctor));
        enemyGerm = Germ(Team.PinkEnemy, BactType.Regular, doctor + new Vector3(0.5f, 0, 0), "PlayerDoctor");
        Run("wait 0.05");
        // With defendPower at 0, the doctor's shield pushes nothing.
        Assert.Equal(0, enemyGerm.defenceCircleForce.magnitude);
    }

    [Fact]
    public void EnemiesRaiseShieldsAboveLevelThree()
    {
        StartGame();
        GameManager.GM.currentLevel = 4;
        Run("click Canvas/NewGame", "click NewLevelControls/grids/Level4", "click PreLevelPopup/Start");
        Fire("PlayerCell", "NeutralCell");
        Assert.True(WaitFor(() => EngineHost.Roots.Any(root => root.GetComponent<DefendCircle>() != null
            && root.GetComponent<DefendCircle>().team == Team.PinkEnemy), 120));
    }

    [Fact]
    public void ABlackEnemysShieldHasTheBossSprite()
    {
        StartGame();
        GameManager.GM.currentLevel = 5;
        Run("click Canvas/NewGame", "click NewLevelControls/grids/Level5", "click PreLevelPopup/Start");
        // The skill is called directly so the boss's shield can be checked without waiting on the
        // enemy.
        Cell("BlackEnemyCell").ApplyCircleDefendSkill();
        Run("wait 0.05");
        DefendCircle shield = EngineHost.Roots.Select(root => root.GetComponent<DefendCircle>()).Single(circle => circle != null);
        Assert.Equal("shield-boss", shield.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void RocksSlowGermsAndMakeHalfOfThemDieSooner()
    {
        StartGame();
        PlayLevel(1);
        Virus slowed = Germ(Team.Player, BactType.Regular, GameHost.Find("SlowRock").transform.position, "EnemyCell");
        Virus free = Germ(Team.Player, BactType.Regular, new Vector3(0, -4.5f, 0), "EnemyCell");
        var dying = Enumerable.Range(0, 20).Select(i => Germ(Team.Player, BactType.Regular, GameHost.Find("DieRock").transform.position, null)).ToList();
        Run("wait 0.2");
        Assert.True((DateTime.Now - slowed.collisionWithSlowTime).TotalSeconds < 1);
        // A germ placed on SlowRock records when it touched the rock, and its drag ends up more
        // than 1 above a germ at a free spot.
        Assert.True(slowed.GetComponent<Rigidbody2D>().drag > free.GetComponent<Rigidbody2D>().drag + 1);

        Run("wait 1.6");
        // Of 20 untargeted germs on DieRock, the check allows anywhere from 3 to 17 destroyed
        // after 1.8 seconds, a wide range around half.
        Assert.InRange(dying.Count(germ => !germ), 3, 17);
    }

    [Fact]
    public void WinningShowsThePopupPaysAndSavesTheBestTime()
    {
        StartGame();
        WinLevel();
        // Winning pays 100, so 200 becomes 300, and the save stores timePassed as passLevelTime ×
        // 1000 with the level marked passed.
        Assert.Equal(300, Stats.vialCount);
        float best = ReadSave().GetProperty("levels")[0].GetProperty("timePassed").GetSingle();
        Assert.Equal(Level.passLevelTime * 1000, best, 1);
        Assert.True(ReadSave().GetProperty("levels")[0].GetProperty("passed").GetBoolean());
        Assert.True(Camera.main.GetComponents<AudioSource>()[2].isPlaying);

        Game.Paced = true;
        // The popup animates over real time, so a paced second passes before its texts, stars and
        // bar are checked.
        Run("wait 1");
        Assert.Contains(Analytics.Events, e => e.Name == "level_complete");
        Assert.Equal("20 s", Find<Text>("WinPopup/FirstPopup/Progress/Max").text);
        Assert.Equal("10 s", Find<Text>("WinPopup/FirstPopup/Progress/Min").text);
        Assert.Equal("15 s", Find<Text>("WinPopup/FirstPopup/Progress/Seconds").text);
        Assert.Equal("star", Find<Image>("WinPopup/FirstPopup/Progress/Stars3").sprite.name);
        Assert.True(Find<Animator>("WinPopup/FirstPopup/Progress/Stars3").enabled);
        // For this level the popup shows bounds of 20 s and 10 s and a time of 15 s; with the
        // third star lit, the bar fill falls between 0.5 and 1.
        Assert.InRange(Find<Image>("WinPopup/FirstPopup/Progress/Bar").fillAmount, 0.5f, 1);
        Game.Paced = false;

        Run("click WinPopup/Next");
        // Next loads level 2 and opens its pre-level popup.
        Assert.Equal("Scenes/Levels/Level2", SceneManager.GetActiveScene().name);
        Assert.Equal("Level 2", Find<Text>("PreLevelPopup/Title").text);
    }

    [Fact]
    public void LosingShowsThePopupAndItsShopButtonOpensTheShop()
    {
        StartGame();
        LoseLevel();
        Assert.Contains(Analytics.Events, e => e.Name == "level_fail");
        // Losing pays nothing, so the count stays at 200.
        Assert.Equal(200, Stats.vialCount);
        Run("click LosePopup/Shop");
        Assert.Equal("NewSelectLevel", SceneManager.GetActiveScene().name);
        Assert.True(GameHost.Find("LevelPopups/ShopPopup").activeSelf);
        // The lose popup's Shop returns to level select with the shop open and time stopped.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeUntilResumed()
    {
        StartGame();
        PlayLevel(1);
        // Escape, the pause button and the app going to the background each open the same pause
        // popup, and Resume lets time run again.
        foreach (string pause in new[] { "key Escape", "click PauseScreen/Pause", "background" })
        {
            PopupStopsTime(pause, "PauseScreen/PausePopup", "click PauseScreen/PausePopup/Resume");
        }
    }

    [Fact]
    public void DamageNumbersDriftUpAndGo()
    {
        StartGame();
        PlayLevel(1);
        Fire("PlayerCell", "NeutralCell");
        Transform canvas = GameHost.Find("CurrentLevelManager/canvasForEffect").transform;
        Assert.True(WaitFor(() => canvas.childCount > 0, 5));
        Transform number = canvas.GetChild(0);
        // Damage numbers appear on canvasForEffect as multiples of 5; each rises over half a
        // second and is destroyed within 1.6 seconds.
        Assert.Equal(0, float.Parse(number.GetComponent<Text>().text) % 5);
        float y = number.localPosition.y;
        Run("wait 0.5");
        Assert.True(number.localPosition.y > y);
        Run("wait 1.1");
        Assert.False(number);
    }
}
