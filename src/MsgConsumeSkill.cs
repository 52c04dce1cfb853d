/*
 * Client response that lowers the remaining use count of skill skillID by subTimes.
 */
using UnityEngine;
namespace LS
{

public class MsgConsumeSkill : MsgBase
{
    public int skillID;
    public int subTimes;
    public MsgConsumeSkill()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_ConsumeSkill;
    }

    public void OnResponse()
    {
        PlayerInfo_Skill.SubSkillUseTimes(skillID, subTimes);
    }
}
}
