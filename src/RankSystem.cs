/*
 * Keeps static leaderboard lists per RankType along with the local player's own PVP rank and
 * honor. Entries are added one at a time and read by index, and all state lives in static fields
 * shared across the game.
 */
using System;
using System.Collections.Generic;

public class RankData
{
    public RankData()
    {
        playerName = string.Empty;
        honor = 0;
    }

    public string playerName;             // .名字
    public int honor;                     // .荣誉值
}

public class PVPRankData : RankData
{
    public PVPRankData()
    {
        rank = 0;
        picID = 0;
        level = 0;
    }
        
    public int rank;
    public int picID;
    public int level;
}

public class RankSystem
{
    private static uint mMyPVPRank;
    private static uint mMyHonor;

    private static Dictionary<RankType, List<RankData>> rankInfos = new Dictionary<RankType, List<RankData>>();

    public static List<RankData> GetRankInfos(RankType type)
    {
        List<RankData> infos = null;
        rankInfos.TryGetValue(type, out infos);
        return infos;
    }

    public static void ClearData(RankType type)
    {
        List<RankData> data = null;
        if (rankInfos.TryGetValue(type, out data))
        {
            // The list is emptied but stays registered, so GetRankInfos then returns an empty list
            // rather than null.
            data.Clear();
        }
    }

    public static void AddData(RankType type, RankData data)
    {
        List<RankData> rank = null;
        // The list for a type is created the first time data is added to it.
        if (!rankInfos.TryGetValue(type, out rank))
        {
            rank = new List<RankData>();
            rankInfos.Add(type, rank);
        }
        // An entry already in the list, as judged by List.Contains, is not added a second time.
        if (rank != null && !rank.Contains(data))
        {
            rank.Add(data);
        }
    }

    public static uint MyPVPRank
    {
        get {return RankSystem.mMyPVPRank;}
        set {RankSystem.mMyPVPRank = value;}
    }

    public static uint MyHonor
    {
        get { return RankSystem.mMyHonor; }
        set { RankSystem.mMyHonor = value; }
    }

    public static string GetMyPortrait()
    {
        return "Test";
    }

    public static int GetRankNum(RankType type)
    {
        List<RankData> datas = GetRankInfos(type);
        if (datas != null) return datas.Count;
        return 0;
    }

    /// <summary>
    /// Returns null for a type with no data or for an index outside 0 to Count minus 1.
    /// </summary>
    public static RankData GetRankData(RankType type, int nIdx)
    {
        RankData rankData = null;
        List<RankData> datas = GetRankInfos(type);
        if (datas != null && nIdx >= 0 && nIdx < datas.Count)
        {
            rankData = datas[nIdx];
        }
        return rankData;
    }
}
