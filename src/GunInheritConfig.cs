using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Weapon inheritance from the "GunInheritConfig" config: {"rate": percent of the level difference
/// passed on, "star": {subtype * 10 + grade: [cost of each star step]}, "advance": {... same for
/// advance steps}}.
/// </summary>
public class GunInheritConfig
{
    public static int INHERIT_RATE = 100;
    public static Dictionary<int, ArrayList> dictInheritStar = new Dictionary<int, ArrayList>();
    public static Dictionary<int, ArrayList> dictInheritAdvance = new Dictionary<int, ArrayList>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/GunInheritConfig", "GunInheritConfig", true);
        if (root == null)
            return;
        INHERIT_RATE = (int)root["rate"];
        dictInheritStar.Clear();
        foreach (DictionaryEntry entry in (Hashtable)root["star"])
            dictInheritStar[(int)entry.Key] = (ArrayList)entry.Value;
        dictInheritAdvance.Clear();
        foreach (DictionaryEntry entry in (Hashtable)root["advance"])
            dictInheritAdvance[(int)entry.Key] = (ArrayList)entry.Value;
    }
}
