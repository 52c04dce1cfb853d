/*
 * Implements a skill that summons a UAV for a fixed time. Start adds the skill icon only once the
 * UAV teaching step is current or complete. ApplySkillInfo keeps the skill info and loads an
 * effect prefab and a UAV prefab, and both must load for a cast to spawn anything. StartUAV places
 * the effect at a fixed offset behind and above the player, spawns the UAV and starts two
 * coroutines. CreatUAV sets the UAV's level after 0.9 s and moves it to that offset, and
 * FinishedUAV marks its AI controller timed out after the duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sk_UAV : SkillComponent
{
    #region Properties 
    private PlayerController m_PlayerController;
    private CharacterAttribute m_CharacterAttribute;

    private UIMain_Gun_Base m_UIMainGunBase;
    #endregion

    #region Fields
    private float m_Duration;
    private GameObject m_EffectPrefab;
    private GameObject m_UAVPrefab;
    /// <summary>
    /// Kept so that CreatUAV can read the skill level when the UAV is placed.
    /// </summary>
    private UAV m_UAVSkillInfo;
    #endregion

    #region Private Fields
    private string m_EffectPrefabAssetName = string.Empty;
    private string m_UAVPrefabAssetName = string.Empty;
    #endregion

    #region Init
    void Awake()
    {
        m_CharacterAttribute = GetComponent<CharacterAttribute>();
        m_PlayerController = GetComponent<PlayerController>();
    }

    protected override void Start()
    {
        if (TeachController.IsComplete(E_Teach.useUAV) || TeachController.CurTeach == E_Teach.useUAV)
        {
            UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        }
        base.Start();
    }
    #endregion

    public override void ApplySkillInfo(SkillLevelInfo m_SkillInfo)
    {
        // Other SkillLevelInfo types are ignored and leave every field untouched.
        if (m_SkillInfo is UAV)
        {
            UAV m_UAV = (UAV)m_SkillInfo;
            m_UAVSkillInfo = m_UAV;
            m_Duration = m_UAV.duration;

            if (!string.IsNullOrEmpty(m_UAV.effectPrefabPath))
            {
                m_EffectPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], m_UAV.effectPrefabPath, GameToolsOperator.GameStringOperator.getSubstringValue(m_UAV.effectPrefabPath, m_UAV.effectPrefabPath.LastIndexOf("/") + 1));
                // Returning on a failed effect load also skips loading the UAV prefab, so later
                // casts spawn nothing.
                if (m_EffectPrefab == null)
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File Is None<{0}>", m_UAV.effectPrefabPath));
                    return;
                }
                else
                {
                    this.m_EffectPrefabAssetName = m_UAV.effectPrefabPath;
                }
            }

            if (!string.IsNullOrEmpty(m_UAV.UAVPrefabPath))
            {
                m_UAVPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], m_UAV.UAVPrefabPath, GameToolsOperator.GameStringOperator.getSubstringValue(m_UAV.UAVPrefabPath, m_UAV.UAVPrefabPath.LastIndexOf("/") + 1));
                // On a failed UAV load m_UAVPrefab stays null, and casts then spawn nothing.
                if (m_UAVPrefab == null)
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File Is None<{0}>", m_UAV.UAVPrefabPath));
                    return;
                }
                else
                {
                    this.m_UAVPrefabAssetName = m_UAV.UAVPrefabPath;
                }
            }
        }
    }

    public override bool CastSkill(int phase)
    {
        if (GameManager.Instance.GetSkillLeftUseCount(skillData) > 0)
        {
            if (m_PlayerController != null)
            {
                if (!m_PlayerController.OnUserBattleAction(EUserBattleAction.UAV))
                {
                    return false;
                }
                else
                {
                    StartUAV();
                }
            }

            // Also returns true when there is no PlayerController, though nothing is started then.
            return true;
        }
        else
        {
            return false;
        }
    }

    private void StartUAV()
    {
        if (m_CharacterAttribute != null && m_CharacterAttribute.isAlive)
        {
            // Counted before the prefab check, so a cast with a missing prefab still uses a
            // charge.
            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);

            // Both prefabs are required; if either is missing, nothing is spawned and
            // FinishCastHandle is not called.
            if (m_EffectPrefab != null && m_UAVPrefab != null)
            {
                AIControllerUAV m_AIControllerUAV                                                                       = null;
                GameObject m_Effect                                                                                     = (GameObject)GameObject.Instantiate(m_EffectPrefab);

                //寄存使用后资源缓存，会出现底层在使用前文件名后当次的资源信息，此时的资源信息会被覆盖。
                SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(m_EffectPrefabAssetName, GameToolsOperator.GameStringOperator.getSubstringValue(m_EffectPrefabAssetName, m_EffectPrefabAssetName.LastIndexOf("/") + 1), null, UnloadStyleMode.ForceFalse);

                if (m_Effect != null)
                {
                    // Parenting, setting the local offset and then unparenting turns (0.07, 2.5,
                    // -5.84) in the player's space into a world position. Clearing the parent
                    // keeps that world position, so the effect stays put instead of following the
                    // player.
                    m_Effect.transform.parent                                                                           = this.transform;
                    m_Effect.transform.localPosition                                                                    = new Vector3(0.07f, 2.5f, -5.84f);
                    m_Effect.transform.parent                                                                           = null;

                    // Spawned at the prefab's own position; CreatUAV moves it to the offset 0.9 s
                    // later.
                    GameObject m_UAV                                                                                    = (GameObject)GameObject.Instantiate(m_UAVPrefab);

                    //寄存使用后资源缓存，会出现底层在使用前文件名后当次的资源信息，此时的资源信息会被覆盖。
                    SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(m_UAVPrefabAssetName, GameToolsOperator.GameStringOperator.getSubstringValue(m_UAVPrefabAssetName, m_UAVPrefabAssetName.LastIndexOf("/") + 1), null, UnloadStyleMode.ForceFalse);
                    if (m_UAV != null)
                    {
                        // If the UAV has no AIControllerUAV this is null, and no timeout coroutine
                        // is started below.
                        m_AIControllerUAV                                                                               = m_UAV.GetComponent<AIControllerUAV>();
                        StartCoroutine(CreatUAV(0.9f, m_UAV, m_AIControllerUAV));
                    }
                }

                // Runs whether or not a UAV was spawned, as long as both prefabs exist.
                if (FinishCastHandle != null) { FinishCastHandle(); FinishCastHandle = null; }

                if (m_AIControllerUAV != null)
                {
                    // The duration counts from the cast, not from the 0.9 s placement. With a
                    // duration of 20, the UAV sits at the offset for about 19.1 s before
                    // m_IsTimeOut is set.
                    StartCoroutine(FinishedUAV(m_Duration, m_AIControllerUAV));
                }
            }
        }
    }

    IEnumerator FinishedUAV(float m_Duration, AIControllerUAV m_AIControllerUAV)
    {
        yield return new WaitForSeconds(m_Duration);
        // Only sets the flag on the controller; nothing else is done here.
        m_AIControllerUAV.m_IsTimeOut = true;
    }

    IEnumerator CreatUAV(float m_Time, GameObject m_UAV, AIControllerUAV m_AIControllerUAV)
    {
        yield return new WaitForSeconds(m_Time);
        // Requires an AICharacterAttributeSmart on the UAV; the skill level is applied through an
        // int cast.
        AICharacterAttributeSmart m_AICharacterAttri                                                                    = m_UAV.GetComponent<AICharacterAttributeSmart>();
        m_AICharacterAttri.entity_level                                                                                 = (int)m_UAVSkillInfo.m_Level;
        // Uses the same parent, offset and unparent placement as the effect, but with the player's
        // pose at this moment rather than at cast time.
        m_UAV.transform.parent                                                                                          = this.transform;
        m_UAV.transform.localPosition                                                                                   = new Vector3(0.07f, 2.5f, -5.84f);
        m_UAV.transform.parent                                                                                          = null;
    }

    public override void UAV()
    {

    }
}
