/*
 * Derives display state flags, remaining time and sell prices for store entries from static tables
 * of hot items, sell windows, discount windows and count limits. Each window is stored as a
 * receive time plus a duration, and is compared against Time.realtimeSinceStartup. The
 * IsSellTimeLimit, IsDiscountTimeLimit and IsCountLimit checks return 0 for active, 1 for ended
 * and -1 for no entry. UpdateWeaponState and UpdateMallState run these checks to filter a key list
 * and write flags and prices onto shop and mall records. LeftTimeLimit later reads those flags to
 * get a countdown and clears flags whose window has passed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一段时间内，时间或数量的统计信息
/// </summary>

#region Other Data Types
public class StoreDynamicTimeLimit {
    /// <summary>
    /// Duration in seconds of the window, counted from recvTime.
    /// </summary>
    public float leftSeconds;
    /// <summary>
    /// A value on the Time.realtimeSinceStartup clock; the window ends at recvTime + leftSeconds.
    /// </summary>
    public float recvTime;
}

public class StoreDynamicCountLimit {
    public int totalCount;
    /// <summary>
    /// Once soldCount reaches totalCount, IsCountLimit reports 1.
    /// </summary>
    public int soldCount;
}
#endregion

public static class StoreDynamicInfo {
    /// <summary>
    /// Bit flags that are ORed into one state int; for example, STATE_DISCOUNT | STATE_TIMELIMIT =
    /// 0xA marks a discount with a countdown.
    /// </summary>
    public const int STATE_NONE = 0;
    public const int STATE_HOT = 0x1;
    public const int STATE_DISCOUNT = 0x2;
    public const int STATE_COUNTLIMIT = 0x4;
    public const int STATE_TIMELIMIT = 0x8;
    public const int STATE_TUTORIAL = 0x10;

    // hot
    public static List<int> hotStoreItems = new List<int>();

    /// <summary>
    /// Keyed by store item id for weapons, and by item subType for mall boxes.
    /// </summary>
    public static Dictionary<int, StoreDynamicTimeLimit> mapStoreItemSellTimeLimit = new Dictionary<int, StoreDynamicTimeLimit>();
    public static Dictionary<int, StoreDynamicTimeLimit> mapStoreItemDiscountTimeLimit = new Dictionary<int, StoreDynamicTimeLimit>();

    public static Dictionary<int, StoreDynamicCountLimit> mapStoreItemCountLimit = new Dictionary<int, StoreDynamicCountLimit>();

    /// <summary>
    /// 获取剩余时间
    /// </summary>
    /// <returns> -1,没有时间限制  >=0,剩余的时间</returns>
    public static int LeftTimeLimit(ref int state, int store_item) {
        // Stays -1 when neither the discount flag nor the time-limit flag is set.
        int leftseconds = -1;

        if ((state & STATE_DISCOUNT) != 0)  // isDiscount
        {
            // A discounted item with no discount window returns 0 here, not -1.
            int isDiscountTimeLimit = IsDiscountTimeLimit(store_item);
            if (isDiscountTimeLimit < 0) {
                return 0;
            }
            var limitTime = mapStoreItemDiscountTimeLimit[store_item];
            // Worked example: leftSeconds 60, recvTime 100 and a current time of 130 give 60 - 30
            // = 30; a current time of 170 gives -10, which is clamped to 0.
            leftseconds = (int)(limitTime.leftSeconds - (Time.realtimeSinceStartup - limitTime.recvTime));
            if (leftseconds < 0) {
                leftseconds = 0;
                // The flags are cleared through the ref parameter, so the caller's state stops
                // showing the discount.
                state = state & ~STATE_DISCOUNT;
                // Also drops the countdown flag unless a sell window is still active, because
                // otherwise that flag came only from the discount.
                if (IsSellTimeLimit(store_item) != 0) {
                    state = state & ~STATE_TIMELIMIT;
                }
            }
            return leftseconds;
        }
        else if ((state & STATE_TIMELIMIT) != 0) {
            // Reads the map with the indexer and no ContainsKey check, so STATE_TIMELIMIT must
            // only be set when a sell window entry exists, as UpdateWeaponState and
            // UpdateMallState do.
            var limitTime = mapStoreItemSellTimeLimit[store_item];
            leftseconds = (int)(limitTime.leftSeconds - (Time.realtimeSinceStartup - limitTime.recvTime));
            if (leftseconds < 0) {
                leftseconds = 0;
                state = state & ~STATE_TIMELIMIT;
            }
            return leftseconds;
        }
        return leftseconds;
    }

    /// <summary>
    /// 判断是否在有限的时间内
    /// </summary>
    /// <returns>0:natural 1:expire  -1:no </returns>
    public static int IsSellTimeLimit(int store_item) {
        if (mapStoreItemSellTimeLimit.ContainsKey(store_item)) {
            var limitTime = mapStoreItemSellTimeLimit[store_item];
            // Active while the current time is before recvTime + leftSeconds; at that instant or
            // later the window counts as ended.
            if (Time.realtimeSinceStartup < (limitTime.leftSeconds + limitTime.recvTime)) {
                return 0;
            }
            return 1;
        }
        return -1;
    }

    public static int IsDiscountTimeLimit(int store_item) {
        if (mapStoreItemDiscountTimeLimit.ContainsKey(store_item)) {
            var limitTime = mapStoreItemDiscountTimeLimit[store_item];
            if (Time.realtimeSinceStartup < (limitTime.leftSeconds + limitTime.recvTime)) {
                return 0;
            }
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// 数量是否有限: 没有剩余可售的,也规定,必须激活.也就是最后一件商品,也会显示出来
    /// </summary>
    /// <returns>0:natural 1:expire  -1:no </returns>
    public static int IsCountLimit(int store_item) {
        if (mapStoreItemCountLimit.ContainsKey(store_item)) {
            var limitCount = mapStoreItemCountLimit[store_item];
            // Active while some stock is unsold; a sold-out entry returns 1 instead of -1, so
            // callers can still show it.
            if (limitCount.soldCount < limitCount.totalCount) {
                return 0;
            }
            return 1;
        }
        return -1;
    }

    public static void OnBuyCountLimitStoreItem(int store_item, int count) {
        if (mapStoreItemCountLimit.ContainsKey(store_item)) {
            var limitCount = mapStoreItemCountLimit[store_item];
            // Only this check guards the addition, so a count larger than the stock left can push
            // soldCount above totalCount; IsCountLimit then still returns 1.
            if (limitCount.soldCount < limitCount.totalCount)
                limitCount.soldCount += count;
        }
    }
    #region WeaponStoreLayout utility function
    public static bool IsHot(int store_item) {
        // This is a linear search of the list.
        return hotStoreItems.Contains(store_item);
    }

    /// <summary>
    /// 计算武器各种状态
    /// </summary>
    public static List<int> UpdateWeaponState(List<int> allWeaponKeys) {
        var weaponList = new List<int>(allWeaponKeys.Count);
        foreach (var key in allWeaponKeys) {
            // Uses the indexer with no existence check, so every key must be present in
            // weaponItems.
            ShopItemData shopitemdata = Shop.Instance.weaponItems[key];
            ItemTemplate itemTemplate = null;
            if (Item.GetItemTemplate(shopitemdata.itemId, out itemTemplate)) {
                bool already_have = PlayerInfo.IsHaveWeapon(itemTemplate.linkID);
                // Weapons the player already owns are left out of the result.
                if (already_have)
                    continue;

                // 不是教学武器
                if ((shopitemdata.state & STATE_TUTORIAL) == 0) {
                    // Flags are rebuilt from nothing on each call; tutorial items keep the state
                    // they already have.
                    shopitemdata.state = STATE_NONE;
                    bool needShow = false;
                    int isTimeActive = IsSellTimeLimit(key);
                    if (isTimeActive == 0) {
                        shopitemdata.state |= STATE_TIMELIMIT; //Timeout
                        needShow = true; // 时间限制的商品必须显示
                    }
                    else if (isTimeActive > 0) {
                        // An ended sell window removes the weapon from the list.
                        continue;
                    }
                    int isCountLimit = IsCountLimit(key);
                    // Both active (0) and sold-out (1) set the flag, so sold-out weapons stay
                    // listed.
                    if (isCountLimit == 0 || isCountLimit > 0) // 包括了响应的状态
                    {
                        shopitemdata.state |= STATE_COUNTLIMIT;
                        needShow = true;
                    }
                    // The weapon is added before the discount and hot checks, so those checks
                    // change only its flags and price, not whether it is listed.
                    weaponList.Add(key);
                    // 设置折扣价

                    if (shopitemdata.discount != shopitemdata.price) {
                        int isDiscountActive = IsDiscountTimeLimit(key);
                        // A discount with no window (-1) or an active window (0) applies; only an
                        // ended window (1) restores the full price.
                        if (isDiscountActive <= 0) {
                            shopitemdata.state |= STATE_DISCOUNT;// discount active
                            if (isDiscountActive == 0) {
                                shopitemdata.state |= STATE_TIMELIMIT; // Timeout
                            }
                            needShow = true;
                            // When discount equals price, sellprice is not written here.
                            shopitemdata.sellprice = shopitemdata.discount;
                        }
                        else {
                            shopitemdata.sellprice = shopitemdata.price;
                        }
                    }

                    // isHot
                    if (IsHot(key)) {
                        shopitemdata.state |= STATE_HOT;
                        needShow = true;
                    }

                    if (false == needShow) {
                        shopitemdata.state = STATE_NONE;
                    }
                }
                else {
                    weaponList.Add(key);
                }
            }
        }
        return weaponList;
    }

    /// <summary>
    /// 计算礼包的界面各种状态
    /// </summary>
    public static List<int> UpdateMallState(List<int> allMallKeys, bool isDiscountBox) {
        var mallList = new List<int>(allMallKeys.Count);
        foreach (var key in allMallKeys) {

            commodityTemplate commodityInfo = null;
            // The "Discount" argument is passed only for the discount box list.
            if (!Mall.GetTemplate(key, out commodityInfo, isDiscountBox ? "Discount" : null)) {
                continue;
            }

            ItemTemplate itemTemplate = null;
            if (!Item.GetItemTemplate(commodityInfo.itemID, out itemTemplate)) {
                continue;
            }
            BoxTemplate boxTemplate = null;
            // Limits and hot status are looked up by the item's subType, not by the mall key,
            // while flags go on the box template.
            if (!Mall.GetBoxTemplate(itemTemplate.subType, out boxTemplate)) {
                continue;
            }
            // 不是新手专用礼包
            if ((boxTemplate.commodityState & STATE_TUTORIAL) == 0) {
                boxTemplate.commodityState = STATE_NONE;
                bool needShow = false;
                int isTimeActive = IsSellTimeLimit(itemTemplate.subType);
                if (!needShow) {
                    if (isTimeActive == 0) {
                        boxTemplate.commodityState |= STATE_TIMELIMIT; // Timeout
                        needShow = true;
                    }
                    else if (isTimeActive > 0) {
                        // As with weapons, an ended sell window removes the box from the result.
                        continue;
                    }
                }

                int isCountLimit = IsCountLimit(itemTemplate.subType);
                if (isCountLimit == 0 || isCountLimit > 0) {
                    boxTemplate.commodityState |= STATE_COUNTLIMIT;
                    needShow = true;
                }
                mallList.Add(key);

                // The price is written to commodityInfo, while the flags go on the shared box
                // template.
                if (commodityInfo.discount != commodityInfo.price) {
                    int isDiscountTimeActive = IsDiscountTimeLimit(itemTemplate.subType);
                    // The same rule as for weapons: no window or an active window applies the
                    // discount.
                    if (isDiscountTimeActive <= 0) {
                        boxTemplate.commodityState |= STATE_DISCOUNT;
                        if (isDiscountTimeActive == 0) {
                            boxTemplate.commodityState |= STATE_TIMELIMIT; // Timeout
                        }
                        needShow = true;
                        commodityInfo.sellprice = commodityInfo.discount;
                    }
                    else {
                        commodityInfo.sellprice = commodityInfo.price;
                    }
                }
                if (IsHot(itemTemplate.subType)) {
                    boxTemplate.commodityState |= STATE_HOT;
                    needShow = true;
                }
                if (false == needShow) {
                    boxTemplate.commodityState = STATE_NONE;
                }
            }
            else {
                mallList.Add(key);
            }
        }
        return mallList;
    }
    #endregion
}
