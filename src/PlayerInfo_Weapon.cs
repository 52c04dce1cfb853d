/*
 * Weapon helpers over PlayerInfo.allWeapons and the item templates. They choose and order source
 * weapons for inheriting star or advance levels, and compute the attribute changes and costs of
 * such an inheritance. They also total attributes for a given advance and star level, and run
 * small UI and upgrade checks. Attribute results are keyed by every attribute in
 * G_CONST.ATTR_SHOW_ORDER_NORMAL, with 0 for attributes a table does not mention. No method
 * changes weapon data; WeaponListSort only reorders the list it is given, in place.
 */
using System.Collections.Generic;
using NEventSystem;
using System.Linq;
using System;
using System.Collections;
using ProtoBuf;
using UnityEngine;
using LS;

public static class PlayerInfo_Weapon
{
    /// <summary>
    /// Candidates are a different weapon with the target's subtype and a strictly higher advance
    /// level (when inherit_advance) or star level. Each is inserted before the first entry whose
    /// level it matches or exceeds, so the list ends in descending order: levels met as 3, 5, 4
    /// give [3], then [5,3], then [5,4,3]. Returns null, not an empty list, when there is no
    /// candidate.
    /// </summary>
    public static List<WeaponData> GetInheritSourceWeapons(bool inherit_advance, WeaponData target_weapon)
    {
        List<WeaponData> inherit_weapon_list = null;
        if (inherit_advance)
        {
            foreach(var kv in PlayerInfo.allWeapons)
            {
                if (kv.Key != target_weapon.Oid
                    && kv.Value.subtype == target_weapon.subtype
                    && kv.Value.weaponAdvanceLv > target_weapon.weaponAdvanceLv)
                {
                    if (inherit_weapon_list == null)
                    {
                        inherit_weapon_list = new List<WeaponData>() { kv.Value };
                    }
                    else
                    {
                        int i = 0;
                        for (; i < inherit_weapon_list.Count; i++)
                        {
                            if (kv.Value.weaponAdvanceLv >= inherit_weapon_list[i].weaponAdvanceLv)
                            {
                                inherit_weapon_list.Insert(i, kv.Value);
                                break;
                            }
                        }
                        if (i == inherit_weapon_list.Count)
                        {
                            inherit_weapon_list.Add(kv.Value);
                        }
                    }
                }         
            }
        }
        else
        {
            foreach (var kv in PlayerInfo.allWeapons)
            {
                if (kv.Key != target_weapon.Oid
                    && kv.Value.subtype == target_weapon.subtype
                    && kv.Value.weaponStarLv > target_weapon.weaponStarLv)
                {
                    if (inherit_weapon_list == null)
                    {
                        inherit_weapon_list = new List<WeaponData>() { kv.Value };
                    }
                    else
                    {
                        int i = 0;
                        for (; i < inherit_weapon_list.Count; i++)
                        {
                            if (kv.Value.weaponStarLv >= inherit_weapon_list[i].weaponStarLv)
                            {
                                inherit_weapon_list.Insert(i, kv.Value);
                                break;
                            }
                        }
                        if (i == inherit_weapon_list.Count)
                        {
                            inherit_weapon_list.Add(kv.Value);
                        }
                    }
                }
            }
        }

        return inherit_weapon_list;
    }

