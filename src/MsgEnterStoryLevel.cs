/*
 * Client response to entering a story level. It stores the level id as a tutorial parameter,
 * starts or continues the weapon tutorials, and then loads a battle scene chosen by the UI named
 * in from.
 */
using System.Collections.Generic;
using UnityEngine;
namespace LS
{

public class MsgEnterStoryLevel : MsgBase
{
    public string from;
    //difficulty_area_level_id = difficulty_id * 10 + difficulty_area_level
    public int difficulty_area_level_id = 0;

    public MsgEnterStoryLevel(string from)
    {
        this.from = from;
    }

    public LS.MessageType MessageType()
    {
        return LS.MessageType.MT_EnterStoryLevel;
    }

    public void OnResponse()
    {
        

        //引导服所有关卡保存为一个字典
        TeachController.SetTeachParam("difficulty_area_level_id", difficulty_area_level_id);
        List<StepInfo> allTeach;

        //引导使用手雷，小发射器。导弹，狙击枪
        List<E_Teach> noArray = new List<E_Teach>();
        noArray.Add(E_Teach.useGrenades);
        noArray.Add(E_Teach.useRPG);
        noArray.Add(E_Teach.useUAV);
        noArray.Add(E_Teach.useSniperRifle);
        // If the four weapon tutorials do not start, three of them (without the sniper rifle) are
        // queued as next steps instead.
        if (!TeachController.StartTeaching(noArray, null, "开始"))
        {
            allTeach = new List<StepInfo>();
            allTeach.Add(new StepInfo(E_Teach.useGrenades, string.Empty));
            allTeach.Add(new StepInfo(E_Teach.useRPG, string.Empty));
            allTeach.Add(new StepInfo(E_Teach.useUAV, string.Empty));

            TeachController.ExecutionNextStep(allTeach);
        }
        // From a win or fail screen the current level is reloaded and the paused game resumed.
        // From the discount or standby screen the selected level loads only if one is set. Any
        // other from value loads nothing.
        if (from == "UIFail" || from == "UIWin")
        {
            UIHelper.LoadLevel(UIManager.GetCurLevelName(), UIManager.LevelUIType.UIBattleStatus);
            GameMode.CurGameMode = eGameMode.NormalBattle;
            GameManager.ResumeGame();
        }
        else if (from == "UIDiscountWeapon" || from == "UIStandBy") // 离开了扫荡界面，正常进入下一关
        {
            if (UISelect.sLevelInfo != null)
            {
                if (UIFunctionRoot.Instance != null)
                {
                    UIFunctionRoot.Instance.gameObject.SetActive(false);
                }
                UIHelper.LoadLevel(UISelect.sLevelInfo.levelId, UIManager.LevelUIType.UIBattleStatus);
            }
        }
    }
}
}
