/*
 * Marks a task finished in the local task module, tells the task UI to refresh, then opens the
 * drop screen listing that task's rewards; it always returns true.
 */
using LS;
using UnityEngine;

public class Protocol_RequesFinishTask
{
    public Protocol_RequesFinishTask() { }

    public static bool Request(int taskId)
    {
        LSTaskModule.Instance.FinishingTask(taskId);
		UIHelper.SendMsgToUI("TaskSystem", "OnRecvTasksChange");

        // The task is read after finishing it, and its rewards list feeds the drop screen.
        TaskData taskdata = LSTaskModule.Instance.GetTask(taskId);
        GameObject UIRecelvePage = UIManager.ShowUI("UICommon_GetDrop");
        UIRecelve getRewardUI = UIRecelvePage.GetComponent<UIRecelve>();
        getRewardUI.ShowItemList(taskdata.rewards);

		return true;
    }
}
