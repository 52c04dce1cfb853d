/*
 * Builds the welfare list shown to the player. ReadFile loads the static welfare configs.
 * InitWelfares then pairs each config with the WelfareInfo of the same ID and stores a
 * C_WelfareData. Its takeStatus comes from AddWelfare's checks on end time, take count and last
 * take time. The list is kept sorted by ascending welfare ID, and entries are found by linear
 * search on config.welfareId. ReadFile must run before InitWelfares or GetWelfareConfig, since the
 * config table is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using LS;
using ProtoBuf;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// end_time holds a DateTime in ToBinary form, with 0 meaning no end. A take_count_limit of 0 means
/// unlimited takes.
/// </summary>
[Serializable]
public class WelfareInfo
{
	public Int32 welfare_id = 0;
	public Int32 taked_count_total = 0;
	public Int32 take_count_limit = 0;
	public Int64 end_time = 0;
    public Int32 last_take_time = 0;

    public String EndTime()
    {
        if (end_time != 0)
        {
            return DateTime.FromBinary(end_time).ToString("yyyy-MM-dd HH:mm:ss");
        }
        return string.Empty;
    }

    public Boolean isTimeValid()
    {
        return end_time == 0 || DateTime.Now < DateTime.FromBinary(end_time);
    }

    public Boolean isTakeCountValid()
    {
        return take_count_limit == 0 || taked_count_total < take_count_limit;
    }

    /// <summary>
    /// Takeable only while not expired and under the count limit. last_take_time must also be
    /// either 0 or later than 24 hours (86400 seconds) past the server's day-start timestamp.
    /// </summary>
    public Boolean canTake()
    {
        return isTimeValid() && isTakeCountValid() && (last_take_time == 0 || last_take_time > PlayerInfo.getServer_day_zero_Timestamp() + 24 * 60 * 60);
    }
}

public class C_WelfareData
{
    public Int32 takeStatus = 0;
    public String end_time;
    public C_WelfareConfig config = null;
}

/// <summary>
/// One row of the welfare config. lifeLeft is read from the lifeTime column and items from
/// welfareGoods.
/// </summary>
public class C_WelfareConfig
{
    public Int32 welfareId = 0;
    public Int32 lifeLeft = 0;
    public Int32 takeCountLimit = 0;

    public String name;
    public String icon;
    public String bg;
    public String go;

    public List<ItemData> items = null;
}

public static class PlayerInfo_Welfare
{
    private static Dictionary<Int32, C_WelfareConfig> dictWelfareConfig = null;
    private static List<C_WelfareData> _listWelfareDatas = new List<C_WelfareData>();
    public static List<C_WelfareData> listWelfareDatas
    {
        get
        {
            return _listWelfareDatas;
        }
    }

	/// <summary>
	/// Starts from a fresh list each call, so RemoveWelfare finds nothing on this pass. Configs
	/// with no matching info still get an entry, with ERROR status. Infos with no config are
	/// ignored.
	/// </summary>
	public static void InitWelfares(Dictionary<Int32, WelfareInfo> dictWelfareInfo)
    {
        _listWelfareDatas = new List<C_WelfareData>(dictWelfareConfig.Count);
        foreach(var kv in dictWelfareConfig)
        {
			RemoveWelfare(kv.Key);
			if (dictWelfareInfo.ContainsKey(kv.Key))
            {
				AddWelfare(kv.Value, dictWelfareInfo[kv.Key]);
            }
            else
            {
                AddWelfare(kv.Value, null);
            }
        }
    }

    /// <summary>
    /// True as soon as any entry is CANTAKE; false on an empty list.
    /// </summary>
    public static Boolean IsSomeWelfareCanTake()
    {
        for(int i = 0; i < _listWelfareDatas.Count; i++)
        {
            if (_listWelfareDatas[i].takeStatus == (int)WELFARE_TAKE_STATUS.CANTAKE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the first entry with this ID as taken, in local state only, and returns it; returns
    /// null if no entry matches.
    /// </summary>
    public static C_WelfareData OnTakeWelfare(Int32 welfareId)
    {
        for(int i = 0; i < _listWelfareDatas.Count; i++)
        {
            if (_listWelfareDatas[i].config.welfareId == welfareId)
            {
                _listWelfareDatas[i].takeStatus = (int)WELFARE_TAKE_STATUS.ALEADYTAKEN;
				return _listWelfareDatas[i];
            }
        }
        return null;
    }

	public static void AddWelfare(C_WelfareConfig config, WelfareInfo info)
    {
        // The order of checks matters. A missing info is ERROR, and an expired one is INVALID even
        // if the other checks would pass. Then comes CANTAKE, and anything else is ALEADYTAKEN.
        Int32 welfareTakeStatus = (int)WELFARE_TAKE_STATUS.ERROR;
        if (info == null)
        {
            welfareTakeStatus = (int)WELFARE_TAKE_STATUS.ERROR;
        }
        else if (info.isTimeValid() == false)
        {
            welfareTakeStatus = (int)WELFARE_TAKE_STATUS.INVALID;
        }
        else if (info.canTake())
        {
            welfareTakeStatus = (int)WELFARE_TAKE_STATUS.CANTAKE;
        }
        else
        {
            welfareTakeStatus = (int)WELFARE_TAKE_STATUS.ALEADYTAKEN;
        }

		// The ID comes from the config, or from the info when no config is given.
		Int32 welfareId = (config != null) ? config.welfareId : info.welfare_id;
        C_WelfareData welfareData = null;
        for (int i = 0; i < _listWelfareDatas.Count; i++)
        {
            if (welfareId == _listWelfareDatas[i].config.welfareId)
            {
                welfareData = _listWelfareDatas[i];
                break;
            }
        }

        // An existing entry keeps its config and only gets the new status. A new entry is inserted
        // before the first larger ID, or appended after the last. For example, with IDs [1, 3], ID
        // 2 goes in at index 1 and ID 5 is appended.
        if (welfareData == null)
        {
            welfareData = new C_WelfareData();
            welfareData.config = config;
            if (_listWelfareDatas.Count > 0)
            {
                for(int i = 0; i < _listWelfareDatas.Count; i++)
                {
                    if (welfareData.config.welfareId < _listWelfareDatas[i].config.welfareId)
                    {
                        _listWelfareDatas.Insert(i, welfareData);
                        break;
                    }
                    else if (i == _listWelfareDatas.Count - 1)
                    {
                        _listWelfareDatas.Add(welfareData);
                        break;
                    }
                }
            }
            else
            {
                _listWelfareDatas.Add(welfareData);
            }
        }
        welfareData.takeStatus = welfareTakeStatus;
    }

    public static void UpdateWelfare(WelfareInfo info)
    {
    }

	/// <summary>
	/// Removes only the first entry with this ID; an unknown ID changes nothing.
	/// </summary>
	public static void RemoveWelfare(Int32 welfareId)
    {
        for(int i = 0; i < _listWelfareDatas.Count; i++)
        {
            if (welfareId == _listWelfareDatas[i].config.welfareId)
            {
                _listWelfareDatas.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown ID.
    /// </summary>
    public static C_WelfareConfig GetWelfareConfig(Int32 welfareId)
    {
        if (dictWelfareConfig.ContainsKey(welfareId))
        {
            return dictWelfareConfig[welfareId];
        }
        return null;
    }

    /// <summary>
    /// A later row with the same welfareId replaces the earlier one in the table.
    /// </summary>
    public static void ReadFile()
    {
        ArrayList templateRoot = (ArrayList)PlayerSync.LoadConfig("Data/welfare", "welfare");
        dictWelfareConfig = new Dictionary<int, C_WelfareConfig>(templateRoot.Count);
        
        foreach (var obj in templateRoot)
        {
            Hashtable itemHashtable = (Hashtable)obj;
            C_WelfareConfig welfareConfig = new C_WelfareConfig();
            welfareConfig.welfareId = (Int32)itemHashtable["welfareId"];
            welfareConfig.lifeLeft = (Int32)itemHashtable["lifeTime"];
            welfareConfig.takeCountLimit = (Int32)itemHashtable["takeCountLimit"];
            welfareConfig.name = (String)itemHashtable["welfareName"];
            welfareConfig.bg = (String)itemHashtable["background"];
            welfareConfig.icon = (String)itemHashtable["welfareIcon"];
            welfareConfig.go = (String)itemHashtable["go"];
            welfareConfig.items = new List<ItemData>(1);
            // welfareGoods holds id,count pairs separated by semicolons, so 1,2;3,4 gives two
            // items. Int32.Parse throws on an empty or malformed piece, such as one left by a
            // trailing semicolon or an empty column.
            String itemsString = (String)itemHashtable["welfareGoods"];
            String[] splitItems = itemsString.Split(new char[] { ';' });
            for(int i = 0; i < splitItems.Length; i++)
            {
                String[] splitItem = splitItems[i].Split(new char[] { ',' });
                ItemData itemData = new ItemData();
                itemData.id = Int32.Parse(splitItem[0]);
                itemData.number = Int32.Parse(splitItem[1]);
                welfareConfig.items.Add(itemData);
            }
            dictWelfareConfig[welfareConfig.welfareId] = welfareConfig;
        }
    }
}
