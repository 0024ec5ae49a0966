/*
 * Collects small static helpers used across the game: string, dictionary and collection
 * extensions, random picks, transform search, vector rotation and analytics events. NextBool,
 * Choose and RandomElement share the single System.Random in Utilities.rng, while RandomVector2
 * uses UnityEngine.Random. The analytics helpers read and update player stats in GameManager.GM,
 * send Unity Analytics custom events and log each result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;


#region Utilities
public static class StringExtensions
{
    public static string Left(this string str, int length)
    {
        // Clamps to the string length, so "abc".Left(5) gives "abc"; a negative length throws.
        return str.Substring(0, Math.Min(length, str.Length));
    }

}

public static class DictionaryExtensions
{
    public static string ToGoodString(this Dictionary<string,object> info)
    {
        // Example: entries a=1 and b=2 become "a=1;b=2", in enumeration order.
        return string.Join(";", info.Select(x => x.Key + "=" + x.Value).ToArray());
    }
}

public static class MyExtensions
{
    public static bool In<T>(this T value, params T[] input)
    {
        // object.Equals tolerates null on either side; "x".In("a", "x") is true.
        return input.Any(n => object.Equals(n, value));
    }
}

public static class Utilities
{
    public static System.Random rng = new System.Random();

    /// <summary>
    /// The argument is a fraction from 0 to 1, not a percentage: 0.25 gives true about a quarter of
    /// the time.
    /// </summary>
    public static bool NextBool(float truePercentage = .5f)
    {
        return rng.NextDouble() < truePercentage;
    }

    public static Vector2 RandomVector2(float length = 1)
    {
        // Each axis is drawn separately, so the result lies in a square and can be up to length ×
        // √2 long.
        return new Vector2(UnityEngine.Random.Range(-length, length), UnityEngine.Random.Range(-length, length));
    }

    public static T[] FindComponentsInChildrenWithTag<T>
    (GameObject parent, string tag, bool forceActive = false)
    where T : Component
    {
        if (parent == null) { throw new System.ArgumentNullException(); }
        if (string.IsNullOrEmpty(tag)) { throw new System.ArgumentNullException(); }
        List<T> list = new List<T>(parent.GetComponentsInChildren<T>(forceActive));
        // Returns null when no component of type T exists, but an empty array when components
        // exist and none carries the tag.
        if (list.Count == 0) { return null; }
        // Walking backwards keeps RemoveAt from shifting items not yet visited.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (!list[i].CompareTag(tag)) { list.RemoveAt(i); }
        }
        return list.ToArray();
    }

    public static T Choose<T>(List<Weighted<T>> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }

        var sum = list.Sum(c => c.weight);
        // Example: weights 1 and 3 give a sum of 4; a roll of 2.5 misses [0,1], weight becomes 1,
        // and the roll lands in [1,4], so the second element wins. Both ends are inclusive, so a
        // roll exactly on a boundary goes to the earlier element.
        var roll = (float)rng.NextDouble() * sum;
        var weight = 0f;
        foreach (var candidate in list)
        {
            if (weight <= roll && roll <= weight + candidate.weight)
            {
                return candidate.element;
            }
            weight += candidate.weight;
        }

        return list.First().element;
    }



    public static void RepeatAction(double repeatCount, Action<int> action)
    {
        // repeatCount is a double, so 2.5 runs the action three times, with 0, 1 and 2.
        for (int i = 0; i < repeatCount; i++)
        {
            action(i);
        }
    }



    public static void AnalyticsLevelFinished(bool win)
    {
        PlayerStats ps = GameManager.GM.playerStats;
        // Appends the level number and W or L to a running history, e.g. "3W" after winning level
        // 3, and saves before sending the whole history.
        ps.levelInfoForAnalytics = ps.levelInfoForAnalytics + ""+GameManager.GM.currentLevel + (win ? "W" : "L");
        GameManager.GM.SaveGame();
        Dictionary<string, object> LevelFinishedInfo = new Dictionary<string, object>
        {
            {"levelInfoForAnalytics",  GameManager.GM.playerStats.levelInfoForAnalytics},

        };
        Analytics.CustomEvent("levelInfoForAnalytics", LevelFinishedInfo);

    }

}

public class Weighted<T>
{
    public T element;
    public float weight;
}

#endregion

#region Extensions

public static class CollectionExtension
{
    public static T RandomElement<T>(this IList<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        // Next(count) yields 0 to count − 1, so every element can be picked.
        return list[Utilities.rng.Next(list.Count)];
    }

    // iterate the collection in a foreach loop and keep track of the index
    public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T, int> handler)
    {
        int idx = 0;
        foreach (T item in enumerable)
            handler(item, idx++);
    }

    // fills the collection with a specified number of default-constructed elements
    public static void Fill<T>(this ICollection<T> lst, int num)
    {
        lst.Fill(default(T), num);
    }

    // fills the collection with num copies of val
    public static void Fill<T>(this ICollection<T> lst, T val, int num)
    {
        // Existing contents are cleared first; for reference types every slot holds the same val
        // instance.
        lst.Clear();
        for (int i = 0; i < num; i++)
            lst.Add(val);
    }

    // fills the list with copies of val up to its capacity
    public static void Fill<T>(this List<T> lst, T val)
    {
        // Uses Capacity rather than Count, so new List<int>(5).Fill(7) yields five sevens.
        lst.Fill(val, lst.Capacity);
    }

    // fills the list with default-constructed elements up to its capacity
    public static void Fill<T>(this List<T> lst)
    {
        lst.Fill(default(T), lst.Capacity);
    }
}

public static class ListExtras
{
    public static void Resize<T>(this List<T> list, int size, T element = default(T))
    {
        int count = list.Count;

        if (size < count)
        {
            // Shrinking drops the tail; growing appends copies of element, e.g. int list [1,2]
            // resized to 4 becomes [1,2,0,0].
            list.RemoveRange(size, count - size);
        }
        else if (size > count)
        {
            if (size > list.Capacity)   // Optimization
                list.Capacity = size;

            list.AddRange(Enumerable.Repeat(element, size - count));
        }
    }
}

public static class TransformDeepChildExtension
{
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        // Direct children, or a path, are checked first, then each subtree depth-first; returns
        // null if nothing matches.
        var result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach (Transform child in aParent)
        {
            result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}

public static class Vector2Extension
{
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        // Rotates about the z axis, e.g. (1,0) rotated by 90 degrees becomes (0,1).
        return Quaternion.Euler(0, 0, degrees) * v;
    }
}

public enum OSNotificationPermission
{
    NotDetermined = 0,
    Denied = 1,
    Authorized = 2,
}

#endregion

public static class AnalitycsStuff
{
    public static void OnStart()
    {
        string name = "StartMy";
        Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "count", GameManager.GM.playerStats.launchCount },
                { "countAndUid", GameManager.GM.playerStats.launchCount+"_"+GameManager.GM.playerStats.uid },
                { "uid", GameManager.GM.playerStats.uid },
                { "uid/money", GameManager.GM.playerStats.uid + "/" + GameManager.GM.playerStats.vialCount+"/" },
            };
        Send(name, info);
        // Incremented after sending, so the event reports the count from before this launch.
        GameManager.GM.playerStats.launchCount++;
    }
        

    public static void OnSkinClick(int index, string groupName, string status)
    {
        string name = "SkinOpen";
        Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "info", index+
            "_"+groupName+"_"+status},
                { "countAndUid", GameManager.GM.playerStats.launchCount+"_"+GameManager.GM.playerStats.uid },
                { "uid", GameManager.GM.playerStats.uid },

            };
        Send(name, info);
    }



    public static void OnRemoteConfig(int showAdAfter)
    {
        string name = "RemoteConfigFetched";
        Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "showAdAfter", showAdAfter },
                { "showAdAfterAndUid", showAdAfter + "_" + GameManager.GM.playerStats.uid },

            };
        Send(name, info);
    }



    private static void Send(string name, Dictionary<string, object> info)
    {
        // The value returned by CustomEvent is logged with Unity rich-text colour tags.
        var r = Analytics.CustomEvent(name, info);
        Debug.Log("<color=red> [ANALITCS] </color> name: " + name + " params: <b>" + info.ToGoodString() + "</b> <color=purple>result: " + r.ToString() + "</color>");
    }
}
