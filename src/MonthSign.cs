/*
 * Loads the monthly sign-in config into static tables, then serves lookups. Awards are stored per
 * month as a list of two-int entries; repair values are stored per key as an int list. ReadFile
 * must run before the getters. A second call throws, because Dictionary.Add rejects keys that are
 * already present. The getters use TryGetValue, so a missing key sets the out list to null.
 */
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

public class MonthSign {
    static Dictionary<int, List<List<int>>> awardsInfo = new Dictionary<int, List<List<int>>>();
    static Dictionary<int, List<int>> repairInfo = new Dictionary<int, List<int>>();

    public static void ReadFile() {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/monthSign", "monthSign", true);

        if (root == null) {
            return;
        }

        foreach (DictionaryEntry t in (Hashtable)root["award"]) {
            ArrayList t_list = (ArrayList)t.Value;
            List<List<int>> awards = new List<List<int>>();
            for (int i = 0; i < t_list.Count; i++) {
                List<int> award = new List<int>();
                ArrayList al = (ArrayList)t_list[i];
                // Only the first two elements of each award entry are kept, and each is cast to
                // int.
                award.Add((int)al[0]);
                award.Add((int)al[1]);
                awards.Add(award);
            }
            awardsInfo.Add((int)t.Key, awards);
        }

        foreach (DictionaryEntry t in (Hashtable)root["repair"]) {
            ArrayList t_list = (ArrayList)t.Value;
            List<int> repair = new List<int>();
            for (int i = 0; i < t_list.Count; i++) {
                repair.Add((int)t_list[i]);
            }
            repairInfo.Add((int)t.Key, repair);
        }

    }

    public static void GetMonthSignAwards(int month, out List<List<int>> awards) {
        awardsInfo.TryGetValue(month, out awards);
    }

    public static void GetMonthSignRepair(int viplevel, out List<int> repair) {
        repairInfo.TryGetValue(viplevel, out repair);
    }


}
