/*
 * Message for placing skill skillID in slot; its client response does nothing.
 */
using UnityEngine;
using LS;

public class MsgSlotSkill : MsgBase
{
    public int skillID;
    public int slot;
    public MsgSlotSkill()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_SlotSkill;
    }

    public void OnResponse()
    {
    }
}
