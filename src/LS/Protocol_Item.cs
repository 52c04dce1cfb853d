/*
 * Client-side replies for item operations: month and seven-day sign-in, weapon and commodity
 * purchases, quick buy, activity level awards and recharge. Each reply copies the server's figures
 * into PlayerInfo and applies the item changes carried by MsgItemBase through Protocol_New, mostly
 * addItemsList and sometimes addWeapons or subItemsDict. It then refreshes or opens the matching
 * UI if it exists.
 */
using System.Collections.Generic;
using UnityEngine;



namespace LS
{
    //---------月签到
    public class MsgMonthSign : MsgItemBase, MsgBase
    {
        /// <summary>
        /// Sign is 1 for today's sign-in, and the server treats any other value as a repair of the
        /// earliest missed day. SignInfo is the two-bits-per-day mask it returns.
        /// </summary>
        public int Sign;
        public ulong SignInfo;
        public int Diamonds;

        public MessageType MessageType() { return LS.MessageType.MT_MonthSign; }
        public void OnResponse()
        {
            // The cached mask and diamonds are overwritten with the server's values rather than
            // adjusted locally.
            PlayerInfo.MonthSign = SignInfo;
            PlayerInfo.diamonds = Diamonds;

            Protocol_New.Opr_AddItemList(addItemsList);

            GameObject ui = UIManager.GetUIObject(UI_Name.UIMonthly_Attendance);
            if (ui != null)
            {
                UIMonthSign component = ui.GetComponent<UIMonthSign>();
                component.additem = addItemsList;
                component.Sign();
            }
        }
    }

    //---------七天签到
    public class MsgSevenSign : MsgItemBase, MsgBase
    {

        public MessageType MessageType() { return LS.MessageType.MT_SevenSign; }
        public void OnResponse()
        {
            // A refused sign grants nothing and changes nothing.
            if (addItemsList.Count == 0 && addWeapons.Count == 0) return;
            Protocol_New.Opr_AddItemList(addItemsList);

            List<ItemData> items = new List<ItemData>();
            items.AddRange(addItemsList);

            // Each weapon is shown in the drop window as one unit of its template id.
            foreach (WeaponData weapon in addWeapons)
            {
                ItemData itemdata = new ItemData();
                itemdata.id = weapon.itemTemplateID;
                itemdata.number = 1;
                items.Add(itemdata);
            }

            // Appends one set bit for the claimed day, for example 0b11 becomes 0b111.
            PlayerInfo.TakeSignInData = (PlayerInfo.TakeSignInData << 1) + 1;
            PlayerInfo.SevenloginTime = PlayerInfo.GetTimestamp();
            //显示领取界面
            GameObject ui = UIManager.ShowUI(UI_Name.UICommon_GetDrop);
            ui.GetComponent<UIRecelve>().ShowItemList(items);

            GameObject SevenSignUI = UIManager.GetUIObject(UI_Name.UISevenDay_signin);
            if (SevenSignUI != null)
            {
                UISevenSign component = SevenSignUI.GetComponentInChildren<UISevenSign>();
                if (component != null)
                {
                    component.OnEnable();
                }
            }
        }
    }

    //武器购买
    public class MsgBuyWeapon : MsgItemBase, MsgBase
    {
        public int StoreId;
        public int Golds;
        public int Diamonds;

        public MsgBuyWeapon(int storeId)
        {
            StoreId = storeId;
        }

