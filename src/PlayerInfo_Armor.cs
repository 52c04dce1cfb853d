/*
 * Holds the player's armor stats and upgrade data. ReadConfig loads static per-armor templates and
 * their per-level tables from two config files into PlayerInfo_Armor. The owned armors and their
 * current levels come from LSArmorModule instead. ArmorLevelData resolves an owned armor's tid and
 * level into stats by looking up its template and level row, and ArmorAddition sums those stats
 * across all owned armors into one attribute table. Upgrade checks compare the next level row's
 * money and item costs with what the player holds, and ReadConfig must run before any lookup
 * because every template and level query indexes the dictionary it builds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LS;
using UnityEngine;

#region ArmorData
// 护甲强化等级信息
public class ArmorLevelInfo
{
	public int defence;
	public int health;
	public int special;
	
	public int levelUpMoney;
	public string strRequiredItems;
	private List<C_Item_IdNumber> _requiredItems;
	
	public int LevelUpDiamonds;
	
	public List<C_Item_IdNumber> requiredItems
	{
		get
		{
			// Parsed on first read and then cached. The text is ';'-separated "itemId,count"
			// pairs, so "101,3;205,1" gives two entries (101 x3, 205 x1). Later edits to
			// strRequiredItems are not seen once the list exists.
			if (_requiredItems == null)
			{
				var substrs = strRequiredItems.Split(';');
				_requiredItems = new List<C_Item_IdNumber>(substrs.Length);
				for (int i = 0; i < substrs.Length; ++i)
				{
					var idNumberStr = substrs[i].Split(',');
					_requiredItems.Add(new C_Item_IdNumber(int.Parse(idNumberStr[0]), int.Parse(idNumberStr[1])));
				}
			}
			return _requiredItems;
		}
	}

	/// <summary>
	/// Yields each required item as an (id, count) pair, followed by one extra pair with key 1 that
	/// carries levelUpMoney, so money is listed alongside the items.
	/// </summary>
	public IEnumerable<KeyValuePair<int, int>> LevelUpRequirements
	{
		get
		{
			return requiredItems.Select(item => new KeyValuePair<int, int>(item.itemId, item.itemNum))
				.Concat(new Dictionary<int, int> {{1, levelUpMoney}});
		}
	}
}

// 护甲数据
public class ArmorTemplateInfo
{
    public string special;
    public string specialName;
    public string armorName;
    public string iconName;
    public List<ArmorLevelInfo> levelup;

    public int MaxLevel
    {
        get
        {
            // A fixed cap that does not depend on how many rows levelup holds.
            return 60;
        }
    }

    /// <summary>
    /// Special values are stored in thousandths, so 50 becomes 0.05; the skill and move helpers
    /// below scale the same way.
    /// </summary>
    public float reloadTimeDec(int special_value)
    {
        return (float)special_value / 1000f;
    }
    public float skillCoolDownDec(int special_value)
    {
        return (float)special_value / 1000f;
    }
    public float moveSpeedInc(int special_value)
    {
        return (float)special_value / 1000f;
    }
    /// <summary>
    /// Shield values are used as stored, without scaling.
    /// </summary>
    public int shieldAbsorb(int special_value)
    {
        return special_value;
    }
    public int shieldRecoverRate(int special_value)
    {
        return special_value;
    }

    /// <summary>
    /// Formats a level's special value according to the template's special kind. SKILL 50 gives
    /// "-5.00%", MOVE 50 gives "+5.00%", SHIELD_RECOVER 12 gives "12/S" and SHIELD_ABSORB 12 gives
    /// "12". Any other kind yields an empty string.
    /// </summary>
    public string special_desc( int special_value )
    {
        if (special == "SKILL")
        {
            return string.Format("-{0:0.00}%", skillCoolDownDec(special_value) * 100);
        }
        if (special == "SHIELD_RECOVER")
        {
            return string.Format("{0}/S", shieldRecoverRate(special_value));
        }
        if (special == "SHIELD_ABSORB")
        {
            return string.Format("{0}", shieldAbsorb(special_value));
        }
        if (special == "RELOAD")
        {
            return string.Format("-{0:0.00}%", reloadTimeDec(special_value) * 100);
        }
        if (special == "MOVE")
        {
            return string.Format("+{0:0.00}%", moveSpeedInc(special_value) * 100);
        }

        return string.Empty;
    }
}

/// <summary>
/// Only tid and level are stored. Every other property resolves through PlayerInfo_Armor on each
/// read, so the config must already be loaded.
/// </summary>
[System.Serializable]
public class ArmorLevelData  // 护甲升级数据 客户端数据结构
{
    public int tid;
    public int level;

    public ArmorTemplateInfo template
    {
        get
        {
            return PlayerInfo_Armor.GetArmorTemplate(this.tid);
        }
    }
    public int MaxLevel
    {
        get
        {
            return this.template.MaxLevel;
        }
    }
    /// <summary>
    /// Here level is 1-based, so level 3 reads levelup[2]; level must therefore be at least 1.
    /// </summary>
    public ArmorLevelInfo LevelInfo
    {
        get
        {
            return PlayerInfo_Armor.GetArmorLevelInfo(this.tid, this.level - 1);
        }
    }
    /// <summary>
    /// Reads levelup[level], the row for the next upgrade. It is null once level reaches the row
    /// count, for example level 3 with 3 rows.
    /// </summary>
    public ArmorLevelInfo NextLevelInfo
    {
        get
        {
            return PlayerInfo_Armor.GetArmorLevelInfo(this.tid, this.level);
        }
    }

    public int defence
    {
        get
        {
            return this.LevelInfo.defence;
        }
    }
    public int health
    {
        get
        {
            return this.LevelInfo.health;
        }
    }

    /// <summary>
    /// An armor has one special kind. Its level's special value goes only to the stat matching that
    /// kind, and every other special stat reads 0.
    /// </summary>
    private int getSpecialValue(string key)
    {
        return key == this.template.special ? this.LevelInfo.special : 0;
    }
    public int skillCoolDownDec
    {
        get
        {
            return getSpecialValue("SKILL");
        }
    }
    public int shieldOriRecoverRate
    {
        get
        {
            return this.getSpecialValue("SHIELD_RECOVER");
        }
    }
    public int shieldAbsorb
    {
        get
        {
            return this.getSpecialValue("SHIELD_ABSORB");
        }
    }
    public int shieldLevel
    {
        get
        {
            return this.getSpecialValue("SHIELD_ABSORB");
        }
    }
    public int reloadTimeDec
    {
        get
        {
            return getSpecialValue("RELOAD");
        }
    }
    public int moveSpeedInc
    {
        get
        {
            return getSpecialValue("MOVE");
        }
    }

    /// <summary>
    /// Returns the next level row's items as id-to-count, plus key 1 holding that row's
    /// levelUpMoney. template.levelup[level] is the same row that NextLevelInfo returns.
    /// </summary>
    public Dictionary<int, int> UpgradeRequirements
    {
        get
        {
            return this.NextLevelInfo.requiredItems.ToDictionary(item => item.itemId, item => item.itemNum)
                .Concat(new Dictionary<int, int> {{1, this.template.levelup[level].levelUpMoney}}).ToDictionary(k => k.Key, v => v.Value);
        }
    }
}

//多个护甲的系数拼合
public class ArmorAddition
{
    /// <summary>
    /// Keeps the dictionary reference rather than a copy, and recomputes every sum on each property
    /// read. It therefore reflects armors later added to, or levelled in, that same dictionary.
    /// </summary>
    private readonly Dictionary<int, ArmorLevelData> armorDatas;
    public ArmorAddition( Dictionary<int, ArmorLevelData> armorDatas )
    {
        this.armorDatas = armorDatas;
    }

    public int defence
    {
        get
        {
            return this.armorDatas.Values.Sum(a => a.defence);
        }
    }
    public int health
    {
        get
        {
            return this.armorDatas.Values.Sum(a => a.health);
        }
    }
    /// <summary>
    /// Percentage stats are summed as raw thousandths and then scaled: RELOAD 30 plus 20 gives
    /// 50/1000 = 0.05.
    /// </summary>
    public float reloadTimeDec
    {
        get
        {
            return (float)this.armorDatas.Values.Sum( a => a.reloadTimeDec ) / 1000f;
        }
    }
    public float skillCoolDownDec
    {
        get
        {
            return (float)this.armorDatas.Values.Sum(a => a.skillCoolDownDec) / 1000f;
        }
    }
    public float moveSpeedInc
    {
        get
        {
            return (float)this.armorDatas.Values.Sum(a => a.moveSpeedInc) / 1000f ;
        }
    }
    public int shieldLevel
    {
        get
        {
            return this.armorDatas.Values.Sum(a => a.shieldLevel);
        }
    }
    public int shieldAbsorb
    {
        get
        {
            return this.armorDatas.Values.Sum(a => a.shieldAbsorb);
        }
    }
    public  int shieldOriRecoverRate
    {
        get
        {
            return this.armorDatas.Values.Sum(a => a.shieldOriRecoverRate);
        }
    }
    /// <summary>
    /// Exposed as float so it fits the float attribute table; its value equals
    /// shieldOriRecoverRate.
    /// </summary>
    public float shieldRecoverRate
    {
        get
        {
            return this.shieldOriRecoverRate;
        }
    }

    /// <summary>
    /// Packs the summed stats under fixed integer attribute keys. The percentage entries are
    /// already scaled fractions, while the others are plain sums.
    /// </summary>
    public Dictionary<int, float> ToAttribtueDictionary()
    {
        var result = new Dictionary<int, float>();
        result.Add(1, this.defence);
        result.Add(2, this.health);
        result.Add(7, this.reloadTimeDec );
        result.Add(11, this.skillCoolDownDec);
        result.Add(12, this.moveSpeedInc);
        result.Add(13, this.shieldLevel);
        result.Add(14, this.shieldAbsorb);
        result.Add(15, this.shieldRecoverRate);
        return result;
    }
}
#endregion

public static class PlayerInfo_Armor
{
    #region 模块数据
    private static Dictionary<int, ArmorTemplateInfo> dictArmorTemplates = null;        // {护甲tid, 护甲静态属性}
    /// <summary>
    /// Read on every access, so it always follows whichever dictionary the armor module currently
    /// holds.
    /// </summary>
    private static Dictionary<int, ArmorLevelData> dictArmorDatas { get { return LSArmorModule.Instance.Armors; } }  // {护甲tid, 护甲动态属性}

    public static List<int> listArmorShowOrder;  // 护甲显示队列

    //是否拥有所有护甲,方便系统先检测并缓存该类信息。
    private static ArmorAddition _armorAddition = null;     //缓存护甲的影响因子

    //得到所有护甲的影响因子
    public static ArmorAddition armorAddition
    {
        // Caches the wrapper only once the armor dictionary is non-empty. While the dictionary is
        // empty, each call returns a fresh, uncached wrapper, so the first read after armors
        // arrive is the one that caches.
        get
        {
            if( null != _armorAddition )
            {
                return _armorAddition;
            }
            if ( dictArmorDatas.Count != 0)
            {
                _armorAddition = new ArmorAddition(dictArmorDatas);
                return _armorAddition;
            }
            else
            {
                return new ArmorAddition( dictArmorDatas );
            }
        }
    }

    private static bool _isOpen = false;
    #endregion

    public static bool isInit
    {
        get
        {
            return isOpen;
        }
    }

    public static bool isOpen
    {
        get
        {
            // Latches: once the tutorial is finished or running, the flag stays true and the
            // tutorial is not queried again.
            if (!_isOpen)
            {
                _isOpen = PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2102_Armor, 1)
                          || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_2102_Armor);
            }
            return _isOpen;
        }
    }

    #region Read Config
    public static void ReadConfig()
    {
        //Read base config
        var configAll = PlayerSync.LoadConfig("Data/ArmorBasicInfo", "ArmorBasicInfo", true) as Hashtable;
        // Rebuilds the templates from scratch; each config key is the armor tid.
        dictArmorTemplates = new Dictionary<int, ArmorTemplateInfo>(configAll.Count);
        foreach (DictionaryEntry pair in configAll)
        {
            var row = pair.Value as Hashtable;
            var tmpData = new ArmorTemplateInfo();
            tmpData.armorName = LanguageParser.TranslateLanguageID((string)row["name"]);
            tmpData.iconName = (string)row["iconName"];
            tmpData.special = (string)row["special"];
            tmpData.specialName = (string)row["specialName"];
            dictArmorTemplates[(int)pair.Key] = tmpData;
        }

        //Read Level Up info
        var configAll2 = PlayerSync.LoadConfig("Data/ArmorLevelUpInfo", "ArmorLevelUpInfo", true) as Hashtable;
        // Level tables come from a second file keyed by the same tid, and list index i holds the
        // stats of level i+1. A tid missing from the base file makes the final assignment throw
        // KeyNotFoundException.
        foreach (DictionaryEntry pair in configAll2)
        {
            var levelUpInfoList = pair.Value as ArrayList;
            var levelUpInfoCount = levelUpInfoList.Count;
            var newList = new List<ArmorLevelInfo>(levelUpInfoCount);
            for (var i = 0; i < levelUpInfoCount; i++)
            {
                var levelUpInfo = (Hashtable)levelUpInfoList[i];
                var tmpData = new ArmorLevelInfo();
                tmpData.defence = (int)levelUpInfo["defence"];
                tmpData.health = (int)levelUpInfo["health"];
                tmpData.special = (int)levelUpInfo["special"];
                tmpData.strRequiredItems = (string)levelUpInfo["levelUpCost"];
                tmpData.levelUpMoney = (int)levelUpInfo["levelUpMoney"];
                tmpData.LevelUpDiamonds = (int)levelUpInfo["levelUpDiamond"];
                newList.Add(tmpData);
            }
            dictArmorTemplates[(int)pair.Key].levelup = newList;
        }
        // The display order is the enumeration order of the template dictionary's keys.
        listArmorShowOrder = new List<int>(dictArmorTemplates.Keys); 
    }
    #endregion

    #region Get Armor Data

    /// <summary>
    /// Throws KeyNotFoundException for an unknown tid; there is no null fallback.
    /// </summary>
    public static ArmorTemplateInfo GetArmorTemplate(int tid)
    {
        return dictArmorTemplates[tid];
    }

    /// <summary>
    /// 获取护甲的某个级数的信息
    /// </summary>
    public static ArmorLevelInfo GetArmorLevelInfo(int tid, int level)
    {
        var template = GetArmorTemplate(tid);
        // Here level is a 0-based row index; the method returns null past the end of the table.
        return level < template.levelup.Count ? template.levelup[level] : null;
    }

    public static ArmorLevelData GetArmorData(int tid)
    {
        // Returns null when the armor is not owned.
        return dictArmorDatas.ContainsKey(tid) ? dictArmorDatas[tid] : null;
    }

    // 护甲强化 
    public static bool IsArmorCanLevelUp( int armor_tid )
    {
        // Indexes both dictionaries directly, so armor_tid must be both owned and configured. It
        // checks the row at index level, which is the next upgrade: first money via check_money
        // with first argument 0 and last argument false, then each required item count.
        var armorData = dictArmorDatas[armor_tid];
        var armorTemp = dictArmorTemplates[armor_tid];
        if ( armorData.level < armorTemp.levelup.Count)
        {
            var levelInfo = dictArmorTemplates[armor_tid].levelup[armorData.level];
            
            // check if has enough money
            if (PlayerInfo.check_money(0, levelInfo.levelUpMoney, false))
            {
                // check each required item
                var i = 0;
                // Stops at the first item the player is short of. i reaches Count only if every
                // item is covered, and an empty list passes straight through.
                for (; i < levelInfo.requiredItems.Count; ++i)
                {
                    if (levelInfo.requiredItems[i].itemNum > PlayerInfo.GetItemCount(levelInfo.requiredItems[i].itemId))
                        break;
                }
                // item is enough
                if (i == levelInfo.requiredItems.Count)
                    return true;
            }
        }

        return false;
    }

    public static bool IsAnyArmorCanLevelUp()
    {
        // Nothing counts as upgradable until the armor-upgrade teaching step is complete.
        if (!TeachController.IsComplete(E_Teach.armorUpgrade))
        {
            return false;
        }
        // Walks armors in display order and returns on the first upgradable one.
        for (int i = 0; i < listArmorShowOrder.Count; ++i)
        {
            if (IsArmorCanLevelUp(listArmorShowOrder[i]))
                return true;
        }
        return false;
    }
    #endregion
}
