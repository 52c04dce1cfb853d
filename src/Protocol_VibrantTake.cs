/*
 * Claims a vibrant-stage reward. It marks the stage finished in the task module, refreshes the
 * task UI, and shows the drop screen with a single-item list holding that stage's award. It always
 * returns true.
 */
using System.Collections.Generic;
using LS;
using UnityEngine;

public  class Protocol_VibrantTake : Protocol_New
{
    public Protocol_VibrantTake() { }

    public static bool Request(int vibrant_stage)
    {
        LSTaskModule.Instance.FinishVibrantStage(vibrant_stage);
		UIHelper.SendMsgToUI("TaskSystem", "OnRecvTasksChange");

        GameObject UIRecelvePage = UIManager.ShowUI("UICommon_GetDrop");
        UIRecelve getRewardUI = UIRecelvePage.GetComponent<UIRecelve>();
        List<ItemData> items = new List<ItemData>();
        items.Add(TaskInfo.GetVibrantStageAward(vibrant_stage));
        getRewardUI.ShowItemList(items);

        return true;
    }
}