        public MessageType MessageType() { return LS.MessageType.MT_BuyWeapon; }
        public void OnResponse()
        {
            // The server returns the amounts spent, which are subtracted locally rather than
            // overwritten.
            PlayerInfo.ReduceGolds(Golds);
            PlayerInfo.ReduceDiamonds(Diamonds);

            Protocol_New.Opr_AddItemList(addItemsList);

            if (addWeapons.Count > 0)
            {
                // Discounted weapons only raise an event. Any other weapon opens the new-weapon
                // screen, hides the shop screens, and sets m_FirstInTo to 1 so that closing the
                // screen returns home.
                if (Shop.Instance.IsDiscountWeapon(StoreId))
                {
                    UIManager.TriggerEventListener("EVENT_ADD_WEAPON", null, addWeapons[0]);
                }
                else
                {
                    GameObject ui = UIManager.ShowUI(UI_Name.UINewWeapon);
                    UINewWeapon uiNewWeapon = ui.GetComponent<UINewWeapon>();
                    uiNewWeapon.Show(addWeapons[0].itemTemplateID, true);
                    uiNewWeapon.OnClickBtn = OnClickCloseBtn;
                    uiNewWeapon.m_FirstInTo = 1;
                    UIHelper.SetVisible(UIShopCounter.instance.m_TutorialClick.m_TutorialClickRoot, false);
                    UIManager.SetUIVisible(UI_Name.UIShopWeaponBuy, false);
                    UIManager.SetUIVisible(UI_Name.UIShopCounter, false);
                    UIManager.TriggerEventListener("EVENT_UI_MENU_STATE", null, false);
                }
            }
        }

