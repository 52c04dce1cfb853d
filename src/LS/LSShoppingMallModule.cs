/*
 * Server-side handlers for shop purchases: buying a weapon by shop entry, and buying a
 * diamond-priced commodity in a chosen quantity. Both read the shared account data, deduct
 * currency through SubMoney, then add the bought item through the item module and write results
 * into the request message. Commodity purchases also keep a per-day tally in BuyDiscountInfo that
 * resets when the server's day of month changes.
 */
using LS;
using System;

namespace LS
{
    //----------------------------------------购买枪支----------------------------------------------------------
    public class LSShoppingMallModule : LSModuleBase
    {
        /// <summary>
        /// Holds the gold-purchase tiers, which OnInitDocData fills.
        /// </summary>
        private LSShoppingMallModuleData Data;
        public LSShoppingMallModule()
        {
            Inst = this;
            Data = new LSShoppingMallModuleData();
        }

        public static LSShoppingMallModule Inst = null;

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_BuyWeapon, OnMT_BuyWeaponRequest);
            LocalServer.Inst.RegisterResponse(MessageType.MT_BuyCommodity, OnMT_BuyCommodityRequest);
        }

        public void OnInitDocData()
        {
            Data.OnInitDocData();
        }

        public void OnMT_BuyWeaponRequest(RequestData request)
        {
            MsgBuyWeapon msg = request.msg as MsgBuyWeapon;
            LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
            // Looks up the shop entry by StoreId and its item template. money_type 0 charges gold
            // and 1 charges diamonds; any other type charges nothing, while the item is still
            // added below. msg.Golds or msg.Diamonds carries the price paid, not the remaining
            // balance.
            ShopItemData shopItemData = Shop.Instance.GetShopWeaponTemplate(msg.StoreId);
            ItemTemplate itemTemplate = null;
            Item.GetItemTemplate(shopItemData.itemId, out itemTemplate);
            //扣钱
            if (shopItemData.money_type == 0)
            {
                data.SubMoney(0, shopItemData.sellprice, null, G_CONST.LogReason.weaponBuy);
                msg.Golds = shopItemData.sellprice;
                msg.Diamonds = 0;
            }
            else if (shopItemData.money_type == 1)
            {
                data.SubMoney(1, shopItemData.sellprice, null, G_CONST.LogReason.weaponBuy);
                msg.Diamonds = shopItemData.sellprice;
                msg.Golds = 0;
            }

            LSItemModule.Inst.GetItemData().Add(itemTemplate.id, 1, msg, G_CONST.LogReason.weaponBuy);
        }


        public void OnMT_BuyCommodityRequest(RequestData request)
        {
            MsgBuyCommodity msg = request.msg as MsgBuyCommodity;
            LSAccountModuleData data = LSAccountModule.Inst.GetAccountData();
            commodityTemplate comTemplate = null;
            ItemTemplate itemTemplate = null;
            // Resets the daily tally when the stored purchase time falls on a different day of
            // month than the current server time, so BuyDiscountInfo counts only today's
            // purchases.
            DateTime date = PlayerInfo.TimestampToDateTime(data.BuyCommodityTime);
            int day = date.Day;
            DateTime today = PlayerInfo.getServerTime();
            if (day != today.Day)
            {
                data.BuyCommodityTime = PlayerInfo.getServerTimestamp();
                data.BuyDiscountInfo.Clear();
            }

            Mall.GetDiscountTemplate(msg.CommodityID, out comTemplate);
            // Rejects non-positive counts, negative prices, and counts whose product with the
            // price would exceed int.MaxValue. For example, with discount 50 any BuyCount above
            // 42949672 returns here. A zero price skips the division and costs nothing.
            if (msg.BuyCount <= 0 || comTemplate.discount < 0 ||
                (comTemplate.discount > 0 && msg.BuyCount > int.MaxValue / comTemplate.discount))
            {
                return;
            }
            int totalCost = comTemplate.discount * msg.BuyCount;
            // The balance is checked before SubMoney, so a request the player cannot afford
            // returns without any change.
            if (data.diamonds < totalCost)
            {
                return;
            }
            Item.GetItemTemplate(comTemplate.itemID, out itemTemplate);
            int subType = itemTemplate.subType;
            BoxTemplate boxTemplate = null;
            Mall.GetBoxTemplate(subType, out boxTemplate);

            //扣钱
            data.SubMoney(1, totalCost, null,
                G_CONST.LogReason.boxBuy);
            // Unlike the weapon handler, this returns the diamond balance left after the
            // deduction.
            msg.Diamonds = data.diamonds;
            if (!data.BuyDiscountInfo.ContainsKey(msg.CommodityID))
            {
                data.BuyDiscountInfo.Add(msg.CommodityID, 0);
            }
            // Adds this order's quantity to today's running count for the commodity, starting from
            // 0 on its first purchase of the day.
            data.BuyDiscountInfo[msg.CommodityID] += msg.BuyCount;
            data.BuyCommodityTime = PlayerInfo.getServerTimestamp();
            LSItemModule.Inst.GetItemData().Add(comTemplate.itemID, msg.BuyCount, msg,
                G_CONST.LogReason.boxBuy);
        }
    }
}
