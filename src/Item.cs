using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item templates from the "Item" config: {"items": {id: row}, "materials": [ids shown in the
/// backpack]}. A row's fields are named like ItemTemplate's; "name" and "desc" are language keys,
/// kept translated; "attrs" and the advance and star steps keep their decoded Hashtables (int keys,
/// int values).
/// </summary>
public class Item
{
    public const int ItemTemplateID_Gold = 1;
    public const int ItemTemplateID_Diamond = 2;
    public const int ItemTemplateID_SecretToken = 3;
    public const int ItemTemplateID_CreditScore = 45;

    public const int ItemType_Weapon = (int)ItemType.WEAPON;
    public const int ItemType_Skill = (int)ItemType.SKILL;
    public const int ItemType_Gift = (int)ItemType.BOX;

    static Dictionary<int, ItemTemplate> templates = new Dictionary<int, ItemTemplate>();
    /// <summary>
    /// Weapon templates by their weapon id (linkID).
    /// </summary>
    public static Dictionary<int, ItemTemplate> ItemLinkIDToItemTemplate = new Dictionary<int, ItemTemplate>();
    /// <summary>
    /// A weapon's chip (its first component) to the weapon's item id.
    /// </summary>
    public static Dictionary<int, int> ChipIDAndWeaponID = new Dictionary<int, int>();
    public static List<int> MaterailItem = new List<int>();
    public static List<int> WeaponItemIds = new List<int>();
    public static Dictionary<int, Color> ItemQualityColors = new Dictionary<int, Color>
    {
        { 1, new Color(1f, 1f, 1f) },
        { 2, new Color(0.2f, 0.9f, 0.2f) },
        { 3, new Color(0.2f, 0.6f, 1f) },
        { 4, new Color(0.8f, 0.3f, 1f) },
        { 5, new Color(1f, 0.6f, 0.1f) },
    };
    static Dictionary<int, Dictionary<int, float>> maxAttrs;

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/Item", "Item", true);
        if (root == null)
            return;

        templates.Clear();
        ItemLinkIDToItemTemplate.Clear();
        ChipIDAndWeaponID.Clear();
        WeaponItemIds.Clear();
        maxAttrs = null;
        foreach (DictionaryEntry entry in (Hashtable)root["items"])
        {
            Hashtable row = (Hashtable)entry.Value;
            ItemTemplate t = new ItemTemplate();
            t.id = (int)entry.Key;
            t.name = LanguageParser.TranslateLanguageID((string)row["name"]);
            t.desc = LanguageParser.TranslateLanguageID((string)row["desc"]);
            t.type = (int)row["type"];
            t.subType = row.ContainsKey("subType") ? (int)row["subType"] : 0;
            t.linkID = row.ContainsKey("linkID") ? (int)row["linkID"] : 0;
            t.quality = (int)row["quality"];
            t.grade = row.ContainsKey("grade") ? (int)row["grade"] : 0;
            t.icon = (string)row["icon"];
            t.coloricon = "quality_" + t.quality;
            t.iconForWeaponLarge = (string)row["iconForWeaponLarge"];
            t.atlas = (string)row["atlas"];
            t.quick_buy_cost = row.ContainsKey("quick_buy_cost") ? (int)row["quick_buy_cost"] : 0;
            if (row.ContainsKey("attrs"))
                t.attrs = (Hashtable)row["attrs"];
            if (row.ContainsKey("components"))
                foreach (ArrayList pair in (ArrayList)row["components"])
                    t.components.Add(new C_Item_IdNumber((int)pair[0], (int)pair[1]));
            if (row.ContainsKey("advanceup"))
                t.advanceup = (ArrayList)row["advanceup"];
            if (row.ContainsKey("starup"))
                t.starup = (ArrayList)row["starup"];

            templates[t.id] = t;
            if (t.type == ItemType_Weapon)
            {
                WeaponItemIds.Add(t.id);
                ItemLinkIDToItemTemplate[t.linkID] = t;
                if (t.components.Count > 0)
                    ChipIDAndWeaponID[t.components[0].itemId] = t.id;
            }
        }
        WeaponItemIds.Sort();

        MaterailItem.Clear();
        foreach (object id in (ArrayList)root["materials"])
            MaterailItem.Add((int)id);
    }

    public static ItemTemplate GetItemTemplate(int id)
    {
        ItemTemplate t;
        templates.TryGetValue(id, out t);
        return t;
    }

    public static bool GetItemTemplate(int id, out ItemTemplate template)
    {
        return templates.TryGetValue(id, out template);
    }

    public static Color Color_Quality()
    {
        return ItemQualityColors[1];
    }

    public static int MaxAdvanceLevel(ArrayList advanceup)
    {
        return advanceup.Count;
    }

    public static int MaxStarLevel(ArrayList starup)
    {
        return starup.Count;
    }

    static Hashtable Step(ArrayList steps, int index)
    {
        return index >= 0 && index < steps.Count ? (Hashtable)steps[index] : null;
    }

    static int StepValue(ArrayList steps, int index, string key)
    {
        Hashtable step = Step(steps, index);
        return step != null && step.ContainsKey(key) ? (int)step[key] : 0;
    }

    /// <summary>
    /// The total attribute bonus at an advance level; level 0 has none.
    /// </summary>
    public static Hashtable GetAdvanceUp_Attrs(ItemTemplate template, int level)
    {
        Hashtable step = Step(template.advanceup, level - 1);
        return step != null ? (Hashtable)step["attrs"] : new Hashtable();
    }

    /// <summary>
    /// The items (template id: count, id 1 being gold) to advance from level to level + 1; none at
    /// the top level.
    /// </summary>
    public static Dictionary<int, int> GetAdvanceUpRequirements(ItemTemplate template, int level)
    {
        Dictionary<int, int> items = new Dictionary<int, int>();
        Hashtable step = Step(template.advanceup, level);
        if (step != null)
            foreach (DictionaryEntry e in (Hashtable)step["items"])
                items[(int)e.Key] = (int)e.Value;
        return items;
    }

    /// <summary>
    /// The diamonds to advance from one level to a higher one, step by step.
    /// </summary>
    public static int GetAdvanceUp_Diamonds(ItemTemplate template, int from, int to)
    {
        int sum = 0;
        for (int i = from; i < to; i++)
            sum += StepValue(template.advanceup, i, "diamonds");
        return sum;
    }

    public static Hashtable GetStarUp_Attr(ItemTemplate template, int star)
    {
        Hashtable step = Step(template.starup, star - 1);
        return step != null ? (Hashtable)step["attrs"] : new Hashtable();
    }

    /// <summary>
    /// The gold and alloy (hejin) costs to go from star to star + 1; false at the top star.
    /// </summary>
    public static bool GetStarUp_Config(ItemTemplate template, int star, out int gold, out int hejin)
    {
        gold = StepValue(template.starup, star, "gold");
        hejin = StepValue(template.starup, star, "hejin");
        return Step(template.starup, star) != null;
    }

    /// <summary>
    /// The diamonds that buy star level star directly.
    /// </summary>
    public static int GetStarUpDiamonds(ItemTemplate template, int star)
    {
        return StepValue(template.starup, star - 1, "diamonds");
    }

    /// <summary>
    /// An attribute's fighting power: value times the subtype's weight (G_CONST.WEAPOM_ATTR_SCORE_RATE).
    /// </summary>
    public static float power(int attr, int value, int subType)
    {
        Dictionary<int, float> rates;
        float rate;
        if (G_CONST.WEAPOM_ATTR_SCORE_RATE.TryGetValue(subType, out rates) && rates.TryGetValue(attr, out rate))
            return value * rate;
        return 0f;
    }

    /// <summary>
    /// Times (6 fire interval, 7 reload) are stored in milliseconds and shown in seconds; accuracy
    /// and recoil (9, 10) in 1/1000 percent.
    /// </summary>
    public static string AttrValueStr(int attr, int value)
    {
        if (attr == 6 || attr == 7)
            return (value / 1000f).ToString("0.##") + "s";
        if (attr == 9 || attr == 10)
            return (value / 1000f).ToString("0.#") + "%";
        return value.ToString();
    }

    public static string AttrValueStr(int attr, ItemTemplate template)
    {
        return AttrValueStr(attr, template.AttrValue(attr));
    }

    public static string AttrValueAddStr(int attr, int origin, int add)
    {
        return add == 0 ? AttrValueStr(attr, origin) : AttrValueStr(attr, origin) + " +" + AttrValueStr(attr, add);
    }

    /// <summary>
    /// A value as a 0..1 share of the highest value any weapon of the subtype reaches at its top
    /// advance and star levels.
    /// </summary>
    public static float AttrValuePerformance(int subType, int attr, int value)
    {
        if (maxAttrs == null)
        {
            maxAttrs = new Dictionary<int, Dictionary<int, float>>();
            foreach (ItemTemplate t in ItemLinkIDToItemTemplate.Values)
            {
                Dictionary<int, float> max;
                if (!maxAttrs.TryGetValue(t.subType, out max))
                    maxAttrs[t.subType] = max = new Dictionary<int, float>();
                foreach (KeyValuePair<int, int> kv in PlayerInfo_Weapon.GetAttrsByLevelStar(t.id, MaxAdvanceLevel(t.advanceup), MaxStarLevel(t.starup)))
                {
                    float old;
                    if (!max.TryGetValue(kv.Key, out old) || kv.Value > old)
                        max[kv.Key] = kv.Value;
                }
            }
        }
        Dictionary<int, float> maxOfType;
        float top;
        if (!maxAttrs.TryGetValue(subType, out maxOfType) || !maxOfType.TryGetValue(attr, out top) || top <= 0)
            return 0f;
        return Mathf.Clamp01(value / top);
    }
}
