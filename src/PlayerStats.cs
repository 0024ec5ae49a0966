/*
 * Save data that JsonUtility writes and reads: upgrades, settings, skins, plus each level's pass
 * flag and best time. LevelSetting holds the star thresholds in milliseconds, and LevelStat turns
 * a best time into 0 to 3 stars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

[Serializable]
public class OpenedSkin {
    public int index;
    public string groupName;
    public long openedAfter;
}
[Serializable]
public class LevelStat {
    public bool passed = false;
    /// <summary>
    /// The huge default makes an unplayed level score 0 stars, and it lets PassLevel keep the
    /// minimum time.
    /// </summary>
    public float timePassed = 100000000000;

    /// <summary>
    /// With LevelSetting(40,20) the thresholds are 20000, 30000 and 40000 ms, so a time of 25000
    /// earns 2 stars.
    /// </summary>
    public int getStarsCount(LevelSetting levelSetting) {
        if (timePassed < levelSetting.timeForStars3) {
            return 3;
        }
        if (timePassed < levelSetting.timeForStars3 * 0.5f + levelSetting.timeForStars1 * 0.5f) {
            return 2;
        }
        if (timePassed < levelSetting.timeForStars1) {
            return 1;
        }

        return 0;
    }
}

[Serializable]
public class PlayerStats {
    public List<OpenedSkin> openedSkin;
    public string selectedSkinGroupName = "spriteForPushWithKey";
    public int selectedSkinIndex = 0;

    public List<int> SeasonIsOpen = new List<int>();

    public int vialCount = 200;
    public float virusMass = 1;
    public float defendPower = 1;
    public int enterGame = 0;
    public bool seeRate = false;
    public int levelStartPlayingCount = 0;

    public float stateMusic = 0.85f;
    public bool stateSounds = true;

    public List<LevelStat> levels = new List<LevelStat>();

    public string uid;

    public string levelInfoForAnalytics = "";
    public int launchCount = 0;
}

public class GlobalState
{
    public static bool vialPopupIsOpen = false;

    public static bool noVialsPopupIsOpen = false;
}

public class LevelSetting {
    public float timeForStars3 = 20000;
    public float timeForStars2 = 40000;
    public float timeForStars1 = 60000;

    /// <summary>
    /// Takes the 1-star seconds first and the 3-star seconds second. timeForStars2 keeps its
    /// default, and the 2-star cut-off is the midpoint between the other two.
    /// </summary>
    public LevelSetting(float timeForStars1InSecond, float timeForStars3InSecond)
    {
        timeForStars1 = timeForStars1InSecond * 1000;
        timeForStars3 = timeForStars3InSecond * 1000;
    }
}
