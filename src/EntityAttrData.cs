using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Entity attributes by attribute type and level from the "EntityAttrData" config:
/// {type: {"attack": [at level 1, added per level], "hp": [...], "defence": [...],
/// "penetration": [...], "critical": [...]}}. Type 50 is the hero, 90 obstacles, 91 bombs,
/// 92 rockets, 93 RPG shots, lower types monsters.
/// </summary>
public class EntityAttrData
{
    public enum EEntityAttr
    {
        HERO = 50,
        BLINDAGE = 90,
        BOMB = 91,
        ROCKET_ATK = 92,
        RPG_ATK = 93,
    }

    static Dictionary<int, Hashtable> types = new Dictionary<int, Hashtable>();

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/EntityAttrData", "EntityAttrData", true);
        if (root == null)
            return;
        types.Clear();
        foreach (DictionaryEntry entry in root)
            types[(int)entry.Key] = (Hashtable)entry.Value;
    }

    static int Value(int type, string attr, int level)
    {
        Hashtable row;
        if (!types.TryGetValue(type, out row) || !row.ContainsKey(attr))
            return 0;
        ArrayList line = (ArrayList)row[attr];
        return (int)line[0] + (int)line[1] * (level - 1);
    }

    public static bool GetEntityAttr(int type, int level, out int attack)
    {
        attack = Value(type, "attack", level);
        return types.ContainsKey(type);
    }

    public static void GetHeroAttr(int level, out int attack, out float hp)
    {
        attack = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "attack", level);
        hp = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "hp", level);
    }

    static void Fill(int type, int level, int rate, CharacterAttribute attr)
    {
        attr.attack = Value(type, "attack", level) * rate / 100;
        attr.defence = Value(type, "defence", level) * rate / 100;
        attr.penetration = Value(type, "penetration", level) * rate / 100;
        attr.criticalHit = Value(type, "critical", level);
        attr.maxHealPointOri = Value(type, "hp", level) * rate / 100f;
        attr.healPoint = attr.maxHealPoint;
    }

    /// <summary>
    /// Monster stats at a level, scaled by the level's attr_rate percent.
    /// </summary>
    public static void SetEntityAttr(int type, int level, int rate, AICharacterAttribute attr)
    {
        Fill(type, level, rate, attr);
    }

    public static void SetEntityAttrSmart(int type, int level, int rate, AICharacterAttributeSmart attr)
    {
        Fill(type, level, rate, attr);
    }

    public static void InitHeroAttr(int level, CharacterAttribute attr)
    {
        Fill(G_CONST.HERO_ENTITY_ATTR_TYPE, level, 100, attr);
    }

    /// <summary>
    /// A PVP fighter's attributes (E_ATTR ids; 1 attack, 2 hp, 8 defence) are the hero's at the top
    /// level, so both sides start even.
    /// </summary>
    public static void FillRTBattleMaxAttrs(RTBattleRole role)
    {
        int level = G_CONST.MAX_HERO_PVE_LEVEL;
        foreach (int id in E_ATTR.enum_id_list)
            role.dictEntityAttrs[id] = 0;
        role.dictEntityAttrs[1] = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "attack", level);
        role.dictEntityAttrs[2] = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "hp", level);
        role.dictEntityAttrs[3] = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "penetration", level);
        role.dictEntityAttrs[4] = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "critical", level);
        role.dictEntityAttrs[8] = Value(G_CONST.HERO_ENTITY_ATTR_TYPE, "defence", level);
    }
}
