/*
 * Translates string IDs through a table loaded from the language config into a static dictionary.
 * Lookups load the table lazily and fall back to the ID itself when it is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanguageParser
{
    static Dictionary<string, string> ReadDictionary = new Dictionary<string, string>();

    public static void ReReadFile()
    {
        ReadDictionary.Clear();
        LanguageParser.ReadFile();
    }

    public static void ReadFile()
    {
        // Skipped when the table is already loaded, so ReReadFile clears the dictionary first to
        // force a reload. If the config is missing, the table stays empty and each lookup retries
        // the load.
        if (ReadDictionary.Count > 0)
            return;

        Hashtable ht = PlayerSync.LoadConfig("Data/language", "language", false) as Hashtable;
        if (ht == null)
            return;

        foreach (DictionaryEntry de in ht)
        {
            ReadDictionary.Add((string)de.Key, (string)de.Value);
        }
    }

    public static string TranslateLanguageID(string strID)
    {
        if (ReadDictionary.Count <= 0)
            ReadFile();

        string strResult = strID;

        if (ReadDictionary.ContainsKey(strID))
            ReadDictionary.TryGetValue(strID, out strResult);

        return strResult;
    }

    public static string TranslateLanguage_WeaponPart(int part)
    {
        if (part < 1 || part > 5)
        {
            Debug.LogWarning("Can not find weapon part name");
            return "Exception weapon part name";
        }

        // Parts 1 to 5 map to IDs such as "99000003" for part 3.
        return TranslateLanguageID("9900000" + part);
    }

    public static string TranslateLanguage_Greekfigures(int number)
    {
        if (number <= 0 || number > 12)
        {
            Debug.LogWarning("Can not find Greek figures");
            return "Exception Greek figures";
        }

        string strID = "9900990X";

        string strNumber = "" + number;

        // Replaces the tail of the template with the number: 5 gives "99009905" and 12 gives
        // "99009912".
        strID = strID.Remove(strID.Length - strNumber.Length, strNumber.Length);

        return TranslateLanguageID(strID + strNumber);
    }
}
