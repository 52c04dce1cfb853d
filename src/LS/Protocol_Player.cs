/*
 * Client-side replies for entering and leaving two map modes. Entering passes the scene template
 * id to the mode's handler. Leaving ignores a settle_type of 0; otherwise it applies any awarded
 * items before handing the whole message to the mode's settlement handler.
 */
using UnityEngine;

namespace LS
{
    // 进入 炼金空间
    public class MsgEnterDestroy : MsgBase
    {
        public int templateid;           // 对应地图的场景id

        public MessageType MessageType() { return LS.MessageType.MT_EnterDestroy; }
        public void OnResponse()
        {
            PlayerInfo_Destroy.OnEnter(templateid);
        }
    }

    // 炼金空间-离开并且结算-
    public class MsgLeaveDestroy : MsgItemBase, MsgBase
    {
        public int settle_type; // 结算原因 1-位置走远 2-超时 3-准备离开 
        public int templateid;  // 对应地图的场景id
        public int score;       // 分数
        public int leftEnterCount; // 剩余进入次数

        public MessageType MessageType() { return LS.MessageType.MT_LeaveDestroy; }
        public void OnResponse()
        {
            // A settle_type of 0 means no settlement, so neither items nor results are applied.
            if (settle_type == 0)
                return;

            if (addItemsList.Count > 0)
            {
                Protocol_New.Opr_AddItemList(addItemsList);
            }

            PlayerInfo_Destroy.OnRecvSettleResult(this);
        }
    }

    // 进入 疯狂战场
    public class MsgEnterCrazy : MsgBase
    {
        public int templateid;           // 对应地图的场景id
        public MessageType MessageType() { return LS.MessageType.MT_EnterCrazy; }
        public void OnResponse()
        {
            // The game mode is set before OnEnter runs.
            GameMode.CurGameMode = eGameMode.CrazyBattle;
            PlayerInfo_Crazy.OnEnter(templateid);
        }
    }

    // 疯狂战场-离开并且结算-
    public class MsgLeaveCrazy : MsgItemBase, MsgBase
    {
        public int settle_type; // 结算原因 1-位置走远 2-超时 3-准备离开 
        public int templateid;  // 对应地图的场景id
        public int wave;        // 波次
        public int leftEnterCount; // 剩余进入次数

        public MessageType MessageType() { return LS.MessageType.MT_LeaveCrazy; }
        public void OnResponse()
        {
            if (settle_type == 0)
                return;

            // Items are added before OnRecvSettleResult, which receives this message with its
            // score or wave and remaining entries.
            if (addItemsList.Count > 0)
            {
                Protocol_New.Opr_AddItemList(addItemsList);
            }

            PlayerInfo_Crazy.OnRecvSettleResult(this);
        }
    }
}
