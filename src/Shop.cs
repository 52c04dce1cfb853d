/*
 * Loads the shop configuration and answers lookups over it: ReadShopConfig parses the loaded
 * "shop" table into skill items, regular weapon items and discounted weapon items, and the Get
 * methods read those collections by shop id, skill id or level. One lazily created instance holds
 * all the collections, so ReadShopConfig must run before the item lookups return anything. Running
 * it again clears and rebuilds the skill and weapon collections. Weapon entries are split by
 * whether they have a "special" key, so after a read each weapon id sits in exactly one of the two
 * weapon dictionaries. The refresh count, time and cost getters fall back to 0 or an empty list
 * for unknown store types.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shop {
    /// <summary>
    /// Created on the first read of Instance and shared by every caller after that.
    /// </summary>
    private static Shop instance;

    /// <summary>
    /// Refilled in config order by ReadShopConfig; both skill lookups scan it linearly and return
    /// the first match.
    /// </summary>
    public List<ShopItemData_Skill> skillItems = new List<ShopItemData_Skill>(4);

    // shopping store item common attribution
    public Dictionary<int, ShopItemData> weaponItems = new Dictionary<int, ShopItemData>();

    // 折扣武器
    public Dictionary<int, ShopItemData_DiscountWeapon> discountWeaponItems = new Dictionary<int, ShopItemData_DiscountWeapon>();

    /// <summary>
    /// Read only by GetShopTemplate; an id that is not here yields null.
    /// </summary>
    public Dictionary<int, ShopItemData> shopLTItems = new Dictionary<int, ShopItemData>();

    // 武器商店刷新配置
    private Dictionary<int, List<int>> dictStoreRefreshCount = new Dictionary<int, List<int>>(3);    // 刷新次数
    private Dictionary<int, List<int>> dictStoreRefreshTime = new Dictionary<int, List<int>>(3);      // 下次刷新时间
    private Dictionary<int, int> dictStoreRefreshCost = new Dictionary<int, int>(3);                    // 刷新消耗


    public static Shop Instance {
        get {
            if (instance == null) {
                instance = new Shop();
            }
            return instance;
        }
    }

    public void ReadShopConfig() {
        // Index 2 of shopItems is read as the skill list and index 1 as the weapon table. Every
        // field below is unboxed with (int), so a missing key (null) or a non-int value throws and
        // leaves the load half done.
        Hashtable hashForShoppingConfigList = (Hashtable)PlayerSync.LoadConfig("Data/shop", "shop", true);
        ArrayList arrShoppingItems = (ArrayList)hashForShoppingConfigList["shopItems"];
        ArrayList arrShoppingItemSkill = (ArrayList)arrShoppingItems[2];

        // skill数据重新读取
        skillItems.Clear();
        for (int i = 0; i < arrShoppingItemSkill.Count; ++i) {
            Hashtable each_tab_skill = (Hashtable)arrShoppingItemSkill[i];
            ShopItemData_Skill each_shopitem_data_skill = new ShopItemData_Skill();
            each_shopitem_data_skill.id = (int)each_tab_skill["shopID"];
            each_shopitem_data_skill.itemId = (int)each_tab_skill["itemId"];
            each_shopitem_data_skill.count = (int)each_tab_skill["count"];
            each_shopitem_data_skill.money_type = (int)each_tab_skill["currency"];
            each_shopitem_data_skill.price = (int)each_tab_skill["price"];
            each_shopitem_data_skill.discount = (int)each_tab_skill["discount"];
            // sellprice is copied from discount, not from price. For currency Type5 the UI code
            // passes sellprice to PlayerInfo_IAP.GetProduct and compares it with productId, so for
            // those items this value works as the product id.
            each_shopitem_data_skill.sellprice = each_shopitem_data_skill.discount;

            // The item template's linkID becomes skillId, which is what
            // GetSkillShopTemplateBySkillId matches against.
            ItemTemplate itemtemplate = Item.GetItemTemplate(each_shopitem_data_skill.itemId);
            each_shopitem_data_skill.skillId = itemtemplate.linkID;
            skillItems.Add(each_shopitem_data_skill);
        }

        // 武器数据重新读取
        Hashtable hashShoppingWeaponInfo = (Hashtable)arrShoppingItems[1];
        // Both weapon collections are cleared before refilling, so entries removed from the config
        // do not survive a reload.
        weaponItems.Clear();
        discountWeaponItems.Clear();
        foreach (DictionaryEntry de in hashShoppingWeaponInfo) {
            int shopitem_id = (int)de.Key;
            Hashtable hashShoppingItemKeys = (Hashtable)de.Value;
            // 非折扣武器
            if (!hashShoppingItemKeys.Contains("special")) {
                ShopItemData each_shopitem_data = new ShopItemData();
                each_shopitem_data.id = shopitem_id;
                each_shopitem_data.itemId = (int)hashShoppingItemKeys["itemId"];
                each_shopitem_data.count = (int)hashShoppingItemKeys["count"];
                each_shopitem_data.money_type = (int)hashShoppingItemKeys["currency"];
                each_shopitem_data.price = (int)hashShoppingItemKeys["price"];
                each_shopitem_data.discount = (int)hashShoppingItemKeys["discount"];
                each_shopitem_data.sellprice = each_shopitem_data.discount;

                each_shopitem_data.state = (int)hashShoppingItemKeys["state"];
                // Any state other than STATE_NONE is collapsed to STATE_TUTORIAL, so whatever
                // other value the config holds, the stored item is either none or tutorial.
                if (each_shopitem_data.state != StoreDynamicInfo.STATE_NONE)
                    each_shopitem_data.state = StoreDynamicInfo.STATE_TUTORIAL;
                weaponItems[each_shopitem_data.id] = each_shopitem_data;
            }
            else {
                ShopItemData_DiscountWeapon each_shopitem_data_discountweapon = new ShopItemData_DiscountWeapon();
                each_shopitem_data_discountweapon.id = shopitem_id;
                each_shopitem_data_discountweapon.itemId = (int)hashShoppingItemKeys["itemId"];
                each_shopitem_data_discountweapon.count = (int)hashShoppingItemKeys["count"];
                each_shopitem_data_discountweapon.money_type = (int)hashShoppingItemKeys["currency"];
                each_shopitem_data_discountweapon.price = (int)hashShoppingItemKeys["price"];
                each_shopitem_data_discountweapon.discount = (int)hashShoppingItemKeys["discount"];
                each_shopitem_data_discountweapon.sellprice = each_shopitem_data_discountweapon.discount;
                // These four keys must also be present; a successful read always overwrites the
                // class defaults of 1.
                each_shopitem_data_discountweapon.advanceLevel = (int)hashShoppingItemKeys["advanceLevel"];
                each_shopitem_data_discountweapon.starLevel = (int)hashShoppingItemKeys["starLevel"];
                each_shopitem_data_discountweapon.score = (int)hashShoppingItemKeys["score"];
                each_shopitem_data_discountweapon.waitTime = (int)hashShoppingItemKeys["waitTime"];
                each_shopitem_data_discountweapon.special = (string)hashShoppingItemKeys["special"];
                
                discountWeaponItems[each_shopitem_data_discountweapon.id] = each_shopitem_data_discountweapon;
            }
        }
    }

    /// <summary>
    /// 获取商店物品/礼包信息
    /// </summary>
    /// <returns>失败:null</returns>
    public ShopItemData GetShopTemplate(int ShopId) {
        if (shopLTItems.ContainsKey(ShopId)) {
            return shopLTItems[ShopId];
        }
        return null;
    }

    /// <summary>
    /// 获取商店武器信息
    /// </summary>
    /// <returns>失败:null</returns>
    public ShopItemData GetShopWeaponTemplate(int ShopId) {
        // Discount weapons are checked first and returned through the base type. Callers that need
        // the extra fields cast the result or use GetDiscountWeaponCommondity_ByCommodityID.
        if (IsDiscountWeapon(ShopId)) {
            return discountWeaponItems[ShopId];
        }
        if (weaponItems.ContainsKey(ShopId)) {
            return weaponItems[ShopId];
        }
        return null;
    }

    /// <summary>
    /// 获取技能购买信息
    /// </summary>
    /// <param name="skillShopId"> 技能购买id</param>
    /// <returns>null:失败</returns>
    public ShopItemData GetSkillShopTemplate(int skillShopId) {
        // Linear scan in config order: the first entry with this shop id wins and is returned as
        // the base type.
        foreach (ShopItemData_Skill each in skillItems) {
            if (each.id == skillShopId) {
                return each;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on skillId (the item template's linkID), not on the shop id; returns null when no
    /// skill item links to that skill.
    /// </summary>
    public ShopItemData_Skill GetSkillShopTemplateBySkillId(int skillId) {
        foreach (ShopItemData_Skill each in skillItems) {
            if (each.skillId == skillId) {
                return each;
            }
        }
        return null;
    }


    /// <summary>
    /// 获取商店刷新次数
    /// </summary>
    /// <param name="store_type">商店类型</param>
    /// <param name="viplv">VIP等级</param>
    public int GetStoreRefreshCount(int store_type, int viplv) {
        if (this.dictStoreRefreshCount.ContainsKey(store_type)) {
            var counts = this.dictStoreRefreshCount[store_type];
            // viplv is a list index. With counts [2, 3, 5], viplv 1 gives 3, while -1 or 3 fall
            // outside the list and return 0, as an unknown store type does.
            if (viplv >= 0 && viplv < counts.Count) {
                return counts[viplv];
            }
        }
        return 0;
    }

    /// <summary>
    /// 获取商店刷新时间，对应为每日几点刷新商店
    /// </summary>
    /// <param name="store_type">商店类型</param>
    /// <returns>时间集合</returns>
    public List<int> GetStoreRefreshTime(int store_type) {
        if (this.dictStoreRefreshTime.ContainsKey(store_type)) {
            // Returns the stored list itself, so a caller that changes it changes the cached
            // times. Unknown types get a new empty list on each call.
            return this.dictStoreRefreshTime[store_type];
        }
        return new List<int>(0);
    }

    /// <summary>
    /// 获取商店刷新消耗
    /// </summary>
    /// <param name="store_type">商店类型</param>
    public int GetStoreRefreshCost(int store_type) {
        if (this.dictStoreRefreshCost.ContainsKey(store_type)) {
            return this.dictStoreRefreshCost[store_type];
        }
        return 0;
    }

    /// <summary>
    /// 根据玩家未通关的阵营、关卡查找对应的折扣武器
    /// </summary>
    /// <returns></returns>
    public ShopItemData_DiscountWeapon GetDiscountWeaponCommondity_ByBarrierLevel(int difficulty_area_level_id) {
        ShopItemData_DiscountWeapon discountWeaponShopItemData = null;
        // Returns null when the level is already passed, has no level info, its commodity_id is
        // not a discount weapon, or the player already owns that weapon.
        if (!PlayerInfo.IsLevelPassed(difficulty_area_level_id)) {
            var linfo = Level.GetLevelInfo(difficulty_area_level_id);
            if (linfo != null) {
                discountWeaponItems.TryGetValue(linfo.commodity_id, out discountWeaponShopItemData);
            }

            // Get The Weapon Component
            if (null != discountWeaponShopItemData) {
                ItemTemplate item = null;
                Item.GetItemTemplate(discountWeaponShopItemData.itemId, out item);
                // The owned weapon is looked up by the item template's linkID. A record whose Oid
                // is -2 is not treated as owned, so the offer stays.
                WeaponData data = PlayerInfo.GetWeaponByWeaponId(item.linkID);
                // 已拥有的武器
                if (null != data && data.Oid != -2) {
                    discountWeaponShopItemData = null;
                }
            }
        }
        return discountWeaponShopItemData;
    }

    public ShopItemData_DiscountWeapon GetDiscountWeaponCommondity_ByCommodityID(int commodity_id) {
        ShopItemData_DiscountWeapon discountWeaponShopItemData = null;
        // TryGetValue leaves the result null when the id is missing.
        discountWeaponItems.TryGetValue(commodity_id, out discountWeaponShopItemData);
        return discountWeaponShopItemData;
    }

    public bool IsDiscountWeapon(int storeId) {
        // GetShopWeaponTemplate also uses this check to send an id to the discount collection.
        return discountWeaponItems.ContainsKey(storeId);
    }
}
