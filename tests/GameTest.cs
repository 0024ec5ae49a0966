using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as a player does, through the start's scenes and commands, in a save folder
/// of its own, with frames run unpaced unless a test needs real time.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "bacteria-tests", Guid.NewGuid().ToString("N"));
    private readonly TextWriter error = Console.Error;
    protected readonly StringWriter Log = new StringWriter();
    protected GameHost Game;

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Console.SetError(Log);
        GlobalState.noVialsPopupIsOpen = false;
        GlobalState.vialPopupIsOpen = false;
    }

    public void Dispose()
    {
        Console.SetError(error);
        Directory.Delete(dataPath, true);
    }

    protected PlayerStats Stats { get { return GameManager.GM.playerStats; } }

    protected void StartGame()
    {
        Game = new GameHost(false);
        Game.Wait(0.1f);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) Assert.Equal("", Game.Execute(command));
    }

    protected void OpenLevel(int level)
    {
        Run("click Canvas/NewGame", "click NewLevelControls/grids/Level" + level, "wait 0.1");
    }

    protected void PlayLevel(int level)
    {
        OpenLevel(level);
        Run("click PreLevelPopup/Start");
    }

    protected CurrentLevelManagerScript Level { get { return Find<CurrentLevelManagerScript>("CurrentLevelManager"); } }

    protected Bact Cell(string name)
    {
        return Find<Bact>(name);
    }

    protected void Fire(string from, string to)
    {
        Vector3 a = Cell(from).transform.position, b = Cell(to).transform.position;
        Run(Touch("down", a), Touch("move", b), Touch("up", b));
    }

    protected static string Touch(string command, Vector3 at)
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}", command, at.x, at.y);
    }

    /// <summary>Frames run until the condition holds, for at most the given game seconds.</summary>
    protected bool WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Game.Frame();
        return condition();
    }

    protected void WinLevel()
    {
        OpenLevel(1);
        WinThisLevel();
    }

    /// <summary>The open level won by the player's cell firing at the enemy.</summary>
    protected void WinThisLevel()
    {
        Run("click PreLevelPopup/Start");
        Fire("PlayerCell", "EnemyCell");
        Assert.True(WaitFor(() => GameHost.Find("WinPopup").activeSelf, 10));
    }

    protected void LoseLevel()
    {
        OpenLevel(1);
        LoseThisLevel();
    }

    /// <summary>The open level lost: the player's weak cells start the clock and the full enemy takes them.</summary>
    protected void LoseThisLevel()
    {
        Run("click PreLevelPopup/Start");
        Cell("PlayerCell").virusCount = 1;
        Cell("PlayerDoctor").virusCount = 1;
        Cell("EnemyCell").virusCount = 100;
        Fire("PlayerCell", "EnemyCell");
        Assert.True(WaitFor(() => GameHost.Find("LosePopup").activeSelf, 60));
    }

    /// <summary>The popup opens and stops time, then closes and lets time run again.</summary>
    protected void PopupStopsTime(string open, string popup, string close, Action whileOpen = null)
    {
        Run(open);
        Assert.True(GameHost.Find(popup).activeSelf);
        Assert.Equal(0, Time.timeScale);
        if (whileOpen != null) whileOpen();
        Run(close);
        Assert.False(GameHost.Find(popup).activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    protected string Show(string path)
    {
        return Game.Execute("show " + path);
    }

    protected T Find<T>(string path)
    {
        return GameHost.Find(path).GetComponent<T>();
    }

    protected JsonElement ReadSave()
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(dataPath, "save.json"))).RootElement;
    }

    protected void WriteFile(string name, string text)
    {
        File.WriteAllText(Path.Combine(dataPath, name), text);
    }
}
