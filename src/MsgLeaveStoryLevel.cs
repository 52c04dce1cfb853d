/*
 * Client response to leaving a story level: gold, experience, level, star rank and items are
 * applied only when starRank is positive.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LS
{

public class MsgLeaveStoryLevel : MsgItemBase, MsgBase
{
    //返回的secretItems是从Item漏斗返回
    public Dictionary<int, int> dictAddSecretItems = new Dictionary<int, int>();
    public int difficulty_area_level_id = 0;
    public int starRank = 0;
    public int golds = 0;
    public int pveExp = 0;
    public int pveLevel = 0;

    public MsgLeaveStoryLevel()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_LeaveStoryLevel;
    }

    public void OnResponse()
    {
        // -1 ends here without notifying GameManager; 0 skips the rewards but still finishes the
        // mission below.
        if (starRank == -1)
        {
            return;
        }

        if (starRank > 0)
        {
            PlayerInfo.AddGolds(golds);
            PlayerInfo.AddExp(pveExp);
            PlayerInfo.level = pveLevel;
            PlayerInfo.SetLevelRank(difficulty_area_level_id, starRank);

            Protocol_New.Opr_AddItemList(addItemsList);
            // Secret items come as a separate dictionary and are added alongside the list.
            Protocol_New.Opr_AddItemDict(dictAddSecretItems);

            if (addItemsList.Count > 0)
            {
                // Dropped items are handed to MissionSystem only when there are any.
                MissionSystem.Instance.dropItems = addItemsList;
            }
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnResponseFinishMission();
        }
    }
}
}
