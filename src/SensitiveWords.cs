using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Words a nickname may not contain, from the "SensitiveWords" config (a list of strings).
/// </summary>
public class SensitiveWords
{
    public static List<string> words = new List<string>();

    public static void ReadFile()
    {
        ArrayList root = (ArrayList)PlayerSync.LoadConfig("Data/SensitiveWords", "SensitiveWords", true);
        if (root == null)
            return;
        words.Clear();
        foreach (object word in root)
            words.Add((string)word);
    }
}
