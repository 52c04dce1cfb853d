/*
 * Collects item changes made while a request is handled, so the response can apply them on the
 * client: added items and weapons as lists, and removals summed per id.
 */
using System.Collections.Generic;
using UnityEngine;
using LS;

public class MsgItemBase
{
    public Dictionary<int, int> subItemsDict = new Dictionary<int, int>();
    public List<ItemData> addItemsList = new List<ItemData>();
    public List<WeaponData> addWeapons = new List<WeaponData>();

    public MsgItemBase()
    {
    }

    /// <summary>
    /// Each call appends a new entry, so the same id added twice appears twice.
    /// </summary>
    public virtual void AddTemplateItem(int item_templateid, int item_number)
    {
        ItemData item = new ItemData();
        item.id = item_templateid;
        item.number = item_number;
        addItemsList.Add(item);
    }

    public virtual void AddWeapon(WeaponData weapon)
    {
        addWeapons.Add(weapon);
    }

    /// <summary>
    /// Removals accumulate per id, e.g. 2 and then 3 of id 5 give 5.
    /// </summary>
    public virtual void SubTemplateItem(int item_templateid, int item_number)
    {
        if (subItemsDict.ContainsKey(item_templateid))
        {
            subItemsDict[item_templateid] += item_number;
        }
        else
        {
            subItemsDict[item_templateid] = item_number;
        }
    }
}