        /// <summary>
        /// When the new-weapon screen exists and m_FirstInTo is 1, closing goes home. When that
        /// screen is gone, an active sniper tutorial step is finished and the player goes home.
        /// Otherwise the shop counter is shown again.
        /// </summary>
        public static void OnClickCloseBtn()
        {
            UIShopCounter.TabPage = E_UIShopCounterTabPage.Weapon;
            if (UINewWeapon.m_UINewWeapon != null)
            {
                if (UINewWeapon.m_UINewWeapon.m_FirstInTo == 1)
                {
                    UIManager.TriggerEventListener("EVENT_UI_MENU_STATE", null, true);
                    UIManager.backToHome();
                }
            }
            else
            {
                // 教程正处于购买步枪状态时候
                if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper))
                {
                    if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_BuySniper))
                    {
                        PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_1103_BuySniper);
                    }
                    UIManager.TriggerEventListener("EVENT_UI_HOMEBTN", null, true);
                    UIManager.backToHome();
                }
                else
                    UIManager.SetUIVisible(UI_Name.UIShopCounter, true);
            }
            // Runs on every path, so the menu is re-enabled however the screen was closed.
            UIManager.TriggerEventListener("EVENT_UI_MENU_STATE", null, true);
            GameObject ui = UIManager.GetUIObject(UI_Name.UIShopWeaponBuy);
            if (ui != null)
            {
                UIShopWeaponBuy WeaponBuy = ui.GetComponent<UIShopWeaponBuy>();
                WeaponBuy.ClickPurchaseBtnSuccess();
            }
        }
    }

    //快速购买道具
    public class MsgQuickBuyItem : MsgItemBase, MsgBase
    {
        public int item_template_id;
        public int item_number;

        public MessageType MessageType() { return LS.MessageType.MT_QuickBuyItem; }
        public void OnResponse()
        {
            // Removal runs before addition, and each is skipped when its collection is empty.
            if (subItemsDict.Count > 0)
            {
                Protocol_New.Opr_DelItemDict(subItemsDict);
            }

            if (addItemsList.Count > 0)
            {
                Protocol_New.Opr_AddItemList(addItemsList);
            }

            if (UIEquipRebuilds.m_UIEquipRebuilds != null)
            {
                UIEquipRebuilds.m_UIEquipRebuilds.RefreshAdvanceUp_Condition();
            }
        }
    }

    //----活跃领取活跃等级上的奖励
    public class MsgTakeLevelAward : MsgItemBase, MsgBase
    {
        //玩家在等级界面请求领取的奖励级别
        public int Level;
        public MsgTakeLevelAward(int level)
        {
            this.Level = level;
        }

        public MessageType MessageType() { return LS.MessageType.MT_TakeLevelAward; }
        public void OnResponse()
        {
            //已经领取
            Dictionary<LevelAwardData, bool> map = PlayerInfo.getLevelAward();
            // Marks the matching level as claimed in PlayerInfo's map. The break leaves the loop
            // right after the write, so the enumerator is not advanced after the dictionary
            // changed.
            foreach (KeyValuePair<LevelAwardData, bool> awardData in map)
            {
                if (awardData.Key.level == Level)
                {
                    map[awardData.Key] = true;
                    UIManager.TriggerEventListener("EVENT_UI_RED_DOT_ACTIVE", null, null);//通知红点
                    break;
                }
            }

            Protocol_New.Opr_AddItemList(addItemsList);

            List<ItemData> items = new List<ItemData>();
            items.AddRange(addItemsList);

            GameObject ui = UIManager.ShowUI(UI_Name.UICommon_GetDrop);
            ui.GetComponent<UIRecelve>().ShowItemList(items);

            //如果active界面存在，那么刷新
            GameObject uiActiveCenter = UIManager.GetUIObject(UI_Name.UIActiveCenter);
            if (uiActiveCenter != null)
            {
                UIActiveCenter_active component = uiActiveCenter.GetComponentInChildren<UIActiveCenter_active>();
                if (component != null)
                {
                    component.refreshLevelAward();
                }
            }
        }
    }


    //购买,商品id,购买数量
    public class MsgBuyCommodity : MsgItemBase, MsgBase
    {
        public int CommodityID;
        public int BuyCount;
        public List<KeyValuePair<int, int>> RateList;
        public int Diamonds; // 钻石数

        public MsgBuyCommodity(int commodityID, int buyCount)
        {
            CommodityID = commodityID;
            BuyCount = buyCount;
        }

        public MessageType MessageType() { return LS.MessageType.MT_BuyCommodity; }
        public void OnResponse()
        {
            PlayerInfo.diamonds = Diamonds;

            Protocol_New.Opr_AddItemList(addItemsList);

            int stat = 0;
            // Keeps a running total of units bought per commodity; the first purchase inserts the
            // count.
            if (!PlayerInfo.MallDiscountInfo.TryGetValue(CommodityID, out stat))
            {
                PlayerInfo.MallDiscountInfo[CommodityID] = BuyCount;
            }
            else
            {
                PlayerInfo.MallDiscountInfo[CommodityID] += BuyCount;
            }
            GameObject shopCounter = UIManager.GetUIObject(UI_Name.UIShopCounter);
            if (shopCounter != null)
            {
                Discount comp = shopCounter.GetComponentInChildren<Discount>();
                comp.refreshCell();
            }
            UIRecelve.SourceUI = E_UIRecelveSourceUI.ShopUI;
            GameObject ui = UIManager.ShowUI(UI_Name.UICommon_GetDrop);
            List<ItemData> items = new List<ItemData>();
            // Merges entries with the same id, so [5×2, 7×1, 5×3] becomes [5×5, 7×1]. The sum is
            // written into the first matching object, which is shared with addItemsList, so this
            // runs after Opr_AddItemList has applied the original counts.
            for (int i = 0; i < addItemsList.Count; i++)
            {
                bool check = true;
                for (int j = 0; j != items.Count; j++)
                {
                    if (items[j].id == addItemsList[i].id)
                    {
                        items[j].number = items[j].number + addItemsList[i].number;
                        check = false;
                        break;
                    }
                }
                if (check)
                {
                    items.Add(addItemsList[i]);
                }
            }
            ui.GetComponent<UIRecelve>().ShowItemList(items);
        }
    }

    //---充值
    public class MsgRechage : MsgItemBase, MsgBase
    {
        public int productId;           //充值的id
        public WelfareInfo welfware_info;
        public int vipLv;


        public MsgRechage(int productId)
        {
            this.productId = productId;
        }

        public MessageType MessageType() { return LS.MessageType.MT_Rechage; }
        public void OnResponse()
        {
            Protocol_New.Opr_AddItemList(addItemsList);

            // The vip level is replaced with the server's value, and welfare is added only when
            // the server sent one.
            PlayerInfo.vipLv = vipLv;

            if (welfware_info != null)
            {
                PlayerInfo_Welfare.AddWelfare(null, welfware_info);
            }
            PlayerInfo_IAP.OnBuyRechageProduct(productId, welfware_info);
        }
    }
}
