using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System;

/// <summary>
/// Persistent singleton that owns player progress, the level target table, audio settings and the
/// vial upgrades; only the first instance survives scene loads.
/// </summary>
public class GameManager : MonoBehaviour
{
    public PlayerStats playerStats = new PlayerStats();

    public static GameManager GM;
    public int currentLevel = 1;
    public Transform canvasForEffect; // in where show effect

    private AudioSource BackMusicSource;
    public bool shopIsOpen;

    /// <summary>
    /// One LevelSetting per level, indexed by currentLevel - 1; the two numbers are passed to the
    /// LevelSetting constructor in the order it declares.
    /// </summary>
    public List<LevelSetting> levels = new List<LevelSetting>
    {
            new LevelSetting(20,10),new LevelSetting(40,20),new LevelSetting(40,20),new LevelSetting(30,15),new LevelSetting(45,35),
            new LevelSetting(60,40),new LevelSetting(45,20),new LevelSetting(60,40),new LevelSetting(40,20),new LevelSetting(60,30),
            new LevelSetting(30,15),new LevelSetting(35,20),new LevelSetting(60,45),new LevelSetting(40,25),new LevelSetting(70,40),
            new LevelSetting(40,20),new LevelSetting(50,30),new LevelSetting(60,45),new LevelSetting(50,35),new LevelSetting(35,25),
            new LevelSetting(80,60),new LevelSetting(80,60),new LevelSetting(30,15),new LevelSetting(40,25),new LevelSetting(50,30),
            new LevelSetting(50,35),new LevelSetting(50,30),new LevelSetting(50,30),new LevelSetting(40,20),new LevelSetting(40,25),
            new LevelSetting(50,30),new LevelSetting(25,15),new LevelSetting(30,18),new LevelSetting(20,10),new LevelSetting(60,40),
            new LevelSetting(70,55),new LevelSetting(30,15),new LevelSetting(30,15),new LevelSetting(40,20),new LevelSetting(110,80),
            new LevelSetting(70,55) ,new LevelSetting(35,20), new LevelSetting(35,25),new LevelSetting(40,25),new LevelSetting(80,40),
            new LevelSetting(35,20),new LevelSetting(25,15),new LevelSetting(30,20),new LevelSetting(60,40),new LevelSetting(35,20),
            new LevelSetting(35,15),new LevelSetting(35,20),new LevelSetting(50,35),new LevelSetting(35,15),new LevelSetting(65,40),
            new LevelSetting(70,55),new LevelSetting(35,20),new LevelSetting(45,30),new LevelSetting(50,35),new LevelSetting(40,25),
            new LevelSetting(60,45),new LevelSetting(50,40),new LevelSetting(30,20),new LevelSetting(65,50),new LevelSetting(40,25),
            new LevelSetting(25,15),new LevelSetting(35,25),new LevelSetting(60,50),new LevelSetting(60,50),new LevelSetting(40,25),
            new LevelSetting(45,30),new LevelSetting(35,20),new LevelSetting(50,40),new LevelSetting(55,45),new LevelSetting(40,25)
            };

    public int showAdsAfter = 5;

    private void Awake()
    {
        MakeThisTheOnlyGameManager(); // singelton
    }

