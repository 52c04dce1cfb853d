using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the "Item" config. Weapons (type 1) carry their base attributes, the components
/// they are crafted from and their advance and star-up steps.
/// </summary>
public class ItemTemplate
{
    /// <summary>
    /// Weapon attribute ids, the same ids and order as G_CONST.ATTR_SHOW_ORDER_NORMAL.
    /// </summary>
    public static int[] show_attr_ids = { 0, 4, 3, 6, 5, 7, 9, 10 };

    public enum AttributeType
    {
        fire_power = 0,
        penetration = 3,
        critical = 4,
        clip = 5,
        fire_speed = 6,
        reload_time = 7,
        accurate = 9,
        recoil = 10,
    }

    public int id;
    public string name;
    public string desc;
    public int type;
    public int subType;
    public int linkID;
    public int quality;
    public int grade;
    public string icon;
    public string coloricon;
    public string iconForWeaponLarge;
    public string atlas;
    public int quick_buy_cost;
    public Hashtable attrs = new Hashtable();
    public List<C_Item_IdNumber> components = new List<C_Item_IdNumber>();
    /// <summary>
    /// Step k (0-based) leads to advance level k + 1: {"attrs": total bonus at that level,
    /// "items": {item id: count} to pay, "diamonds": price to skip the items}.
    /// </summary>
    public ArrayList advanceup = new ArrayList();
    /// <summary>
    /// Step k leads to star k + 1: {"attrs", "gold", "hejin", "diamonds"}.
    /// </summary>
    public ArrayList starup = new ArrayList();

    public Color? qualityColor
    {
        get
        {
            Color color;
            return Item.ItemQualityColors.TryGetValue(quality, out color) ? color : (Color?)null;
        }
    }

    public int AttrValue(int attr)
    {
        return attrs.ContainsKey(attr) ? (int)attrs[attr] : 0;
    }

    public bool HasAttr(int attr)
    {
        return AttrValue(attr) != 0;
    }

    /// <summary>
    /// Crafted from components (chips) when it has any.
    /// </summary>
    public bool CanHeCheng()
    {
        return components.Count > 0;
    }

    /// <summary>
    /// The atlas bundle holding the icon: the row's "atlas", or the common item atlas.
    /// </summary>
    public string LoadAtlasName()
    {
        return string.IsNullOrEmpty(atlas) ? "Atlases/Item/Item" : atlas;
    }

    public UIAtlas LoadAtlas()
    {
        return Resources.Load(LoadAtlasName(), typeof(UIAtlas)) as UIAtlas;
    }
}
