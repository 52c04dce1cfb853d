using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Error code texts from the "Error" config: {code: language id}.
/// </summary>
public class Error
{
    static Dictionary<int, string> texts = new Dictionary<int, string>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/Error", "Error", true);
        if (root == null)
            return;
        texts.Clear();
        foreach (DictionaryEntry entry in root)
            texts[(int)entry.Key] = (string)entry.Value;
    }
}
