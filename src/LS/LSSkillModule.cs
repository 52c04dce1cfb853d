/*
 * Handles skill requests: buying a skill item from the skill shop, consuming skill uses, and
 * putting a skill in a slot. Its LSSkillModuleData is handed to LocalServer under this type's full
 * name at construction, and other modules reach it through GetSkillData. Buy and consume also send
 * a logger record with the skill id, the signed count and the reason.
 */
using System.Collections.Generic;
using ZaldeZo;

namespace LS
{
    //购买道具
    public class LSSkillModule : LSModuleBase
    {
        private LSSkillModuleData data;

        public LSSkillModule()
        {
            Inst = this;
            data = new LSSkillModuleData();
            // Registers the data object with LocalServer under the type's full name before
            // OnInitDocData fills it.
            LocalServer.Inst.AddDocData(this.GetType().FullName, this.data);
        }

        public static LSSkillModule Inst = null;

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_BuySkill, OnBuySkill);
            LocalServer.Inst.RegisterResponse(MessageType.MT_ConsumeSkill, OnConsumeSkill);
            LocalServer.Inst.RegisterResponse(MessageType.MT_SlotSkill, OnSlotSkill);
        }

        public void OnInitDocData()
        {
            data.OnInitDocData();
        }

        public void OnBuySkill(RequestData request)
        {
            MsgBuySkill msg = request.msg as MsgBuySkill;
            UnityEditorDebugLog.PrintLog("LSSkillModule.OnBuySkill:{0}", msg.shopID);
            ShopItemData shopItemData = Shop.Instance.GetSkillShopTemplate(msg.shopID);
            // Charges the entry's own money_type and sellprice, then adds count of the item. The
            // log records the template's linkID as skill_id rather than the shop item id.
            LSAccountModule.Inst.GetAccountData().SubMoney(shopItemData.money_type, shopItemData.sellprice, msg, G_CONST.LogReason.skillBuy);
            LSItemModule.Inst.GetItemData().Add(shopItemData.itemId, shopItemData.count, msg, G_CONST.LogReason.skillBuy);

            //数据统计
            ItemTemplate itemTemplate = Item.GetItemTemplate(shopItemData.itemId);
            WebServer.Inst.Upload(EReqType.ReqType_Logger,
                new Dictionary<string, string>()
                {
                    {"skill_id",itemTemplate.linkID.ToString()},
                    {"skill_count", shopItemData.count.ToString()},
                    {"reason",G_CONST.LogReason.skillBuy.ToString()},
                });
        }

        public void OnConsumeSkill(RequestData request)
        {
            MsgConsumeSkill msg = request.msg as MsgConsumeSkill;
            UnityEditorDebugLog.PrintLog("LSSkillModule.OnConsumeSkill:{0}", msg.skillID);

            // Removes subTimes uses of the skill from the data object that LocalServer was given
            // at construction.
            data.Sub(msg.skillID, msg.subTimes);

            //数据统计
            WebServer.Inst.Upload(EReqType.ReqType_Logger,
                new Dictionary<string, string>()
                {
                    {"skill_id",msg.skillID.ToString()},
                    {"skill_count", (-msg.subTimes).ToString()},
                    {"reason",G_CONST.LogReason.skillConsume.ToString()},
                });
        }

        public void OnSlotSkill(RequestData request)
        {
            MsgSlotSkill msg = request.msg as MsgSlotSkill;
            UnityEditorDebugLog.PrintLog("LSSkillModule.OnSlotSkill:{0}-{1}", msg.skillID, msg.slot);
            data.Slot(msg.skillID, msg.slot);
        }

        public LSSkillModuleData GetSkillData()
        {
            return data;
        }
    }
}
