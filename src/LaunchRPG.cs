/*
 * Lets the player swap to a rocket launcher and fire it in two steps. ApplySkillInfo builds a
 * hidden RPGBattle under the weapon dummy, with its attack taken from the level table. CastSkill
 * phase 1 checks uses and shows the launcher and its UI in place of the current weapon. Phase 2
 * fires, spends the use, invokes the finish callback and restores the weapon. InterruptSkill
 * undoes phase 1 without spending a use, and rpgPhase returns to 0 after firing or interruption.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameToolsOperator;

/// <summary>
/// Holds a model path and a battle path as plain strings.
/// </summary>
public class C_RPGPrefabInfo
{
    public string m_Model_path;
    public string m_Battle_path;
}

public class LaunchRPG : SkillComponent
{
    private int rpgPhase;
    PlayerController m_PlayerController;
    RPGBattle m_RPGBattle;

    void Awake()
    {
        m_PlayerController = GetComponent<PlayerController>();
    }

    protected override void Start()
    {
        // The icon is added only once the RPG tutorial is complete or in progress.
        if (TeachController.IsComplete(E_Teach.useRPG) || TeachController.CurTeach == E_Teach.useRPG)
            UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        base.Start();
    }

    public override void ApplySkillInfo(SkillLevelInfo m_SkillInfo)
    {
        if (m_SkillInfo is LaunchRPGInfo)
        {
            LaunchRPGInfo launchrpginfo = (LaunchRPGInfo)m_SkillInfo;
            string m_AssetBundle_name = GameStringOperator.getSubstringValue(launchrpginfo.m_RPGLauncherPrefabPath,
                                                        launchrpginfo.m_RPGLauncherPrefabPath.LastIndexOf("/") + 1);
            GameObject TestObject = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)LoadingGamePanel.E_LoadStep.effect], launchrpginfo.m_RPGLauncherPrefabPath, m_AssetBundle_name);
            // Instantiated before the load is released; the asset name is the final segment of the
            // path after the last slash.
            GameObject TheObject = Instantiate(TestObject) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(launchrpginfo.m_RPGLauncherPrefabPath, m_AssetBundle_name, null, UnloadStyleMode.ForceFalse);
            m_RPGBattle = TheObject.GetComponent<RPGBattle>();

            int rpgAttack;
            // PVP always uses the maximum PVE level constant, so attack does not depend on the
            // player's own level.
            int level = GameMode.IsPVP ? G_CONST.MAX_HERO_PVE_LEVEL : PlayerInfo.level;
            EntityAttrData.GetEntityAttr((int)EntityAttrData.EEntityAttr.RPG_ATK, level, out rpgAttack);
            m_RPGBattle.m_Attack = rpgAttack;
            m_RPGBattle.m_Range = launchrpginfo.m_Range;
            m_RPGBattle.transform.parent = m_PlayerController.weaponDummyTPS;
            m_RPGBattle.transform.localPosition = Vector3.zero;
            m_RPGBattle.transform.localRotation = Quaternion.identity;
            // Hidden after Init so the launcher appears only when phase 1 shows it.
            m_RPGBattle.Init(m_RPGBattle.gameObject);
            m_RPGBattle.gameObject.SetActive(false);
        }
    }
    public override bool CastSkill(int phase)
    {
        if (phase == 1)
        {
            // Phase 1 only checks for remaining uses; the use is spent when phase 2 fires.
            if (GameManager.Instance.GetSkillLeftUseCount(skillData) == 0)
                return false;

            if (!m_PlayerController.OnUserBattleAction(EUserBattleAction.Skill_Rpg))
                return false;

            rpgPhase = 1;
            LoadRPGModel();
            return true;
        }
        else if (phase == 2)
        {
            // Phase 2 checks neither rpgPhase nor remaining uses, so it relies on phase 1 having
            // run.
            rpgPhase = 2;
            m_RPGBattle.gameObject.SetActive(true);
            m_RPGBattle.Fire_Player();
            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);
            
            if (FinishCastHandle != null)
            {
                FinishCastHandle();
                FinishCastHandle = null;
            }
            // Called last so the weapon returns and rpgPhase resets after the shot.
            ReturnWeaponModel();
            return true;
        }

        return false;
    }

    public void LoadRPGModel()
    {
        m_RPGBattle.gameObject.SetActive(true);

        // The current weapon stays hidden while the launcher is shown; ReturnWeaponModel and
        // InterruptSkill show it again.
        UIHelper.SetVisible<WeaponBattle>(m_PlayerController.currentWeapon, false);       
        m_PlayerController.currentWeapon.HidenWeapon(false);

        UIHelper.SendMsgToUI("UIMain", "InitRPG", m_RPGBattle);

        UIHelper.SendMsgToUI("UIMain", "InitRPGUIMainVisble", true);

        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
        {
            UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, false);
        }
    }

    public void ReturnWeaponModel()
    {
        m_RPGBattle.gameObject.SetActive(false);
        UIHelper.SetVisible<UIMain_Rpg_Base>(m_RPGBattle.m_UIMain_Rpg_Base, false);
        UIHelper.SetVisible<WeaponBattle>(m_PlayerController.currentWeapon, true);

        UIHelper.SendMsgToUI("UIMain", "InitRPGUIMainVisble", false);

        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
        {
            UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, true);
        }

        // Raises an AI shot-sound event from the player after each firing.
        AISystem.Instance.OnEvent(new AIEvent(AIEventID.ShotSound, gameObject));
        rpgPhase = 0;
    }

    public override void InterruptSkill()
    {
        // Only a launcher still being aimed needs restoring; in any other phase only rpgPhase is
        // reset.
        if (rpgPhase == 1)
        {
            // reset gun gameobject
            m_RPGBattle.gameObject.SetActive(false);
            UIHelper.SetVisible<UIMain_Rpg_Base>(m_RPGBattle.m_UIMain_Rpg_Base, false);
            UIHelper.SetVisible<WeaponBattle>(m_PlayerController.currentWeapon, true);

            UIHelper.SendMsgToUI("UIMain", "InitRPGUIMainVisble", false);

            if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
            {
                UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, true);
            }
        }
        rpgPhase = 0;
    }

    /// <summary>
    /// During the RPG tutorial, brings the click hint back after 3.5 seconds if it is hidden.
    /// </summary>
    public override void RPG()
    {
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1105_UseRPG))
        {
            if (icon.m_TutorialClick.m_TutorialClickRoot.activeSelf == false)
            {
                StartCoroutine(WaitTime(3.5f));
            }
        }
    }

    IEnumerator WaitTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, true);
    }
}
