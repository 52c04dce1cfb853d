using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The seven-day sign-in awards from the "SignInInfo" config: {day: [[item id, count], ...]}.
/// </summary>
public class SignInInfo
{
    static Dictionary<int, SignInData> days = new Dictionary<int, SignInData>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/SignInInfo", "SignInInfo", true);
        if (root == null)
            return;
        days.Clear();
        foreach (DictionaryEntry entry in root)
        {
            SignInData data = new SignInData();
            data.day = (int)entry.Key;
            foreach (ArrayList pair in (ArrayList)entry.Value)
                data.items.Add(new ItemData { id = (int)pair[0], number = (int)pair[1] });
            days[data.day] = data;
        }
    }

    public static Dictionary<int, SignInData> GetSignInfoData()
    {
        return days;
    }

    public static bool TryGetValue(int day, out SignInData data)
    {
        return days.TryGetValue(day, out data);
    }

    /// <summary>
    /// The last day reached, as the seven-day screen and the local server decide: the days taken,
    /// and today's when today is not signed yet. Two days taken and none today gives 3.
    /// </summary>
    public static int ReachedDay()
    {
        return PlayerInfo.TakeSignInNum + (PlayerInfo.SevenloginTime < PlayerInfo.getServer_day_zero_Timestamp() ? 1 : 0);
    }

    /// <summary>
    /// The last sign-in day.
    /// </summary>
    public static int GetLastSignInMaxNum()
    {
        int max = 0;
        foreach (int day in days.Keys)
            if (day > max)
                max = day;
        return max;
    }
}
