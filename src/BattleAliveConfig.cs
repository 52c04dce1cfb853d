/*
 * Loads a table that maps an alive count to percentage bonuses for damage and HP, and answers
 * lookups by count. ReadFile must run before GetBattleAliveInfo, because dictConfig stays null
 * until a config is read. A count with no entry of its own gets the entry of the largest
 * configured count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleAliveInfo
{
    public Int32 damage_up_percent;              // 攻击增加百分比
    public Int32 hp_up_percent;              // 血量增加百分比
}

public static class BattleAliveConfig
{
    #region config file
    static Int32 max_config_alive_count;
    static Dictionary<Int32, BattleAliveInfo> dictConfig = null;
    #endregion config file
    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/battleAlive", "battleAlive", true);
        if (null == root)
        {
            return;
        }
        dictConfig = new Dictionary<Int32, BattleAliveInfo>(root.Count);
        foreach (DictionaryEntry item in root)
        {
            Int32 alive_count = (Int32)item.Key;
            // The first entry seeds the maximum, and later keys replace it only when larger. For
            // keys 3, 1, 5 this ends at 5.
            if (dictConfig.Count == 0 || alive_count > max_config_alive_count)
            {
                max_config_alive_count = alive_count;
            }
            BattleAliveInfo info = new BattleAliveInfo();
            Hashtable values = (Hashtable)item.Value;
            info.damage_up_percent = (Int32)values["damage"];
            info.hp_up_percent = (Int32)values["hp"];

            dictConfig[alive_count] = info;
        }
    }

    public static BattleAliveInfo GetBattleAliveInfo(Int32 alive_count)
    {
        if (dictConfig.ContainsKey(alive_count))
        {
            return dictConfig[alive_count];
        }
        // An unlisted count falls back to the highest configured count. With keys 1 to 5, a count
        // of 8 or 0 both return the entry for 5.
        return dictConfig[max_config_alive_count];
    }
}
