/*
 * Client response to taking a star award: it marks the award as taken, shows and adds any received
 * items, and refreshes the star award display of the open selection UI.
 */
using UnityEngine;
using LS;

public class MsgTakeStarAward : MsgItemBase, MsgBase
{
    public int difficulty_area_id = 0;
    public int award_index = 0;

    public MsgTakeStarAward()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_TakeStarAward;
    }

    public void OnResponse()
    {
        PlayerInfo.SetAreaAward(difficulty_area_id, award_index);
        UIRecelve.SourceUI = -1;
        if (addItemsList.Count > 0)
        {
            GameObject go = UIManager.ShowUI("UICommon_GetDrop");
            go.GetComponent<UIRecelve>().ShowItemList(addItemsList);
            Protocol_New.Opr_AddItemList(addItemsList);
        }

        GameObject select = UIManager.GetUIObject("UISelect");
        if (select != null)
        {
            // Integer division drops the last digit, e.g. 34 gives 3.
            select.GetComponent<UISelect>().UpdateAreaStarAward(difficulty_area_id / 10);
        }
    }
}
