/*
 * Client response for buying a skill: it applies the gold and diamond costs carried on the message
 * and the item additions and removals collected through MsgItemBase.
 */
using UnityEngine;
namespace LS
{

public class MsgBuySkill : MsgItemBase, MsgBase
{
    public int shopID;
    public int golds;
    public int diamonds;
    public MsgBuySkill()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_BuySkill;
    }

    public void OnResponse()
    {
        //技能解锁删减
        PlayerInfo.ReduceGolds(golds);
        PlayerInfo.ReduceDiamonds(diamonds);
        Protocol_New.Opr_AddItemList(addItemsList);
        Protocol_New.Opr_DelItemDict(subItemsDict);

    }
}
}
