/*
 * Client response to login. It fills the client player state from the account, PVP, destroy,
 * crazy, story level, item, skill, notification and discount data on the message. Then it starts,
 * resumes or skips the login tutorial.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LS
{

public class MsgLogin : MsgBase
{
    public LSAccountModuleData accountData;
    public LSRTBattleModuleData rtbattleData;
    public LSDestroyModuleData destroyData;
    public LSCrazyModuleData crazyData;

    //关卡最高星级
    public Dictionary<int, int> dictStoryLevel;
    //星级奖励
    public Dictionary<int, int> dictStarAward;
    //道具
    public Dictionary<int, int> dictItems;
    //技能系统
    public Dictionary<int, SkillData> dictSkills;
    //红点系统
    public List<NotificationInfo> NotificationList;

    public MsgLogin()
    {
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_Login;
    }

    public void OnResponse()
    {
        PlayerInfo.InitWithAccountData(accountData);

        // Win rate is an integer percentage, e.g. 7 wins in 10 games give 70, and 100 when no game
        // was played. The rank argument is PlayerPVPRank plus one.
        PlayerInfo.SaveRTBattleData(rtbattleData.pvpExp, rtbattleData.pvpLevel,
                                    (rtbattleData.pvpTotalCount > 0 ? rtbattleData.pvpWinCount * 100 / rtbattleData.pvpTotalCount : 100),
                                    LSRankMgrModule.Inst.PlayerPVPRank + 1);
        PlayerInfo_Destroy.OnInit(destroyData);
        PlayerInfo_Crazy.OnInit(crazyData);

        PlayerInfo.InitLevel(dictStoryLevel, dictStarAward);
        Protocol_New.Opr_AddItemDict(dictItems);
        foreach (KeyValuePair<int, SkillData> kvp in dictSkills)
        {
            // Each skill is stored as a new SkillData built from the received one.
            PlayerInfo_Skill.SetSkillData(kvp.Key, new SkillData(kvp.Value));
        }
        PlayerInfo_Skill.CheckSkillSlot();

        for (int i = 0; i < NotificationList.Count; i++)
        {
            PlayerInfo.initStNotificationInfo(NotificationList[i]);
        }
        //商城折扣信息
        foreach (KeyValuePair<int, int> kvp in accountData.BuyDiscountInfo)
        {
            PlayerInfo.MallDiscountInfo[kvp.Key] = kvp.Value;
        }
        
        //登陆成功开始 登陆引导
        List<E_Teach> allTeach = new List<E_Teach>();
        allTeach.Add(E_Teach.basicOperation);
        // If the basic tutorial does not start, it is resumed; only when that also fails is the
        // GameFunction scene loaded directly.
        if (!TeachController.StartTeaching(allTeach,null, "开始"))
        {
            allTeach = new List<E_Teach>();
            allTeach.Add(E_Teach.basicOperation);
            if (!TeachController.ResumeTeaching(allTeach, null))
            {
                UIFunctionRoot.mTurnUI = TurnUI.uiFunction;
                UIHelper.LoadLevel("GameFunction", UIManager.LevelUIType.UIFunction);
            }
        }
    }
}
}