    /// <summary>
    /// Gives, per attribute, the advance bonus at new_advance_level minus the bonus at the weapon's
    /// current advance level. For example, 30 at the new level and 10 at the current one give 20.
    /// The result is negative where the new level's bonus is smaller.
    /// </summary>
    public static Dictionary<int, int> GetInheritAdvanceAttrs(WeaponData weapon, int new_advance_level)
    {
        Dictionary<int, int> infos = new Dictionary<int, int>(G_CONST.ATTR_SHOW_ORDER_NORMAL.Length);

        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] = 0;
        }

        ItemTemplate template = Item.ItemLinkIDToItemTemplate[weapon.weaponID];
        Hashtable advance_info = Item.GetAdvanceUp_Attrs(template, new_advance_level);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            if (advance_info.Contains(G_CONST.ATTR_SHOW_ORDER_NORMAL[j]))
            {
                infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] += (int)advance_info[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]];
            }
        }

        advance_info = Item.GetAdvanceUp_Attrs(template, (int)weapon.weaponAdvanceLv);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            if (advance_info.Contains(G_CONST.ATTR_SHOW_ORDER_NORMAL[j]))
            {
                infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] -= (int)advance_info[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]];
            }
        }

        return infos;
    }

    /// <summary>
    /// Same calculation as GetInheritAdvanceAttrs, using the star-up tables and star levels.
    /// </summary>
    public static Dictionary<int, int> GetInheritStarAttrs(WeaponData weapon, int new_star_level)
    {
        Dictionary<int, int> infos = new Dictionary<int, int>(G_CONST.ATTR_SHOW_ORDER_NORMAL.Length);

        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] = 0;
        }

        ItemTemplate template = Item.ItemLinkIDToItemTemplate[weapon.weaponID];
        Hashtable star_info = Item.GetStarUp_Attr(template, new_star_level);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            if (star_info.Contains(G_CONST.ATTR_SHOW_ORDER_NORMAL[j]))
            {
                infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] += (int)star_info[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]];
            }
        }

        star_info = Item.GetStarUp_Attr(template, (int)weapon.weaponStarLv);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            if (star_info.Contains(G_CONST.ATTR_SHOW_ORDER_NORMAL[j]))
            {
                infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] -= (int)star_info[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]];
            }
        }

        return infos;
    }

    /// <summary>
    /// Returns absolute totals: the template's base value, plus the advance bonus for level, plus
    /// the star bonus for star. Unlike the inherit methods, this takes a template ID rather than a
    /// weapon.
    /// </summary>
    public static Dictionary<int, int> GetAttrsByLevelStar(int weaponTemplateid, int level, int star)
    {
        ItemTemplate weaponTemplate;
        Item.GetItemTemplate(weaponTemplateid, out weaponTemplate);

        Dictionary<int, int> infos = new Dictionary<int, int>(G_CONST.ATTR_SHOW_ORDER_NORMAL.Length);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            int attrType = G_CONST.ATTR_SHOW_ORDER_NORMAL[j];
            infos[attrType] = weaponTemplate.AttrValue(attrType);
        }

        //进阶属性
        Hashtable advance_info = Item.GetAdvanceUp_Attrs(weaponTemplate, level);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            if (advance_info.Contains(G_CONST.ATTR_SHOW_ORDER_NORMAL[j]))
            {
                infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] += (int)advance_info[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]];
            }
        }

        //强化属性
        Hashtable star_info_1 = Item.GetStarUp_Attr(weaponTemplate, star);
        for (int j = 0; j < G_CONST.ATTR_SHOW_ORDER_NORMAL.Length; j++)
        {
            if (star_info_1.Contains(G_CONST.ATTR_SHOW_ORDER_NORMAL[j]))
            {
                infos[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]] += (int)star_info_1[G_CONST.ATTR_SHOW_ORDER_NORMAL[j]];
            }
        }

        return infos;
    }

 
    /// <summary>
    /// Inherits INHERIT_RATE percent of the level gap, rounded up when there is a remainder. For
    /// example, a gap of 7 with a rate of 50 gives 350, which is not a multiple of 100, so the
    /// result is 350/100 + 1 = 4. A gap of 4 gives exactly 200/100 = 2.
    /// </summary>
    public static int InheritLevel(int target_weapon_level, int source_weapon_level)
    {
        int base_value = source_weapon_level - target_weapon_level;
        bool can_filter = (base_value * GunInheritConfig.INHERIT_RATE) % 100 != 0;
        if (can_filter)
        {
            return (base_value * GunInheritConfig.INHERIT_RATE) / 100 + 1;
        }
        return (base_value) * GunInheritConfig.INHERIT_RATE / 100;
    }

    /// <summary>
    /// The table key packs type and grade as weapon_type*10+grade, so grades must stay below 10 to
    /// keep keys distinct. Sums per-level costs from from_level up to but not including to_level: 2
    /// to 5 adds entries 2, 3 and 4. When from_level &gt;= to_level, the cost is 0.
    /// </summary>
    public static int GenInheritStarCost(int weapon_type, int grade, int from_level, int to_level)
    {
        ArrayList dict = GunInheritConfig.dictInheritStar[weapon_type * 10 + grade];
        int cost = 0;
        for (int i = from_level; i < to_level; ++i)
        {
            cost += (int)dict[i];
        }
        return cost;
    }

    /// <summary>
    /// Same summation as GenInheritStarCost, over the advance cost table.
    /// </summary>
    public static int GenInheritAdvanceCost(int weapon_type, int grade, int from_level, int to_level)
    {
        ArrayList dict = GunInheritConfig.dictInheritAdvance[weapon_type * 10 + grade];
        int cost = 0;
        for (int i = from_level; i < to_level; ++i)
        {
            cost += (int)dict[i];
        }
        return cost;
    }

    /// <summary>
    /// heroid -1 with the weapon equipped as main or secondary gives Weapon_Own_Two, and any
    /// positive heroid gives Weapon_Own_One. Everything else, including heroid 0 or an unequipped
    /// -1, gives an empty string.
    /// </summary>
    public static string GetWeaponOnwerTag(WeaponData weapon)
    {
        if (weapon.heroid == -1)
        {
            if (PlayerInfo.EquipedMainWeapon == weapon.Oid || PlayerInfo.EquipedSecondaryWeapon == weapon.Oid)
            {
                return "Weapon_Own_Two";
            }
        }
        else if (weapon.heroid > 0)
        {
            return "Weapon_Own_One";
        }
        return string.Empty;
    }

    /// <summary>
    /// Each sprite covers three levels. It shows index 0 when the level does not reach it, 3 when
    /// it is full, and otherwise the remainder. For example, level 7 on three sprites gives 3, 3,
    /// then 7 % 3 = 1. WEAPON_STAR_SPRITE_NAMES needs at least four entries.
    /// </summary>
    public static void FillWeaponStars(int weaponImpLv, UISprite[] stars)
    {
        for (int j = 0; j < stars.Length; j++)
        {
            int impIndex = weaponImpLv <= j * 3 ? 0 :
                        (weaponImpLv >= (j + 1) * 3 ? 3 :
                        weaponImpLv % 3);

            UIHelper.SetSprite(stars[j], G_CONST.WEAPON_STAR_SPRITE_NAMES[impIndex]);
        }
    }

    /// <summary>
    /// Selection by swapping: for each position, the inner loop pulls the highest weaponQualityLv
    /// among the remaining entries forward, giving descending quality. Equal qualities have no
    /// guaranteed order. Returns the same list object it was given.
    /// </summary>
    private static List<WeaponData> WeaponListSort(List<WeaponData> weapons )
    {
        for (int i = 0; i < weapons.Count -1 ; i++ )
        {
            WeaponData a = weapons[i];
            for (int j = i + 1; j < weapons.Count; j++)
            {
                WeaponData b = weapons[j];

                if (a.weaponQualityLv < b.weaponQualityLv)
                {
                    weapons[i] = b;
                    weapons[j] = a;
                    a = b;
                    continue;
                }
                                                                                               
            }
        }            
        
        return weapons;
    }

    /// <summary>
    /// Only heroid 0 counts as idle; weapons with heroid -1 or a positive heroid are left out.
    /// </summary>
    public static List<WeaponData> GetIdleWeapons()
    {
        List<WeaponData> idleWeapons = new List<WeaponData>();
        foreach (WeaponData weapon in PlayerInfo.allWeapons.Values)
        {
            if (weapon.heroid != 0)
            {
                continue;
            }
            idleWeapons.Add(weapon);
        }
        return PlayerInfo_Weapon.WeaponListSort(idleWeapons);
    }

    /// <summary>
    /// False at maximum stars, or when no star-up config exists for the current star level.
    /// Otherwise it needs NewCurrency to cover money_cost and the bind-diamond check to pass for
    /// money_ratio.
    /// </summary>
    public static bool CanStarUp(WeaponData weapon)
    {
        if (weapon.weaponStarLv >= weapon.MaxStarLv)
        {
            return false;
        }

        int money_ratio;
        int money_cost;
        if (Item.GetStarUp_Config(Item.ItemLinkIDToItemTemplate[weapon.weaponID],
            (int)weapon.weaponStarLv, out money_ratio, out money_cost) == false)
        {
            return false;
        }
        return PlayerInfo.NewCurrency >= money_cost &&
            PlayerInfo.check_money((int)ItemData.MoneyItemID.BIND_DIAMOND, money_ratio, false);
    }

    /// <summary>
    /// Only an advance level exactly equal to MaxAdvanceRank blocks this. Otherwise it needs at
    /// least the required count of every required item. An empty requirement set passes, since All
    /// is true on an empty sequence.
    /// </summary>
    public static bool CanAdvanceUp(WeaponData weapon)
    {
        if (weapon.weaponAdvanceLv == weapon.MaxAdvanceRank)
        {
            return false;
        }

        return weapon.AdvanceUpRequirements.All((KeyValuePair<int, int> item) => PlayerInfo.GetItemCount(item.Key) >= item.Value);
    }
}
