/*
 * Keeps the player's item stock on the local server and routes every grant or spend of an item id
 * to the system that owns it. Money ids go to the account, skill items to the skill module, gift
 * boxes are opened into random items, weapons go to the weapon module, and other ids are counted
 * in dictItems. LSItemModule handles quick-buy requests and crafting, and both change stock
 * through LSItemModuleData. Methods that take a MsgItemBase record the change on the message for
 * the client response. The Direct variants pass null and push the change to the client item view
 * themselves.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ZaldeZo;

namespace LS
{
    public class LSItemModule : LSModuleBase
    {
		private LSItemModuleData data;

        public LSItemModule()
        {
			Inst = this;
			data = new LSItemModuleData();
            // 添加
            LocalServer.Inst.AddDocData(GetType().FullName, data);
        }

        public static LSItemModule Inst = null;
        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_QuickBuyItem, OnQuickBuyItem);
        }

        public void OnInitDocData()
        {
            data.OnInitDocData();
        }

        private void OnQuickBuyItem(RequestData request)
        {
            MsgQuickBuyItem msg = (MsgQuickBuyItem)request.msg;

            ItemTemplate template = Item.GetItemTemplate(msg.item_template_id);
            // Cost scales linearly, e.g. quick_buy_cost 20 and item_number 3 take 60 diamonds,
            // before the items are added.
            int totalCost = template.quick_buy_cost * msg.item_number;
            LSAccountModuleData account = LSAccountModule.Inst.GetAccountData();
            account.SubMoney(G_CONST.MoneyType_Diamonds, totalCost, msg, G_CONST.LogReason.materialQuickBuy); // 扣钻石
            data.Add(msg.item_template_id, msg.item_number, msg, G_CONST.LogReason.materialQuickBuy);
        }

        public LSItemModuleData GetItemData()
        {
            return data;
        }

        /// <summary>
        /// Crafts number copies of itemID from its components. It returns false with no change if
        /// the item cannot be crafted, its linked weapon is already owned, a weapon is asked for
        /// more than once, or any component is short.
        /// </summary>
        public bool Synthetic(int itemID, int number = 1)
        {
            ItemTemplate item = Item.GetItemTemplate(itemID);
            if (!item.CanHeCheng())
            {
                return false;
            }

            if (LSWeaponModule.Inst.HasWeapon(item.linkID))
            {
                return false;
            }

            //全武器id 只能合成1个
            if (item.type == Item.ItemType_Weapon && number != 1)
            {
                return false;
            }

            // Every component is checked before any is spent, so a failed check never leaves a
            // partial deduction; e.g. a component with itemNum 3 crafted twice needs 6 in stock.
            if (!item.components.All(item1 => (data.GetItemCount(item1.itemId) >= item1.itemNum * number)))
            {
                return false;
            }

            foreach (var component in item.components)
            {
                // The Direct variants pass no message and update the client item view at once.
                data.SubDirect(component.itemId, component.itemNum * number, G_CONST.LogReason.synthetic);
            }
            data.AddDirect(itemID, number, G_CONST.LogReason.synthetic);

            LocalServer.Inst.TriggerDataChange(null);
            return true;
        }
    }

    public class LSItemModuleData : LSModuleDataBase
    {
        /// <summary>
        /// One static generator shared by Calculation_rate and Calculation_weight across all
        /// instances.
        /// </summary>
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// Stock of counted items only, keyed by template id; money, skill, gift and weapon ids are
        /// never stored here.
        /// </summary>
        public Dictionary<int, int> dictItems = new Dictionary<int, int>(16);
        private void add(int item_templateid, int item_number, MsgItemBase msg, G_CONST.LogReason reason)
        {
            // The four money ids are checked first and become account money of the matching type,
            // so they never reach the template lookup.
            if (item_templateid == Item.ItemTemplateID_Gold)
            {
                LSAccountModule.Inst.GetAccountData().AddMoney(G_CONST.MoneyType_Golds, item_number, msg, reason);
                return;
            }
            else if (item_templateid == Item.ItemTemplateID_Diamond)
            {
                LSAccountModule.Inst.GetAccountData().AddMoney(G_CONST.MoneyType_Diamonds, item_number, msg, reason);
                return;
            }
            else if (item_templateid == Item.ItemTemplateID_SecretToken)
            {
                LSAccountModule.Inst.GetAccountData().AddMoney(G_CONST.MoneyType_HeJin, item_number, msg, reason);
                return;
            }
            else if (item_templateid == Item.ItemTemplateID_CreditScore)
            {
                LSAccountModule.Inst.GetAccountData().AddMoney(G_CONST.MoneyType_Vibrant, item_number, msg, reason);
                return;
            }

            ItemTemplate itemTemplate = null;
            Item.GetItemTemplate(item_templateid, out itemTemplate);
            // Unknown template ids are dropped without effect; nothing is added or recorded on
            // msg.
            if (itemTemplate == null) return;
            if (itemTemplate.type == Item.ItemType_Skill)
            {
                LSSkillModule.Inst.GetSkillData().Add(itemTemplate.linkID, item_number);
                if (msg != null) msg.AddTemplateItem(item_templateid, item_number);
            }
            else if (itemTemplate.type == Item.ItemType_Gift)
            {
                // Each unit of the gift is opened separately, so 2 boxes make two independent
                // rolls.
                for (int i = 0; i < item_number; i++)
                {
                    List<int> itemTemplateIDList;
                    List<int> countList;
                    int crit;
                    Calculation_rate(itemTemplate.subType, out itemTemplateIDList, out countList, out crit);
                    for (int j = 0; j < itemTemplateIDList.Count; j++)
                    {
                        // Each rolled id goes back through add, so money, skills, weapons or
                        // nested gifts inside a box are routed the same way. The rolled count is
                        // multiplied by crit, e.g. count 5 with crit 2 adds 10.
                        add(itemTemplateIDList[j], countList[j] * crit, msg, reason);
                    }
                }
            }
            else if (itemTemplate.type == Item.ItemType_Weapon)
            {
                // AddWeapon takes only the template id; item_number is not used for weapons.
                WeaponData weapon = LSWeaponModule.Inst.AddWeapon(item_templateid);
                if (msg != null && weapon != null) msg.AddWeapon(weapon);
            }
            else
            {
                if (dictItems.ContainsKey(item_templateid))
                {
                    dictItems[item_templateid] += item_number;
                }
                else
                {
                    dictItems[item_templateid] = item_number;
                }
                // The log carries the new total as item_now and the change as item_count.
                WebServer.Inst.Upload(EReqType.Statistics_Log, new Dictionary<string, string>
                {
                    { "item_id", item_templateid.ToString()},
                    { "item_now", dictItems[item_templateid].ToString()},
                    { "item_count", item_number.ToString()},
                    { "reason", reason.ToString()},
                });
                if (msg != null) msg.AddTemplateItem(item_templateid, item_number);
            }
        }

        public void OnInitDocData()
        {
        }

        public void Add(int item_templateid, int item_number, MsgItemBase msg, G_CONST.LogReason reason)
        {
            add(item_templateid, item_number, msg, reason);
        }

        /// <summary>
        /// Adds with no message, then tells the client item view about the same id and count. The
        /// push uses the id passed in, even when add routed it to money or opened it as a gift.
        /// </summary>
        public void AddDirect(int item_templateid, int item_number, G_CONST.LogReason reason)
        {
            add(item_templateid, item_number, null, reason);

            //添加到UI显示(直接在本地操作的情况)
            Dictionary<int, int> dictTemplateItemAdd = new Dictionary<int, int>();
            dictTemplateItemAdd.Add(item_templateid, item_number);
            Protocol_New.Opr_AddItemDict(dictTemplateItemAdd);
        }

        public void AddDirect(IEnumerable<KeyValuePair<int, int>> items, G_CONST.LogReason reason)
        {
            foreach (var item in items)
            {
                AddDirect(item.Key, item.Value, reason);
            }
        }

        /// <summary>
        /// Spending mirrors add. Money ids reduce account money, skill, gift and weapon templates
        /// are left unchanged, and other ids are subtracted from dictItems.
        /// </summary>
        private void sub(int item_templateid, int item_number, MsgItemBase msg, G_CONST.LogReason reason)
        {
            if (item_templateid == Item.ItemTemplateID_Gold)
            {
                LSAccountModule.Inst.GetAccountData().SubMoney(G_CONST.MoneyType_Golds, item_number, msg, reason);
                return;
            }
            else if (item_templateid == Item.ItemTemplateID_Diamond)
            {
                LSAccountModule.Inst.GetAccountData().SubMoney(G_CONST.MoneyType_Diamonds, item_number, msg, reason);
                return;
            }
            else if (item_templateid == Item.ItemTemplateID_SecretToken)
            {
                LSAccountModule.Inst.GetAccountData().SubMoney(G_CONST.MoneyType_HeJin, item_number, msg, reason);
                return;
            }
            else if (item_templateid == Item.ItemTemplateID_CreditScore)
            {
                LSAccountModule.Inst.GetAccountData().SubMoney(G_CONST.MoneyType_Vibrant, item_number, msg, reason);
                return;
            }

            ItemTemplate itemTemplate = null;
            Item.GetItemTemplate(item_templateid, out itemTemplate);
            if (itemTemplate.type == Item.ItemType_Skill)
            {
                return;
            }
            else if (itemTemplate.type == Item.ItemType_Gift)
            {
                return;
            }
            else if (itemTemplate.type == Item.ItemType_Weapon)
            {
                return;
            }

            // No floor is applied: subtracting 3 from an id that is not stored leaves -3.
            if (dictItems.ContainsKey(item_templateid))
            {
                dictItems[item_templateid] -= item_number;
            }
            else
            {
                dictItems[item_templateid] = -item_number;
            }

            WebServer.Inst.Upload(EReqType.Statistics_Log, new Dictionary<string, string>
            {
                { "item_id", item_templateid.ToString()},
                { "item_now", dictItems[item_templateid].ToString()},
                { "item_count", (-item_number).ToString()},
                { "reason", reason.ToString()},
            });
            if (msg != null) msg.SubTemplateItem(item_templateid, item_number);
        }

        public void Sub(int item_templateid, int item_number, MsgItemBase msg, G_CONST.LogReason reason)
        {
            sub(item_templateid, item_number, msg, reason);
        }

        public void Sub(Dictionary<int, int> items, MsgItemBase msg, G_CONST.LogReason reason)
        {
            foreach (var item in items)
            {
                Sub(item.Key, item.Value, msg, reason);
            }
        }

        //添加到UI显示(直接在本地操作的情况)
        public void SubDirect(int item_templateid, int item_number, G_CONST.LogReason reason)
        {
            Dictionary<int, int> items = new Dictionary<int, int>();
            items.Add(item_templateid, item_number);
            SubDirect(items, reason);
        }

        /// <summary>
        /// All subtractions run first, then one client notification is sent with the whole
        /// dictionary.
        /// </summary>
        public void SubDirect(Dictionary<int, int> items, G_CONST.LogReason reason)
        {
            foreach (var item in items)
            {
                Sub(item.Key, item.Value, null, reason);
            }
            Protocol_New.Opr_DelItemDict(items);
        }

        /// <summary>
        /// Records the change in dictAddItems when one is given; the assignment replaces any
        /// earlier value for the same id rather than adding to it.
        /// </summary>
        public void Add(int item_templateid, int item_number, Dictionary<int, int> dictAddItems, G_CONST.LogReason reason)
        {
            add(item_templateid, item_number, null, reason);
            if (dictAddItems != null)
            {
                dictAddItems[item_templateid] = item_number;
            }

        }

        public int GetItemCount(int item_templateid)
        {
            // Only gold is read from account money; every other id, the other money ids included,
            // comes from dictItems, with 0 for ids never stored.
            switch (item_templateid)
            {
                case Item.ItemTemplateID_Gold:
                    return LSAccountModule.Inst.GetAccountData().golds;
                default:
                    {
                        int cnt;
                        dictItems.TryGetValue(item_templateid, out cnt);
                        return cnt;
                    }
            }
        }

        /// <summary>
        /// Duplicate ids are summed before comparing, e.g. (5,2) and (5,3) need 5 of id 5. Counts
        /// come from PlayerInfo, not dictItems, and an empty list returns true.
        /// </summary>
        public bool CheckItems(IEnumerable<KeyValuePair<int, int>> items)
        {
            return items
                   .GroupBy(item => item.Key)
                   .Select(
                       itemGroup =>
                           new
                           {
                               ItemId = itemGroup.Key,
                               Need = itemGroup.Sum(item => item.Value)
                           })
                   .All(item => PlayerInfo.GetItemCount(item.ItemId) >= item.Need);
        }

        public bool CheckItem(int itemId, int need)
        {
            return PlayerInfo.GetItemCount(itemId) >= need;
        }

        /// <summary>
        /// Rolls one opening of box templateID. If the box gives more items than it lists, every
        /// listed entry is granted with its second element as a fixed count. Otherwise GetCount
        /// distinct ids are drawn by weight, with the second element as the weight, and each gets a
        /// random count.
        /// </summary>
        public void Calculation_rate(int templateID, out List<int> itemTemplateIDList, out List<int> countList, out int crit)
        {
            BoxTemplate BT;
            Mall.GetBoxTemplate(templateID, out BT);
            itemTemplateIDList = new List<int>();
            countList = new List<int>();
            if (BT.GetCount > BT.itemIDs.Count)
            {
                foreach (List<int> itemIDs in BT.itemIDs)
                {
                    itemTemplateIDList.Add(itemIDs[0]);
                    countList.Add(itemIDs[1]);
                }
            }
            else
            {
                itemTemplateIDList = Calculation_weight(BT.itemIDs, BT.GetCount);
                var rand = random;
                for (int i = 0; i < itemTemplateIDList.Count; ++i)
                {
                    // Next excludes its upper bound, so the count runs from count[0] to count[1] -
                    // 1; e.g. [1,4] gives 1, 2 or 3.
                    countList.Add(rand.Next(BT.count[0], BT.count[1]));
                }
            }
            // One entry of BT.Crit is drawn by weight, and its first element multiplies every
            // count of this opening.
            crit = Calculation_weight(BT.Crit, 1)[0];
        }

        /// <summary>
        /// 随机权重
        /// </summary>
        /// <param name="itemIdList">array [物品id，权重]</param>
        /// <param name="count">抽取的个数</param>
        /// <returns>返回物品templateid集合</returns>
        public List<int> Calculation_weight(List<List<int>> itemIdList, int count)
        {
            var rand = random;
            List<int> returnList = new List<int>();
            for (int s = 0; s < count; ++s)
			{
			    // Weights are summed only over ids not yet drawn, so each round samples without
			    // replacement.
			    int allWeight = 0;
			    foreach (List<int> itemIDs in itemIdList)
			    {
			        if (!returnList.Contains(itemIDs[0]))
			        {
			            allWeight += itemIDs[1];
			        }
			    }
			    // max is a roll in 1..allWeight, and each remaining entry owns the range [min, min
			    // + weight). E.g. with weights A 5, B 3, C 2, a roll of 7 skips A (1-5) and hits B
			    // (6-8); the next round sums only A and C, giving 7.
			    int min = 1, max = rand.Next(1, allWeight + 1);
			    foreach (List<int> itemIDs in itemIdList)
			    {
			        if (!returnList.Contains(itemIDs[0]))
			        {
			            // An entry with weight 0 owns an empty range and is never picked. Once
			            // every id is drawn, allWeight is 0 and Next(1, 1) returns 1, so nothing
			            // matches and the list can be shorter than count.
			            if (max >= min && max < min + itemIDs[1])
			            {
			                returnList.Add(itemIDs[0]);
			                break;
			            }
			            min += itemIDs[1];
			        }
			    }
			}
            return returnList;
        }
    }
}
