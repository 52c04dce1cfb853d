/*
 * Runs the destroy mode on the local server. The module registers its data under its type name. On
 * enter it uploads a log event. On leave it logs the result and, when entries remain and the
 * player did not run away, it grants score-based awards, raises the best score and spends one
 * entry. LSDestroyModuleData holds the best score and the remaining entry count, which goes back
 * to 3 whenever a login is not on the same day. The handlers only run after OnInitModule has
 * registered them with LocalServer.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldeZo;

namespace LS
{
    public class LSDestroyModule : LSModuleBase, ISaveData
    {
        private LSDestroyModuleData data;

        public LSDestroyModule()
        {
			Inst = this;
			data = new LSDestroyModuleData();
            // 添加
            LocalServer.Inst.AddDocData(GetType().FullName, data);
        }

        public static LSDestroyModule Inst = null;
        public void OnInitModule()
        {
            LocalServer.Inst.RegisterResponse(MessageType.MT_EnterDestroy, OnEnter);
            LocalServer.Inst.RegisterResponse(MessageType.MT_LeaveDestroy, OnLeave);

            LSTaskModule.AddStatisticsTaskDef("DESTROY_SETTLE", null, null);

        }

        public void OnInitDocData()
        {
            data.OnInitDocData();
        }

        public void SetupData()
        {
            // Starts a new save with three entries, the same value the field initialiser and the
            // daily reset use.
            data.leftEnterCount = 3;
        }

        public LSDestroyModuleData GetData()
        {
            return data;
        }
        //进入粉碎
        public void OnEnter(RequestData request)
        {
            WebServer.Inst.Upload(EReqType.Statistics_LevelLog, new Dictionary<string, string>
            {
                { "level_type", "destroy"},
                { "reason", G_CONST.LogReason.destroyLevelEnter.ToString()},
            });
        }
        //退出粉碎界面时
        public void OnLeave(RequestData request)
        {
            MsgLeaveDestroy msg = (MsgLeaveDestroy)request.msg;
            //统计
            string settle_type = string.Empty;
            // settle_type maps 0 to runAway, 1 to die and 2 to timeOver; any other value,
            // including negatives, counts as success.
            if (msg.settle_type == 0)
            {
                settle_type = "runAway";
            }
            else if (msg.settle_type == 1)
            {
                settle_type = "die";
            }
            else if (msg.settle_type == 2)
            {
                settle_type = "timeOver";
            }
            else
            {
                settle_type = "success";
            }

            WebServer.Inst.Upload(EReqType.Statistics_LevelLog, new Dictionary<string, string>
            {
                { "level_type", "destroy"},
                { "level_result", settle_type },
                { "reason", G_CONST.LogReason.destroyLevelLeave.ToString()},
            });

            //中途离开  没得奖励的
            if (data.leftEnterCount == 0 || msg.settle_type == 0)
            {
                // With no entries left or after running away only the log above is sent: no
                // awards, no best-score update and no entry spent.
                return;
            }
            // The award is picked from config by score; its ids and numbers are read as parallel
            // lists at the same index.
            DestroyBattleAward award = DestroyBattleConfigRead.GetDestroyBattleAward(msg.score);
            for (int i = 0; i < award.awardItemIds.Count; i++)
            {
                // Passing msg makes add record each item on the message, so the client response
                // can apply and show them.
                LSItemModule.Inst.GetItemData().Add((int)award.awardItemIds[i], (int)award.awardItemNumbers[i], msg, G_CONST.LogReason.destroyLevelLeave);
            }

            if (msg.score > data.highestScore)
            {
                data.highestScore = msg.score;
            }
            // The entry is spent only after awards are granted; e.g. with 3 left a successful
            // leave gives 2, and msg.leftEnterCount carries that to the client.
            data.leftEnterCount--;
            msg.leftEnterCount = data.leftEnterCount;
            GameStatistics.Instance.IncCounter("DESTROY_SETTLE", 1, null);
        }
    }

    public class LSDestroyModuleData : LSModuleDataBase
    {
        public int highestScore;
        public int leftEnterCount = 3;

        public void OnInitDocData()
        {
            // Reset to 3 only when this login is not on the same day as the last one; same-day
            // logins keep the remaining count.
            if (!LSAccountModule.Inst.isLoginSameDay)
            {
                leftEnterCount = 3;
            }
        }

    }
}
