using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero levels from the "PVELevelInfo" config: {"exp": [total exp to reach level 1, level 2, ...]}.
/// </summary>
public class PVELevelInfo
{
    static List<int> levelExp = new List<int>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/PVELevelInfo", "PVELevelInfo", true);
        if (root == null)
            return;
        levelExp.Clear();
        foreach (object exp in (ArrayList)root["exp"])
            levelExp.Add((int)exp);
    }

    /// <summary>
    /// The total exp at which the level is reached; -1 past the top level.
    /// </summary>
    public static int GetUpgradeExp(int level)
    {
        if (level < 1)
            return 0;
        return level <= levelExp.Count ? levelExp[level - 1] : -1;
    }

    /// <summary>
    /// The level that a total of exp reaches.
    /// </summary>
    public static int GetExpLevel(int exp)
    {
        int level = 1;
        while (level < levelExp.Count && exp >= levelExp[level])
            level++;
        return level;
    }
}
