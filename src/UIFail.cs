/*
 * Runs the failure result screen shown after a lost battle. Start wires the armor, weapon and PVP
 * jump buttons, sets the replay button sprite and fills the two progress bars once. OnEnable runs
 * before the first Start; it hides the top bar, locks the armor button until its tutorial is done,
 * forwards teaching steps and lays out the button row by PVP unlock. Jump buttons record a target
 * in UIFunctionRoot.mTurnUI and load the GameFunction scene, while PlayAgain, ContinuePlay and an
 * animation event handle leaving or retrying.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFail : UIBase
{
    //再来一局
    public GameObject m_PlayerAgainBtn;
    public GameObject m_ContinueBtn;

    /*进阶武器*/
    //武器
    public UISprite m_ArmorSprite;
    public UILabel m_ArmorLabel;
    //进阶
    public UISprite m_WeaponSprite;
    public UILabel m_WeaponLabel;

    /*跳转按钮*/
    public UIButton m_ArmorBtn;
    public UIButton m_WeaponBtn;
    public UIButton PVPBtn;

    /*按钮文字*/
    public UILabel m_ArmorBtnLabel;
    public UILabel m_WeaopnBtnLabel;

    /*教学脚本使用节点*/
    public Transform BtnNode;
    public GameObject ArmorNode;
    public GameObject WeaponNode;
    public GameObject PVPNode;


    void Start()
    {
        RegisterEvent();
        UISprite startBtn = m_PlayerAgainBtn.GetComponent<UISprite>();
        UIHelper.SetSprite(startBtn, "One_Buy");

        CheckArmorLevel();
        CheckWeaponLevel();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_WeaponBtn, OnClickJumpBtn);
        UIHelper.AddBtnClickEventListener(m_ArmorBtn, OnClickJumpBtn);
        UIHelper.AddBtnClickEventListener(PVPBtn, OnClickJumpBtn);
    }

    /// <summary>
    /// All three buttons share this handler and are told apart by the clicked object. An unmatched
    /// object leaves mTurnUI as it was but still loads the scene.
    /// </summary>
    void OnClickJumpBtn(GameObject go)
    {
        if (go == m_WeaponBtn.gameObject)
        {
            UIFunctionRoot.mTurnUI = TurnUI.uiFailToWeapon;
        }
        else if (go == m_ArmorBtn.gameObject)
        {
            UIFunctionRoot.mTurnUI = TurnUI.uiFailToArmor;
        }
        else if(go == PVPBtn.gameObject)
        {
            UIFunctionRoot.mTurnUI = TurnUI.uiFailToPVP;
        }
        // mTurnUI must be set before this load, because it is a static field that outlives this
        // screen; uiFail is passed as the source.
        UIHelper.LoadLevel("GameFunction", (int)TurnUI.uiFail);
    }

    void OnEnable()
    {
        if (UIFunctionRoot.Instance != null)
        {
            UIFunctionRoot.Instance.SetTopUIVisible(false);
        }

        // A locked armor button is also relabelled and greyed. Unlocking sets isEnabled only, so
        // the label keeps whatever text it already has.
        if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2102_Armor, 1))
        {
            m_ArmorBtn.isEnabled = false;
            UIHelper.SetLabelText(m_ArmorBtnLabel, LanguageParser.TranslateLanguageID("Unfinished"));
            UIHelper.SetLabelColor(m_ArmorBtnLabel, new Color(187.0f/255.0f, 191.0f/255.0f, 202.0f/255.0f));
        }
        else
        {
            m_ArmorBtn.isEnabled = true;
        }

        //发送一个空教学 为了过度记录教学记录
        List<StepInfo> listSteps = new List<StepInfo>();
        listSteps.Add(new StepInfo(E_Teach.basicOperation, string.Empty, false));
        listSteps.Add(new StepInfo(E_Teach.useRPG, "死亡临时关闭教学", true));
        TeachController.ExecutionNextStep(listSteps, gameObject);

        //开始新教学列表
        List<E_Teach> teachList = new List<E_Teach>();
        teachList.Add(E_Teach.passLevel1_5);
        TeachController.StartTeaching(teachList, gameObject, "失败结算开始是否通关1-5");


        // With PVP hidden, the button row is shifted 190 units right; with PVP shown, the row sits
        // at the origin.
        if (TeachController.IsComplete(E_Teach.openSystemPVP))
        {
			UIHelper.SetVisible(PVPNode, true);
            BtnNode.localPosition = new Vector2(0, 0);
        }
        else
        {
			UIHelper.SetVisible(PVPNode, false);
            BtnNode.localPosition = new Vector2(190, 0);
        }

    }

    void OnDisable()
    {
        // Restores full music volume whenever the screen is disabled.
        SoundManager.SetVolumeMusic(1f);
    }

    //-("再来一局")
    public void PlayAgain()
    {
        EscapeKeyHandler.ExitBattleGame();
    }

    //-("继续游戏")
    public void ContinuePlay()
    {
        // Asks the local server to re-enter the current difficulty area level, tagging the request
        // with this screen's name.
        LS.MsgEnterStoryLevel msg = new LS.MsgEnterStoryLevel("UIFail");
        msg.difficulty_area_level_id = PlayerInfo.CurrentDifficultyAreaLevelId;
        LS.LocalServer.Inst.Request(msg);

        //继续游戏发送过渡教学，避免死亡得教学有删除后用不了
        List<StepInfo> listSteps = new List<StepInfo>();
        listSteps.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));
        TeachController.ExecutionNextStep(listSteps, gameObject);
    }

    /// <summary>
    /// Averages the levels of all armors in show order using integer division, then compares the
    /// mean with the current stage's level. Three armors at levels 3, 4 and 5 average 4; against
    /// stage level 10 that is 0.4, so the label reads 40 and the bar fills to 0.32.
    /// </summary>
    void CheckArmorLevel()
    {
        if (PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2102_Armor, 1))
        {
            int weaponLevel = 0;
            for (int i = 0; i < PlayerInfo_Armor.listArmorShowOrder.Count; ++i)
            {
                ArmorLevelData itemLevel = PlayerInfo_Armor.GetArmorData(PlayerInfo_Armor.listArmorShowOrder[i]);
                weaponLevel += itemLevel.level;
            }
            weaponLevel /= PlayerInfo_Armor.listArmorShowOrder.Count;
            LevelInfo levelInfo = Level.GetLevelInfo(PlayerInfo.CurrentDifficultyAreaLevelId);
            float radio = 1.0f * weaponLevel / levelInfo.level;
            // The ratio is capped at 1, so the label never exceeds 100 and the bar never exceeds
            // 0.8.
            if (radio >= 1.0f)
            {
                radio = 1.0f;
                UIHelper.SetLabelText(m_ArmorLabel, string.Format(LanguageParser.TranslateLanguageID("id#716"), (int)(radio * 100)));
            }
            else
            {
                UIHelper.SetLabelText(m_ArmorLabel, string.Format(LanguageParser.TranslateLanguageID("id#716"), (int)(radio * 100)));
            }
            radio *= 0.8f;
            m_ArmorSprite.fillAmount = radio;
        }
        else
        {
            // Until the armor tutorial is finished, the bar is empty and the label shows 0.
            m_ArmorSprite.fillAmount = 0.0f;
            UIHelper.SetLabelText(m_ArmorLabel, string.Format(LanguageParser.TranslateLanguageID("id#716"), 0));
        }
    }

    void CheckWeaponLevel()
    {
        // Players at level 4 or below always see the weapon bar at its 0.8 maximum and 100 on the
        // label.
        if (PlayerInfo.level <= 4)
        {
            float grade = 0.8f;
            m_WeaponSprite.fillAmount = grade;
            UIHelper.SetLabelText(m_WeaponLabel, string.Format(LanguageParser.TranslateLanguageID("id#717"), 100));
        }
        else
        {
            WeaponData mainWeaponData;
            WeaponData secondWeaponData;
            float grade = 0.0f;
            PlayerInfo.GetWeaponData(PlayerInfo.EquipedMainWeapon, out mainWeaponData);
            PlayerInfo.GetWeaponData(PlayerInfo.EquipedSecondaryWeapon, out secondWeaponData);
            if (mainWeaponData != null)
            {
                if (secondWeaponData != null)
                {
                    // Each equipped weapon counts as its advance level plus one; the values are
                    // averaged over both weapons and then multiplied by 4. With no main weapon the
                    // grade stays 0. Advance levels 2 and 4 give (2+4+2)/2 = 4, which becomes 16;
                    // against stage level 20 that is 0.8, so the label reads 80 and the bar fills
                    // to 0.64.
                    grade = (mainWeaponData.weaponAdvanceLv + secondWeaponData.weaponAdvanceLv + 2) / 2.0f;
                }
                else
                {
                    grade = mainWeaponData.weaponAdvanceLv + 1.0f;
                }
            }
            grade *= 4;


            LevelInfo levelInfo = Level.GetLevelInfo(PlayerInfo.CurrentDifficultyAreaLevelId);

            float radio = 1.0f * grade / levelInfo.level;
            if (radio >= 1.0f)
            {
                radio = 1.0f;
                UIHelper.SetLabelText(m_WeaponLabel, string.Format(LanguageParser.TranslateLanguageID("id#717"), (int)(radio * 100)));
            }
            else
            {
                UIHelper.SetLabelText(m_WeaponLabel, string.Format(LanguageParser.TranslateLanguageID("id#717"), (int)(radio * 100)));
            }
            radio *= 0.8f;
            m_WeaponSprite.fillAmount = radio;

        }
    }

    /// <summary>
    /// 该方法是通过动画调用的，联系动画设计修改动画事件为，结束结束时发送过渡教学
    /// </summary>
    public void teachByAnimatorOver()
    {
        // Sends the same passLevel1_5 step as ContinuePlay, followed by a basicOperation step.
        List<StepInfo> listSteps = new List<StepInfo>();
        listSteps.Add(new StepInfo(E_Teach.passLevel1_5, string.Empty, false));
        listSteps.Add(new StepInfo(E_Teach.basicOperation, string.Empty, false));
        TeachController.ExecutionNextStep(listSteps, gameObject);
    }
}