    void MakeThisTheOnlyGameManager()
    {
        // The first instance claims GM and survives scene changes; any later copy destroys itself,
        // so state lives only in the first one.
        if (GM == null) // if GM is null
        {
            DontDestroyOnLoad(gameObject); // make gameObject dont destroy in load other scene
            GM = this; // GM get this to acces to parametr and functions
        }
        else if(GM != this) // if in other scene GM != this tha gameobject with gamemanager scrip destroy
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Defaults are set before LoadGame so a missing save file still leaves 150 level slots and the
    /// starting skin.
    /// </summary>
    void Start() // Заполняем переменную после запуска программы
    {
        // создаем 150 уровней для шкалы прохождения уровней (инициализация объекта)
        playerStats.levels.Resize(150);
        playerStats.levels = playerStats.levels.Select(level => level ?? new LevelStat()).ToList();


        // инициализируем скинов
        playerStats.openedSkin = new List<OpenedSkin> { new OpenedSkin { index = 0, groupName = "spriteForPushWithKey", openedAfter = 0 } };


        // эта функция тоже восстанавливает любимые параметры игрока но из файла
        LoadGame();

        // if player in first: because uid is uniq for every user then unity can easy filter if user update game => user = old => remove (true unity filter)
        if (playerStats.uid == null || playerStats.uid == String.Empty)
        {
            // Left(18) keeps the first 18 characters, the first two dash groups of the Guid, e.g.
            // "54f18f73-4ac5-4c3c".
            playerStats.uid = Guid.NewGuid().ToString().Left(18);// for universal id player in analitics system
            // example  uid == "54f18f73-4ac5-4c3c-981d-cb2dd697fair" out => "54f18f73-4ac5-4c3c" 
        }

        AnalitycsStuff.OnStart();

        // Counted after loading so the saved total grows by one per launch, then written back at
        // once.
        playerStats.enterGame++;
        SaveGame(); //сохраняем произведенные настройки

        Debug.Log(JsonUtility.ToJson(playerStats));


        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The first AudioSource on this object is treated as background music; Start throws if the
        // object has none.
        BackMusicSource = GetComponents<AudioSource>()[0];

        // targetFrameRate is ignored while vSyncCount is non-zero, so VSync is turned off first.
        QualitySettings.vSyncCount = 0;  // VSync must be disabled
        Application.targetFrameRate = 60;


        // admob
        RemoteSettings.Updated += RemoteSettingsUpdated;
        Debug.Log("RemoteSettings.GetInt('showAdAfter', 6) = " + RemoteSettings.GetInt("showAdAfter", 6));

    }



    /// <summary>
    /// A remote value overrides the default ad interval; 6 is used when the key is absent.
    /// </summary>
    private void RemoteSettingsUpdated()
    {
        showAdsAfter = RemoteSettings.GetInt("showAdAfter", 6);

        CurrentLevelManagerScript.BeforeAdsCount = showAdsAfter;
        Debug.Log("RemoteSettings.GetInt('showAdAfter', 6) = " + showAdsAfter);

        AnalitycsStuff.OnRemoteConfig(showAdsAfter);
    }

    public void Update()
    {
        // Runs every frame, so music comes back at the saved volume as soon as the interstitial
        // flag clears.
        if (GoogleAdmob.AdmobInstance.isInterstitialShownNow)
        {
            BackMusicSource.volume = 0f;
        }
        else
        {
            BackMusicSource.volume = GameManager.GM.playerStats.stateMusic;
        }
    }

    /// <summary>
    /// Stores the best time for the level; Math.Min keeps an earlier faster run. currentLevel must
    /// be 1 or more and within the 150 slots.
    /// </summary>
    public void PassLevel(float passTime)
    {
        // передаю время за которое прошел уровень 
        playerStats.levels[currentLevel - 1].timePassed = Math.Min(playerStats.levels[currentLevel - 1].timePassed, passTime);
        playerStats.levels[currentLevel - 1].passed = true;

        Debug.Log(JsonUtility.ToJson(playerStats));

        SaveGame();
    }



    #region serialize / deserialize file (in asetts it happen automaticaly)
    public void SaveGame()
    {
        // Запись данных объекта playerStats в файл
        string path = Path.Combine(Application.persistentDataPath, "save.json");
        // The whole stats object is rewritten on each save.
        string json = JsonUtility.ToJson(playerStats);
        File.WriteAllText(path, json);
    }

    public void LoadGame()
    {
        string path = Path.Combine(Application.persistentDataPath, "save.json");
        // With no file the defaults from Start are kept.
        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            PlayerStats newplayerStats = JsonUtility.FromJson<PlayerStats>(json);

            // Older or shorter saves are padded back to 150 level slots, each a LevelStat of its own
            // (also for the empty slots of earlier saves), so level indexing stays in range.
            newplayerStats.levels.Resize(150);
            newplayerStats.levels = newplayerStats.levels.Select(level => level ?? new LevelStat()).ToList();

            playerStats = newplayerStats;
        }
    }
    #endregion



    #region other area

    /// <summary>
    /// Costs 50 vials and multiplies virusMass by 1.2; with fewer vials nothing changes but the
    /// save still runs.
    /// </summary>
    public void ActiveVirusMassAchieve()
    {
        if (playerStats.vialCount >= 50)
        {
            playerStats.virusMass *= 1.2f; //only for multipy
            playerStats.vialCount -= 50;
        }
        SaveGame();
    }

    /// <summary>
    /// Same rule as above for defendPower: 50 vials for a 1.2 multiplier, e.g. 10 becomes 12.
    /// </summary>
    public void IncreaseDefendCircleAchieve()
    {
        if (playerStats.vialCount >= 50)
        {
            playerStats.defendPower *= 1.2f;  // only for multipy
            playerStats.vialCount -= 50;
        }
        SaveGame();
    }
    #endregion


    #region buttons settings

    /// <summary>
    /// Music toggles between 0 (off) and 0.85; any positive volume counts as on. Not saved here.
    /// </summary>
    public void musicTrigger()
    {
        if (playerStats.stateMusic > 0)
        {
            playerStats.stateMusic = 0;
        }
        else
        {
            playerStats.stateMusic = 0.85f;
        }
    }
    /// <summary>
    /// Not saved here; persists only when some other path calls SaveGame.
    /// </summary>
    public void soundsTrigger()
    {
        playerStats.stateSounds = !playerStats.stateSounds;
    }
    #endregion
}
