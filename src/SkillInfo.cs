using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A skill from the "skill_template" config: {skill id: [{"class": SkillLevelInfo subclass,
/// "icon", "unlock": story level that unlocks it (0 from the start), "levels": [{field: value}]}]}.
/// Each level's keys are the subclass's field names; its "desc" language key is kept translated.
/// </summary>
public class SkillInfo
{
    public int id;
    public string iconName;
    public int unLockLevel;
    public List<SkillLevelInfo> skillInfos = new List<SkillLevelInfo>();

    /// <summary>
    /// Null when the row names no known SkillLevelInfo class.
    /// </summary>
    public static SkillInfo Create(int id, Hashtable table)
    {
        Type type = Type.GetType((string)table["class"]);
        if (type == null || !typeof(SkillLevelInfo).IsAssignableFrom(type))
            return null;

        SkillInfo info = new SkillInfo();
        info.id = id;
        info.iconName = (string)table["icon"];
        info.unLockLevel = (int)table["unlock"];
        foreach (Hashtable row in (ArrayList)table["levels"])
        {
            SkillLevelInfo level = (SkillLevelInfo)Activator.CreateInstance(type);
            level.m_Level = info.skillInfos.Count + 1;
            foreach (DictionaryEntry field in row)
            {
                var f = type.GetField((string)field.Key);
                if (f != null)
                    f.SetValue(level, Convert.ChangeType(field.Value, f.FieldType));
            }
            level.desc = LanguageParser.TranslateLanguageID(level.desc);
            info.skillInfos.Add(level);
        }
        return info;
    }

    /// <summary>
    /// Levels count from 1.
    /// </summary>
    public bool GetSkillInfo(int level, out SkillLevelInfo levelInfo)
    {
        levelInfo = level >= 1 && level <= skillInfos.Count ? skillInfos[level - 1] : null;
        return levelInfo != null;
    }
}
