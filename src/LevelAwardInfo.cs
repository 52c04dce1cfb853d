/*
 * Rebuilds Data from the level award config: one LevelAwardData per level key, holding its item id
 * and count pairs, sorted by level.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero level awards from the "LevelAwardInfo" config: {level: [[item id, count], ...]}, in level order.
/// </summary>
public class LevelAwardInfo
{
    public static List<LevelAwardData> Data = new List<LevelAwardData>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/LevelAwardInfo", "LevelAwardInfo", true);
        if (root == null)
            return;
        Data.Clear();
        foreach (DictionaryEntry entry in root)
        {
            LevelAwardData award = new LevelAwardData();
            award.level = (int)entry.Key;
            award.awards = new List<ItemData>();
            foreach (ArrayList pair in (ArrayList)entry.Value)
                award.awards.Add(new ItemData { id = (int)pair[0], number = (int)pair[1] });
            Data.Add(award);
        }
        // Hashtable order is undefined, so this sort gives Data its level order: keys 5, 1, 3
        // become 1, 3, 5.
        Data.Sort((a, b) => a.level.CompareTo(b.level));
    }
}
