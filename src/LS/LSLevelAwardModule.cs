/*
 * Grants hero level rewards on the local server. On a take-level-award request the module finds
 * the configured entry for the requested level and records that level as taken on the account. It
 * then adds each configured item through the item module and records them on the request message.
 */
using UnityEngine;

namespace LS
{
    public class LSLevelAwardModule : LSModuleBase
    {
		LSLevelAwardModuleData Data;

        public LSLevelAwardModule()
        {
			Inst = this;
			Data = new LSLevelAwardModuleData();
        }

        public static LSLevelAwardModule Inst = null;

        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_TakeLevelAward, OnMT_Request);
        }

        public void OnInitDocData()
        {
            Data.OnInitDocData();
        }

        public void OnMT_Request(RequestData request)
        {
            MsgTakeLevelAward msg = (MsgTakeLevelAward)request.msg;
            LSAccountModuleData account = LSAccountModule.Inst.GetAccountData();

            // Only the first entry for the level is used; if none matches, nothing is recorded or
            // granted.
            foreach (LevelAwardData item in LevelAwardInfo.Data)
            {
                if (item.level == msg.Level)
                {
                    account.LevelAward.Add(msg.Level);

                    foreach (ItemData it in item.awards)
                    {
                        LSItemModule.Inst.GetItemData().Add(it.id, it.number, msg, G_CONST.LogReason.heroLevelAward);
                    }

                    break;
                }
            }
        }
    }

    public class LSLevelAwardModuleData : LSModuleDataBase
    {
		public void OnInitDocData()
		{
		}
    }
}
