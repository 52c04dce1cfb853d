/*
 * Defines a per-level crazy battle config and a per-id reward table, and loads both from two
 * config files into static dictionaries keyed by their integer ids. Both files must load, or
 * ReadFile reads neither. Lookups use TryGetValue, so an unknown id, or a call before ReadFile,
 * returns false with a null result.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class CrazyBattleConfig
{
    public Int32 m_TemplateId = 0;
    /// <summary>
    /// Read from the "levelName" field.
    /// </summary>
    public String m_CrazyBattleLevel;
    /// <summary>
    /// Read from the "level" field.
    /// </summary>
    public Int32 m_CrazyBattleLevelLimit = 0;
    public Int32 m_RewardCV = 0;
    /// <summary>
    /// Read from the "RewardConfigId" field.
    /// </summary>
    public Int32 m_RewardConfigID = 0;
}

public class CrazyBattleReward
{
    public Int32 m_TemplateID = 0;
    /// <summary>
    /// Each inner list is a copy of one integer array from the "reward" field, kept in file order.
    /// </summary>
    public List<List<Int32>> m_Reward = new List<List<Int32>>();
}

public class CrazyBattleConfigRead
{
    #region config file
    /// <summary>
    /// Both dictionaries start empty, so lookups before ReadFile return false instead of throwing.
    /// </summary>
    static Dictionary<Int32, CrazyBattleConfig> m_DictCrazyBattleConfig = new Dictionary<Int32, CrazyBattleConfig>();
    static Dictionary<Int32, CrazyBattleReward> m_DictCrazyBattleReward = new Dictionary<Int32, CrazyBattleReward>();
    #endregion config file

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/crazybattle_config", "crazybattle_config", true);
        Hashtable root2 = (Hashtable)PlayerSync.LoadConfig("Data/crazybattle_reward", "crazybattle_reward", true);
        // If either file fails to load, nothing from either file is read.
        if (null == root || null == root2)
        {
            return;
        }
        foreach (DictionaryEntry item in root)
        {
            CrazyBattleConfig value = new CrazyBattleConfig();
            // Keys and values are unboxed straight to Int32, so the loader must supply boxed Int32
            // values or the cast throws.
            Int32 key = (Int32)item.Key;
            Hashtable configList = (Hashtable)item.Value;
            value.m_TemplateId = key;
            value.m_CrazyBattleLevel = (string)configList["levelName"];
            value.m_CrazyBattleLevelLimit = (Int32)configList["level"];
            value.m_RewardCV = (Int32)configList["RewardCV"];
            value.m_RewardConfigID = (Int32)configList["RewardConfigId"];
            // Assigning by index replaces an entry with the same id, so calling ReadFile again
            // updates entries but keeps those not in the new file.
            m_DictCrazyBattleConfig[value.m_TemplateId] = value;
        }

        foreach (DictionaryEntry item in root2)
        {
            CrazyBattleReward value = new CrazyBattleReward();
            Int32 key = (Int32)item.Key;
            Hashtable configList = (Hashtable)item.Value;
            value.m_TemplateID = key;
            ArrayList rewardList = (ArrayList)configList["reward"];
            for (Int32 i = 0; i < rewardList.Count; i++)
            {
                List<Int32> value2 = new List<Int32>();
                ArrayList l = (ArrayList)rewardList[i];
                // The foreach unboxes each element to Int32 and copies it into a new list, so
                // later changes to the ArrayList do not affect the stored reward.
                foreach (Int32 j in l)
                {
                    value2.Add(j);
                }
                value.m_Reward.Add(value2);
            }
            m_DictCrazyBattleReward[value.m_TemplateID] = value;
        }
    }

    public static Boolean GetCrazyBattleConfig(Int32 m_TemplateId, out CrazyBattleConfig m_ConfigInfo)
    {
        // On a miss, TryGetValue sets the out value to null.
        if (m_DictCrazyBattleConfig.TryGetValue(m_TemplateId, out m_ConfigInfo))
        {
            return true;
        }
        return false;
    }

    public static Boolean GetCrazyBattleRewardConfig(Int32 m_TemplateID, out CrazyBattleReward m_RewardConfig)
    {
        // On a miss, the out value is null.
        if (m_DictCrazyBattleReward.TryGetValue(m_TemplateID, out m_RewardConfig))
        {
            return true;
        }
        return false;
    }
}
