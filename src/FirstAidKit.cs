/*
 * Heals the player by a configured rate when cast, showing a short visual effect outside PVP.
 * CastSkill checks remaining uses and the player controller's approval. Injected then spends the
 * use, finishes the cast callback and updates the medical tutorial. In PVP the heal goes through
 * RTData at once. Otherwise FinishInjection applies it after half a second, provided the player is
 * still alive and not at full health.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameToolsOperator;

public class FirstAidKit : SkillComponent
{
    /// <summary>
    /// Rate taken from the level info and applied outside PVP by FinishInjection.
    /// </summary>
    private int mHealth_rate;
    CharacterAttribute characterAttribute;
    PlayerController playerController;
    GameObject effectPrefab;
    GameObject injectorObject;

    private string effectPrefabAssetName = string.Empty;

    void Awake()
    {
        characterAttribute = GetComponent<CharacterAttribute>();
        playerController = GetComponent<PlayerController>();
    }

    protected override void Start()
    {
        UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        base.Start();
    }

    public override void ApplySkillInfo(SkillLevelInfo skillInfo)
    {
        if (skillInfo is FirstAidKitInfo)
        {
            FirstAidKitInfo generic = (FirstAidKitInfo)skillInfo;
            mHealth_rate = generic.health_rate;

            // A failed effect load returns early, which skips the injector prefab as well.
            if (!string.IsNullOrEmpty(generic.effectPrefabPath))
            {
                effectPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(
                    SingletonClass<GameResConfig>.instance.assetFoldList[(int)LoadingGamePanel.E_LoadStep.effect],
                    generic.effectPrefabPath,
                    GameStringOperator.getSubstringValue(generic.effectPrefabPath,generic.effectPrefabPath.LastIndexOf("/") + 1));
                if (effectPrefab == null)
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(GameStringOperator.getFormatStringValue("File is None<{0}>", generic.effectPrefabPath));
                    return;
                }

                // The full path is kept so Injected can rebuild the asset name when releasing the
                // load.
                effectPrefabAssetName = generic.effectPrefabPath;
            }

            if (!string.IsNullOrEmpty(generic.injectorPrefabPath))
            {
                string assetName = GameStringOperator.getSubstringValue(generic.injectorPrefabPath,generic.injectorPrefabPath.LastIndexOf("/") + 1);
                GameObject gameobject = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(
                    SingletonClass<GameResConfig>.instance.assetFoldList[(int)LoadingGamePanel.E_LoadStep.effect],
                   generic.injectorPrefabPath,assetName);
                if (playerController != null && gameobject != null)
                {
                    // The injector is created once per ApplySkillInfo and then hidden;
                    // FinishInjection also hides it.
                    injectorObject = Instantiate(gameobject) as GameObject;

                    SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(generic.injectorPrefabPath, assetName, null, UnloadStyleMode.ForceFalse);
                    if (injectorObject != null)
                    {
                        injectorObject.transform.localPosition = Vector3.zero;
                        injectorObject.transform.localRotation = Quaternion.identity;
                        injectorObject.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public override bool CastSkill(int phase)
    {
        // Without a PlayerController the method returns true but neither heals nor spends a use.
        if (GameManager.Instance.GetSkillLeftUseCount(skillData) > 0)
        {
            if (playerController != null)
            {
                if (!playerController.OnUserBattleAction(EUserBattleAction.Skill_Heal))
                    return false;

                Injected();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing if the player is dead or has no CharacterAttribute; the use is spent only on
    /// this path.
    /// </summary>
    void Injected()
    {
        if (characterAttribute != null && characterAttribute.isAlive)
        {
            if (GameMode.IsPVP)
            {
                SkillLevelInfo levelInfo;
                // PVP reads health_rate afresh from the level info for the skill's current level
                // instead of using mHealth_rate. For example, a health_rate of 30 is passed to
                // Heal as 0.3.
                PlayerInfo_Skill.GetSkillLevelInfo(skillData.skillID, skillData.skillLevel, out levelInfo);

                FirstAidKitInfo generic = (FirstAidKitInfo)levelInfo;
                RTData.Instance.Heal(RTData.Instance.playerUniqueId, generic.health_rate / 100.0f);
            }

            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);

            // The visual effect is skipped in PVP; otherwise it is destroyed after 2 seconds.
            if (!GameMode.IsPVP && effectPrefab != null)
            {
                GameObject obj = Instantiate(effectPrefab) as GameObject;
                SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(
                    effectPrefabAssetName,
                    GameStringOperator.getSubstringValue(effectPrefabAssetName,effectPrefabAssetName.LastIndexOf("/") + 1),
                    null, UnloadStyleMode.ForceFalse);

                if (obj != null)
                {
                    obj.transform.parent = transform;
                    obj.transform.localPosition = Vector3.zero;
                    Destroy(obj, 2.0f);
                }
            }

            // Invoked at most once per assignment, since it is cleared after use.
            if (FinishCastHandle != null)
            {
                FinishCastHandle();
                FinishCastHandle = null;
            }

            // The first use marks the medical tutorial finished and hides its click hint.
            if (!PlayerInfo_Tutorial.IsTutorialFinished(TutorialType.Tutorial_2101_UseMedical, 1))
            {
                PlayerInfo_Tutorial.UpdateTutorialFinished(TutorialType.Tutorial_2101_UseMedical);
                UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, false);
            }
            // Runs in both modes, but only the non-PVP branch of FinishInjection heals, so PVP is
            // not healed twice.
            StartCoroutine(FinishInjection(0.5f));
        }
    }
    IEnumerator FinishInjection(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Conditions are rechecked after the delay, so dying or reaching full health in the
        // meantime cancels the heal.
        if (!GameMode.IsPVP && characterAttribute != null && characterAttribute.isAlive && !characterAttribute.isMaxHealthPoint)
        {
            characterAttribute.ApplyHeal_ByRate(mHealth_rate);
        }
        
        if (injectorObject != null)
            injectorObject.SetActive(false);

    }

    /// <summary>
    /// Shows the tutorial click hint if it is hidden; cur_hp_rate does not affect the result.
    /// </summary>
    public override void NeedHelp(float cur_hp_rate)
    {
        if (icon.m_TutorialClick.m_TutorialClickRoot.activeSelf == false)
        {
            UIHelper.SetVisible(icon.m_TutorialClick.m_TutorialClickRoot, true);
        }
    }
}
