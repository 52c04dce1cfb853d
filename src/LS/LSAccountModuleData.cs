/*
 * Holds one player's saved account state: currencies, PvE level and experience, VIP and card
 * flags, purchase counters, welfare entitlements and timed weapon discounts. SetupData seeds a new
 * account and logs its device, while OnInitDocData runs on each load to apply the daily reset,
 * recompute level and combat score, and rebuild discount end times. Every currency change goes
 * through AddMoney or SubMoney, which also copy the change into an optional reply message and
 * upload a money log. UpdateFighting reads the armor and weapon modules, so those must be ready
 * before it runs.
 */
using ZaldeZo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LS
{
    public class LSAccountModuleData : LSModuleDataBase, ISaveData
    {
        /// <summary>
        /// Derived from pveExp on load, so the stored value is overwritten by OnInitDocData.
        /// </summary>
        public int pveLevel = 1;
        public int vipLv;

        /// <summary>
        /// Cumulative experience; Award compares the running total against each level's threshold
        /// without subtracting anything on level-up.
        /// </summary>
        public int pveExp;
        /// <summary>
        /// Only AddMoney and SubMoney change these; the golds and diamonds properties expose them
        /// read-only.
        /// </summary>
        int _golds, _diamonds;
        public int _hejin;
        public ulong monthSign = 0;//月签到天
        public int MonthSignUpdateTime;//月签到更新时间
        public int SevenLoginTime;//7天登陆更新时间
        public int SevenLoginAward;//7天登陆奖励领取状态

        //月卡状态 0:unactived  1: actived
        public int vipCardstatus;

        //vip领取状态 0: unget, 1: got
        public int vipPrizehold;

        //月卡状态 0:unactived  1: actived
        public int monthCardstatus;

        //vip领取状态 0: unget, 1: got
        public int monthPrizehold;

        //购买金币次数
        public int BuyGoldCount;
        public int BuyGoldTime;//购买金币时间

        //期间限时购买
        public int BuyCommodityTime;

        /// <summary>
        /// Last login in DateTime.ToBinary form; this is the saved counterpart of lastLoginTime.
        /// </summary>
        public long nLastLoginTime;
        /// <summary>
        /// OnInitDocData fills this only when it is empty, while SetupData always replaces it.
        /// </summary>
        public string clientGUID;

        /// <summary>
        /// Combat score, recomputed by UpdateFighting; 5 is only the value before the first
        /// recompute.
        /// </summary>
        public int fighting = 5;

        public List<int> LevelAward = new List<int>();

        /// <summary>
        /// Not saved; SetupData sets it, and nLastLoginTime holds the saved form.
        /// </summary>
        [NonSerialized]
        public DateTime lastLoginTime;

        /// <summary>
        /// Taken from PlayerInfo on each load and not updated elsewhere in this class.
        /// </summary>
        public int serverTime;

        public int hejin { get { return this._hejin; } }

        //货币购买折扣信息<折扣tId,剩余时间>
        public Dictionary<int, int> BuyDiscountInfo = new Dictionary<int, int>();

        // 0 每日商店，1 直购礼包
        public Dictionary<int, int> dictProductDayBuy = new Dictionary<int, int>() ;
        /// <summary>
        /// Lifetime purchase count per product id, never cleared here, unlike the daily
        /// dictProductDayBuy.
        /// </summary>
        public Dictionary<int, int> dictProductTotalBuy = new Dictionary<int, int>();
        /// <summary>
        /// Welfare entitlements granted by Recharge, keyed by welfare id.
        /// </summary>
        public Dictionary<int, WelfareInfo> dictWelfares = new Dictionary<int, WelfareInfo>();

        /// <summary>
        /// Parallel to listDiscountStartTime: index i in both lists refers to the same commodity.
        /// </summary>
        public List<int> listDiscountWeaponCommodity = new List<int>();

        public List<long> listDiscountStartTime = new List<long>();
        /// <summary>
        /// Not saved; CheckDiscountWeaponCommodity rebuilds it on load so it lines up by index with
        /// the other two lists.
        /// </summary>
        [NonSerialized]
        public List<DateTime> listDiscountEndTime = new List<DateTime>();

        public string nickName = string.Empty;

        public int golds
        {
            get { return _golds; }
        }

        public int diamonds
        {
            get { return _diamonds; }
        }

        /// <summary>
        /// Runs on each load of saved data. The order matters: pveLevel is recomputed from pveExp
        /// before UpdateFighting uses it, and discount end times are rebuilt last because they are
        /// not saved.
        /// </summary>
        public void OnInitDocData()
        {
            if (string.IsNullOrEmpty(clientGUID))
            {
                clientGUID = Guid.NewGuid().ToString();
            }

            pveLevel = PVELevelInfo.GetExpLevel(pveExp);

            serverTime = PlayerInfo.GetTimestamp();

            // Daily reset: on the first login of a new day, per-day purchase counts and currency
            // discounts are dropped.
            if (!LSAccountModule.Inst.isLoginSameDay)
            {
                dictProductDayBuy.Clear();

                //删除折扣货币的数据
                BuyDiscountInfo = new Dictionary<int, int>();
    
                // Monthly sign-in progress survives a new day only when its last update falls in
                // the current month and year; an update from the previous month resets it to 0.
                var a = TimeHelper.FromUnixTime(MonthSignUpdateTime);
                if (a.Month != LSAccountModule.Inst.month || a.Year != LSAccountModule.Inst.year)
                {
                    monthSign = 0;
                }
            }

            UpdateFighting();

            CheckDiscountWeaponCommodity();
        }

        /// <summary>
        /// Seeds a brand-new account. The last login is set one day (86400 s) before now, a fresh
        /// client GUID replaces any existing one, and two uploads record the device hardware and a
        /// first_login event.
        /// </summary>
        public void SetupData()
        {
            lastLoginTime = DateTime.Now.AddSeconds(-86400);
            nLastLoginTime = lastLoginTime.ToBinary();

            clientGUID = Guid.NewGuid().ToString();

            WebServer.Inst.Upload(
                ZaldeZo.EReqType.client_device_info,
                new Dictionary<string, string>(){
                        { "deviceModel", UnityEngine.SystemInfo.deviceModel },
                        { "deviceName", UnityEngine.SystemInfo.deviceName},
                        { "deviceType", UnityEngine.SystemInfo.deviceType.ToString()},
                        { "deviceUniqueIdentifier", UnityEngine.SystemInfo.deviceUniqueIdentifier },
                        { "operatingSystem", UnityEngine.SystemInfo.operatingSystem},
                        { "systemMemorySize", UnityEngine.SystemInfo.systemMemorySize.ToString()},
                        { "processorCount", UnityEngine.SystemInfo.processorCount.ToString() },
                        { "processorType", UnityEngine.SystemInfo.processorType.ToString()},
                        { "graphicsDeviceID", UnityEngine.SystemInfo.graphicsDeviceID.ToString() },
                        { "graphicsDeviceName", UnityEngine.SystemInfo.graphicsDeviceName },
                        { "graphicsMemorySize", UnityEngine.SystemInfo.graphicsMemorySize.ToString() },
                        { "graphicsShaderLevel", UnityEngine.SystemInfo.graphicsShaderLevel.ToString() },
                        { "maxTextureSize", UnityEngine.SystemInfo.maxTextureSize.ToString()},
                        { "npotSupport", UnityEngine.SystemInfo.npotSupport.ToString()},
	                });
            WebServer.Inst.Upload(
                ZaldeZo.EReqType.evt,
                new Dictionary<string, string>(){
                        { "status", "first_login"},
                        { "platform", UnityEngine.Application.platform.ToString()},
                          { "deviceUniqueIdentifier", UnityEngine.SystemInfo.deviceUniqueIdentifier },
                });
        }

        /// <summary>
        /// Deducts money_sub from the currency chosen by money_type and copies the loss into msg
        /// when one is given. It then uploads a log with the new balance and a negative count. The
        /// balance is not checked here; CheckMoney is the matching test. Diamonds also add to the
        /// SPEND_DIAMOND statistic. The vibrant type changes and logs nothing, and unknown types
        /// are ignored.
        /// </summary>
        public void SubMoney(int money_type, int money_sub, MsgItemBase msg, G_CONST.LogReason reason)
        {
            //money_type:0 金币 1 钻石 2 鹤金 3 活力

            if (money_type == G_CONST.MoneyType_Diamonds)
            {
                _diamonds -= money_sub;
                if(msg != null)
                    msg.SubTemplateItem(Item.ItemTemplateID_Diamond, money_sub);

                GameStatistics.Instance.IncCounter("SPEND_DIAMOND", money_sub);

                WebServer.Inst.Upload(
                    ZaldeZo.EReqType.player_money,
                    new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", _diamonds.ToString()},
                        { "money_count", (-money_sub).ToString()},
                        { "reason", reason.ToString()}
                 });

            }
            else if (money_type == G_CONST.MoneyType_Golds)
            {
                _golds -= money_sub;
                if (msg != null)
                    msg.SubTemplateItem(Item.ItemTemplateID_Gold, money_sub);

                WebServer.Inst.Upload(
                    ZaldeZo.EReqType.player_money,
                    new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", _golds.ToString()},
                        { "money_count", (-money_sub).ToString()},
                        { "reason", reason.ToString()}
                 });

            }
            else if (money_type == G_CONST.MoneyType_HeJin)
            {
                _hejin -= money_sub;
                if (msg != null)
                    msg.SubTemplateItem(Item.ItemTemplateID_SecretToken, money_sub);

                WebServer.Inst.Upload(
                  ZaldeZo.EReqType.player_money,
                  new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", _hejin.ToString()},
                        { "money_count", (-money_sub).ToString()},
                        { "reason", reason.ToString()}
                 });
            }
            else if (money_type == G_CONST.MoneyType_Vibrant)
            {
                //活力修改暂时无日志要求
            }
        }

        /// <summary>
        /// Counterpart of SubMoney for gains; money_count is logged as a positive value.
        /// </summary>
        public void AddMoney(int money_type, int money_add, MsgItemBase msg, G_CONST.LogReason reason)
        {
            //money_type:0 金币 1 钻石 2 鹤金 3 活力

            if (money_type == G_CONST.MoneyType_Diamonds)
            {
                _diamonds += money_add;
                if (msg != null)
                    msg.AddTemplateItem(Item.ItemTemplateID_Diamond, money_add);

                WebServer.Inst.Upload(
                       ZaldeZo.EReqType.player_money,
                       new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", _diamonds.ToString()},
                        { "money_count", money_add.ToString()},
                        { "reason", reason.ToString()}
                 });

            }
            else if (money_type == G_CONST.MoneyType_Golds)
            {
                _golds += money_add;
                if (msg != null)
                    msg.AddTemplateItem(Item.ItemTemplateID_Gold, money_add);

                WebServer.Inst.Upload(
                       ZaldeZo.EReqType.player_money,
                       new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", _golds.ToString()},
                        { "money_count", money_add.ToString()},
                        { "reason", reason.ToString()}
                 });
            }
            else if (money_type == G_CONST.MoneyType_HeJin)
            {
                _hejin += money_add;
                if (msg != null)
                    msg.AddTemplateItem(Item.ItemTemplateID_SecretToken, money_add);

                WebServer.Inst.Upload(
                        ZaldeZo.EReqType.player_money,
                        new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", _hejin.ToString()},
                        { "money_count", money_add.ToString()},
                        { "reason", reason.ToString()}
                 });
            }
            else if (money_type == G_CONST.MoneyType_Vibrant)//活力
            {
                // This branch changes no balance. It only records the item in msg and logs the
                // value LSTaskModule currently holds.
                if (msg != null)
                    msg.AddTemplateItem(Item.ItemTemplateID_CreditScore, money_add);

                WebServer.Inst.Upload(
                        ZaldeZo.EReqType.player_money,
                        new Dictionary<string, string>(){
                        { "money_type", money_type.ToString()},
                        { "money_now", LSTaskModule.Instance.vibrant.ToString()},
                        { "money_count", money_add.ToString()},
                        { "reason", reason.ToString()}
                 });
            }
        }

        /// <summary>
        /// True when the chosen balance is at least money_count; a money_type outside the four
        /// known kinds always gives false.
        /// </summary>
        public bool CheckMoney(int money_type, int money_count)
        {
            //money_type:0 金币 1 钻石 2 鹤金 3 活力

            if (money_type == G_CONST.MoneyType_Diamonds)
                return _diamonds >= money_count;
            else if (money_type == G_CONST.MoneyType_Golds)
            {
                return _golds >= money_count;
            }
            else if (money_type == G_CONST.MoneyType_HeJin)
            {
                return _hejin >= money_count;
            }
            else if (money_type == G_CONST.MoneyType_Vibrant)
            {
                return LSTaskModule.Instance.vibrant >= money_count;
            }
            return false;
        }

        /// <summary>
        /// Applies a completed purchase. It grants the product's award items, extends or creates
        /// its welfare entitlement, sets VIP for the VIP product and counts the buy. Results for
        /// the client go back through msg as welfware_info and vipLv.
        /// </summary>
        public void Recharge(MsgRechage msg)
        {
            LSItemModuleData itemData = LSItemModule.Inst.GetItemData();

            C_IAPProductDetail product = PlayerInfo_IAP.GetProduct(msg.productId);

            foreach (var item in product.awardItems)
            {
                itemData.Add(item.id, item.number, msg, G_CONST.LogReason.rechageBuy);
            }

            if (product.welfareId > 0)
            {
                C_WelfareConfig base_welfare = PlayerInfo_Welfare.GetWelfareConfig(product.welfareId);
                WelfareInfo welfare = null;
                if (dictWelfares.ContainsKey(product.welfareId))
                {
                    welfare = dictWelfares[product.welfareId];
                    // Timed welfare either extends or restarts, depending on whether the current
                    // grant is still usable.
                    if (base_welfare.lifeLeft > 0)
                    {
                        //条件限制
                        DateTime now = DateTime.Now;
                        DateTime endTime = DateTime.FromBinary(welfare.end_time);
                        // While still active (uses left and not expired), new time is added onto
                        // the old end and the limit stacks. E.g. with lifeLeft 86400 and
                        // takeCountLimit 5, 2 of 5 taken and the end tomorrow, the end moves one
                        // more day and the limit becomes 10.
                        if (welfare.taked_count_total < welfare.take_count_limit && now < endTime)
                        {
                            welfare.end_time = endTime.AddSeconds(base_welfare.lifeLeft).ToBinary();
                            welfare.take_count_limit += base_welfare.takeCountLimit;
                        }
                        else
                        {
                            // When used up or expired, a fresh period starts from now and the
                            // taken counter resets.
                            welfare.end_time = DateTime.Now.AddSeconds(base_welfare.lifeLeft).ToBinary();
                            welfare.taked_count_total = 0;
                            welfare.take_count_limit = base_welfare.takeCountLimit;
                        }
                    }
                    else
                    {
                        // Untimed welfare just stacks more uses onto the limit.
                        welfare.take_count_limit += base_welfare.takeCountLimit;
                    }
                }
                else
                {
                    welfare = new WelfareInfo();
                    welfare.welfare_id = product.welfareId;
                    welfare.taked_count_total = 0;
                    welfare.take_count_limit = base_welfare.takeCountLimit;
                    if (base_welfare.lifeLeft > 0)
                    {
                        welfare.end_time = DateTime.Now.AddSeconds(base_welfare.lifeLeft).ToBinary();
                    }
                    else
                    {
                        // 0 marks an entitlement with no end time.
                        welfare.end_time = (long)0;
                    }
                    dictWelfares[product.welfareId] = welfare;
                }

                msg.welfware_info = welfare;
            }

            if (PlayerInfo_IAP.PRODUCT_ID_VIP == product.productId)
            {
                // vipLv is only raised here and never lowered in this class.
                vipLv = 1;
            }

            msg.vipLv = vipLv;

            //记录购买次数
            if (dictProductDayBuy.ContainsKey(msg.productId))
            {
                dictProductDayBuy[msg.productId]++;
            }
            else
            {
                dictProductDayBuy[msg.productId] = 1;
            }

            if (dictProductTotalBuy.ContainsKey(msg.productId))
            {
                dictProductTotalBuy[msg.productId]++;
            }
            else
            {
                dictProductTotalBuy[msg.productId] = 1;
            }
        }


        /// <summary>
        /// Grants gold and PvE experience, then levels up as far as the accumulated experience
        /// allows and logs the result. Experience is only added below MAX_HERO_PVE_LEVEL, but
        /// award_exp logs the requested amount either way, since the parameter hides the field of
        /// the same name.
        /// </summary>
        public void Award(int pveExp, int golds, G_CONST.LogReason reason)
        {
            if (golds > 0)
            {
                AddMoney(G_CONST.MoneyType_Golds, golds, null, reason);
            }

            int origin_level = pveLevel;

            if(pveLevel < G_CONST.MAX_HERO_PVE_LEVEL)
                this.pveExp += pveExp;

            // Compares cumulative pveExp against the threshold for the next level; a negative
            // threshold stops the loop. E.g. pveExp 120 with thresholds 100 for level 2 and 200
            // for level 3 lifts level 1 to 2 and then stops.
            while (true)
            {
                int exp = PVELevelInfo.GetUpgradeExp(pveLevel + 1);
                if (this.pveExp >= exp && exp >= 0)
                {
                    pveLevel += 1;
                }
                else
                {
                    break;
                }
            }

            // The combat score depends on level, so it is refreshed only when a level was gained.
            if(origin_level < pveLevel)
            {
                UpdateFighting();
            }

            WebServer.Inst.Upload(
                ZaldeZo.EReqType.pve_level,
                new Dictionary<string, string>(){
                        { "pve_level", pveLevel.ToString()},
                        { "pve_exp", this.pveExp.ToString()},
                        { "award_exp", pveExp.ToString()},
                        { "reason", reason.ToString()}
                 });
        }

        /// <summary>
        /// Computes the combat score. It takes base hero attributes for pveLevel, adds the armor's
        /// summed defence to Attack and summed health to Defence, and weights them by
        /// ATTR_SCORE_RATE[2] and [1]. Each equipped weapon's score is added, and the sum is
        /// truncated to int. E.g. weighted attributes of 12.0 plus a weapon score of 1.9 give 13.9,
        /// stored as 13.
        /// </summary>
        public void UpdateFighting()
        {
            int Attack;
            float Defence;
            EntityAttrData.GetHeroAttr(pveLevel, out Attack, out Defence);

            Attack += LSArmorModule.Instance.defence;
            Defence += LSArmorModule.Instance.health;
            float f = Defence * G_CONST.ATTR_SCORE_RATE[2] + Attack * G_CONST.ATTR_SCORE_RATE[1];

            if(LSWeaponModule.Inst.MainWeapon != null)
            {
                f += LSWeaponModule.Inst.MainWeapon.weaponScore;
            }

            if(LSWeaponModule.Inst.SecondaryWeapon != null)
            {
                f += LSWeaponModule.Inst.SecondaryWeapon.weaponScore;
            }

            fighting = (int)f;
        }

        /// <summary>
        /// Starts a discount timer for a commodity; a commodity already listed is ignored, so its
        /// original start time stays.
        /// </summary>
        public void AddDiscountWeaponCommodity(ShopItemData_DiscountWeapon commodity)
        {
            if(listDiscountWeaponCommodity.Contains(commodity.id)) return;//已经存在

            listDiscountWeaponCommodity.Add(commodity.id);
            listDiscountStartTime.Add(DateTime.Now.ToBinary());   

            // The end time is kept only in memory; on load it is recomputed from the saved start
            // time.
            listDiscountEndTime.Add(DateTime.Now.AddSeconds(commodity.waitTime));  
        }

        /// <summary>
        /// Drops discounts whose commodity no longer exists, whose time has run out, or whose
        /// weapon the player already owns, and rebuilds listDiscountEndTime for the rest.
        /// </summary>
        public void CheckDiscountWeaponCommodity()
        {
            listDiscountEndTime.Clear();

            // Walks backward so that RemoveAt does not shift entries not yet visited.
            for(int i =listDiscountWeaponCommodity.Count - 1; i >= 0; i--)
            {
                var cId = listDiscountWeaponCommodity[i];
                var time = listDiscountStartTime[i];

                ShopItemData_DiscountWeapon commodity = Shop.Instance.GetDiscountWeaponCommondity_ByCommodityID(cId);

                DateTime startTime = DateTime.FromBinary(time);
                // The end time uses the commodity's current waitTime, not a value stored with the
                // entry.
                DateTime endTime = commodity != null ? startTime.AddSeconds(commodity.waitTime) : startTime;

                bool remove = false;

                if(commodity == null)
                {
                    remove = true;
                }
                else if(DateTime.Now >= endTime)
                {
                    remove = true;
                }
                else if(LSWeaponModule.Inst.HasWeaponByTemplateID(commodity.itemId))
                {
                    remove = true;
                }

                if(remove)
                {
                    listDiscountWeaponCommodity.RemoveAt(i);
                    listDiscountStartTime.RemoveAt(i);
                }
                else
                {
                    // Inserting at the front keeps end times in forward order during the backward
                    // walk. E.g. with ids A, B, C and B expired: C is inserted, B is removed, then
                    // A goes before C, so the end times for A and C match the kept ids.
                    listDiscountEndTime.Insert(0, endTime);
                }
            }
        }

    }
}
