/*
 * Loads the VIP table and answers questions about it, with each list position standing for a VIP
 * level; InitVipData must run before the getters.
 */
using System.Collections;
using System.Collections.Generic;
public class VIPInfo
{
    public List<int> welfares;
    public bool monthSignDouble;
    public float expAddition;
}
public static class VipConfig
{
    static List<VIPInfo> vipDatas;
    public static void InitVipData()
    {
        var datas = PlayerSync.LoadConfig("Data/vipconfig", "vipconfig", true) as ArrayList;
        vipDatas = new List<VIPInfo>(datas.Count);
        foreach (Hashtable data in datas)
        {
            VIPInfo info = new VIPInfo();
            info.monthSignDouble = (int)data["mothSign_double"] == 1;
            // The config stores the experience bonus as an integer.
            info.expAddition = (float)((int)data["expAdd"]);
            ArrayList temp = data["welfares"] as ArrayList;
            info.welfares = new List<int>(temp.Count);
            foreach (int id in temp)
                info.welfares.Add(id);
            vipDatas.Add(info);
        }
    }


    /// <summary>
    /// Returns the index of the first level with doubled month sign-in; for example, flags false,
    /// false, true give 2. If no level has it, the list count is returned.
    /// </summary>
    public static int getMonthSignDoubleAwardLevel()
    {
        int temp = 0;
        for (; temp < vipDatas.Count; temp++)
        {
            if (vipDatas[temp].monthSignDouble == true)
                break;
        }
        return temp;

    }

    public static VIPInfo getPlayerVipInfo()
    {
        return vipDatas[PlayerInfo.vipLv];
    }
}
