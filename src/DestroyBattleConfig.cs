/*
 * Loads destroy-mode levels and score-based award tiers from two config files. A level holds
 * phases, each phase holds waves, and each wave holds monster entries. Award tiers are sorted by
 * scoreLimit after loading, so GetDestroyBattleAward can return the highest tier the score
 * reaches. Both files must load, or ReadFile reads neither.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DestroyBattleConfig
{
    public Int32 m_TemplateId = 0; // 配置ID
    public Int32 m_Score = 0; //配置条件数（多少次，多少击杀数）
    /// <summary>
    /// Read from the "conditionLimit" field.
    /// </summary>
    public Int32 m_HitScoreLimit = 0;
    public String m_LevelName;

    // 保存全部波数
    public List<List<DestroyBattleWave>> m_DestroyBattleWaveConfig = new List<List<DestroyBattleWave>>();
}

public class DestroyBattleWave
{
    public float m_WaveInterval = 0; // 波次间隔
    public float m_RefreshWaveTime = 0; // 波次刷新时间
    public List<List<Int32>> m_MonsterConfig = new List<List<Int32>>(); // 怪物ID和位置ID
    /// <summary>
    /// This default holds only until ReadFile overwrites it with the "probability" field.
    /// </summary>
    public Int32 m_Probability = 100;
}

public class DestroyBattleAward
{
    /// <summary>
    /// Minimum score for this tier, and also the sort key of the award list.
    /// </summary>
    public Int32 scoreLimit;
    public ArrayList awardItemIds;
    public ArrayList awardItemNumbers;
}

public class DestroyBattleConfigRead
{
    #region config file
    static Dictionary<Int32, DestroyBattleConfig> m_DictDestroyBattleConfig = new Dictionary<Int32, DestroyBattleConfig>();
    /// <summary>
    /// Kept in ascending scoreLimit order after ReadFile.
    /// </summary>
    static List<DestroyBattleAward> m_ListDestroyAwardConfig = new List<DestroyBattleAward>();
    #endregion config file

    public static void ReadFile()
    {
        #region destroy_mode
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/destroy_level", "destroy_level", true);
        ArrayList awardRoot = (ArrayList)PlayerSync.LoadConfig("Data/destroy_reward_config", "destroy_reward_config", true);
        // If either file fails to load, nothing from either file is read.
        if (null == root || null == awardRoot)
        {
            return;
        }

        foreach (DictionaryEntry item in root)
        {
            DestroyBattleConfig value = new DestroyBattleConfig();
            Int32 key = (Int32)item.Key;
            Hashtable configList = (Hashtable)item.Value;
            value.m_TemplateId = key;
            value.m_Score = (Int32)configList["condition"];
            value.m_HitScoreLimit = (Int32)configList["conditionLimit"];
            value.m_LevelName = (string)configList["levelName"];

            // Each phase is an array of waves and becomes one inner list, kept in file order.
            ArrayList phaseList = (ArrayList)configList["phase"];
            for (Int32 i = 0; i < phaseList.Count; ++i)
            {
                ArrayList wave = (ArrayList)phaseList[i];
                List<DestroyBattleWave> waveList = new List<DestroyBattleWave>();
                for (Int32 j = 0; j < wave.Count; ++j)
                {
                    DestroyBattleWave waveInfo = new DestroyBattleWave();

                    Hashtable waveConfig = (Hashtable)wave[j];
                    waveInfo.m_Probability = (Int32)waveConfig["probability"];
                    // Both times are stored in tenths and converted here. A stored 25 becomes
                    // 2.5f.
                    waveInfo.m_RefreshWaveTime = (Int32)waveConfig["refreshWaveTime"] / 10f;
                    waveInfo.m_WaveInterval = (Int32)waveConfig["waveInterval"] / 10f;

                    ArrayList monsterInfo = (ArrayList)waveConfig["monster"];
                    for (Int32 k = 0; k < monsterInfo.Count; ++k)
                    {
                        // Each monster entry is an integer array, copied as is into
                        // m_MonsterConfig.
                        ArrayList monster = (ArrayList)monsterInfo[k];
                        List<Int32> monsterValue = new List<Int32>();
                        foreach (Int32 n in monster)
                        {
                            monsterValue.Add(n);
                        }
                        waveInfo.m_MonsterConfig.Add(monsterValue);
                    }

                    waveList.Add(waveInfo);
                }

                value.m_DestroyBattleWaveConfig.Add(waveList);
            }
          
            m_DictDestroyBattleConfig[value.m_TemplateId] = value;
        }

        // The award file is a plain array of tiers rather than an id-keyed table.
        for (Int32 i = 0; i < awardRoot.Count; ++i)
        {
            Hashtable awardConfig = (Hashtable)awardRoot[i];
            DestroyBattleAward award = new DestroyBattleAward();
            award.scoreLimit = (Int32)awardConfig["scoreLimit"];
            award.awardItemIds = (ArrayList)awardConfig["awardItemIds"];
            award.awardItemNumbers = (ArrayList)awardConfig["awardItemNumbers"];
            m_ListDestroyAwardConfig.Add(award);
        }
        // The sort is required by GetDestroyBattleAward, which scans from the end expecting
        // ascending limits.
        m_ListDestroyAwardConfig = m_ListDestroyAwardConfig.OrderBy(award => award.scoreLimit).ToList();
        #endregion destroy_mode
    }

    public static Boolean GetDestroyBattleConfig(Int32 m_TemplateId, out DestroyBattleConfig m_ConfigInfo)
    {
        if (m_DictDestroyBattleConfig.TryGetValue(m_TemplateId, out m_ConfigInfo))
        {
            return true;
        }
        return false;
    }

    public static DestroyBattleAward GetDestroyBattleAward(Int32 score)
    {
        // With limits 0, 100 and 300, a score of 150 returns the 100 tier and a score of 300
        // returns the 300 tier.
        for (Int32 i = m_ListDestroyAwardConfig.Count - 1; i >= 0; --i)
        {
            if (m_ListDestroyAwardConfig[i].scoreLimit <= score)
            {
                return m_ListDestroyAwardConfig[i];
            }
        }
        // A score below every limit falls back to the lowest tier. This needs at least one tier
        // loaded, or the index throws.
        return m_ListDestroyAwardConfig[0];
    }
}
