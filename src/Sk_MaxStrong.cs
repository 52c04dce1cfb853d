/*
 * Implements a timed fire-power boost for every weapon the player holds. ApplySkillInfo reads the
 * duration, a boost fraction and an effect prefab. A cast that has uses left and is accepted by
 * PlayerController runs StartMaxStrong, which sets the PVP fire rate, gives each WeaponBattle the
 * flag and fraction, and shows the percentage in the gun info UI. FinishedMaxStrong clears the
 * weapon flags and fraction, resets the PVP rate and destroys the effect after the duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sk_MaxStrong : SkillComponent
{
    #region Properties 
    private PlayerController m_PlayerController;
    private CharacterAttribute m_CharacterAttribute;
    #endregion

    #region Fields
    private float m_Duration;
    private float m_Proceed;
    private GameObject m_EffectPrefab;
    #endregion

    #region Private Fields
    private string m_EffectPrefabAssetName = string.Empty;
    #endregion

    #region Init
    void Awake()
    {
        m_CharacterAttribute = GetComponent<CharacterAttribute>();
        m_PlayerController = GetComponent<PlayerController>();
    }

    protected override void Start()
    {
        UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        base.Start();
    }
    #endregion

    public override void ApplySkillInfo(SkillLevelInfo m_SkillInfo)
    {
        // Other SkillLevelInfo types are ignored and leave every field untouched.
        if (m_SkillInfo is MaxStrong)
        {
            MaxStrong m_MaxStrong = (MaxStrong)m_SkillInfo;
            m_Duration = m_MaxStrong.duration;
            m_Proceed = m_MaxStrong.proceed;

            if (!string.IsNullOrEmpty(m_MaxStrong.effectPrefabPath))
            {
                m_EffectPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], m_MaxStrong.effectPrefabPath, GameToolsOperator.GameStringOperator.getSubstringValue(m_MaxStrong.effectPrefabPath, m_MaxStrong.effectPrefabPath.LastIndexOf("/") + 1));
                // On a failed load m_EffectPrefab stays null, and StartMaxStrong then only counts
                // the use, refreshes the icon and sets the PVP rate.
                if (m_EffectPrefab == null)
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File Is None<{0}>", m_MaxStrong.effectPrefabPath));
                    return;
                }
                else
                {
                    this.m_EffectPrefabAssetName = m_MaxStrong.effectPrefabPath;
                }
            }
        }
    }

    public override bool CastSkill(int phase)
    {
        if (GameManager.Instance.GetSkillLeftUseCount(skillData) > 0)
        {
            // Also returns true when there is no PlayerController, though nothing is started then.
            if (m_PlayerController != null)
            {
                if (!m_PlayerController.OnUserBattleAction(EUserBattleAction.MaxStrong))
                {
                    return false;
                }
                else
                {
                    StartMaxStrong();
                }
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public void StartMaxStrong()
    {
        if (m_CharacterAttribute != null && m_CharacterAttribute.isAlive)
        {
            // Counted before the prefab check, so a cast without an effect prefab still uses a
            // charge.
            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);

            if (GameMode.IsPVP)
            {
                // Example: a proceed of 0.3 gives a fire rate of 1.3, which FinishedMaxStrong
                // resets to 1.
                RTGame.hero_role_info.fire_rate = 1 + m_Proceed;
            }

            if (m_EffectPrefab != null)
            {
                GameObject m_Effect = (GameObject)GameObject.Instantiate(m_EffectPrefab);
                //寄存使用后资源缓存，会出现底层在使用前文件名后当次的资源信息，此时的资源信息会被覆盖。
                SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(m_EffectPrefabAssetName, GameToolsOperator.GameStringOperator.getSubstringValue(m_EffectPrefabAssetName, m_EffectPrefabAssetName.LastIndexOf("/") + 1), null, UnloadStyleMode.ForceFalse);
                if (m_Effect != null)
                {
                    // The effect is spawned hidden and parented to this object at its origin, so
                    // it follows the player.
                    UIHelper.SetVisible(m_Effect, false);
                    m_Effect.transform.parent = this.transform;
                    m_Effect.transform.localPosition = Vector3.zero;
                }

                // Each weapon gets the flag and the boost fraction. The gun-info number and
                // ShowMaxStrong are repeated once per weapon and do not run at all with an empty
                // weapon list.
                for (int m_Index = 0; m_Index < m_PlayerController.weapons.Count; m_Index++)
                {
                    WeaponBattle m_WB = (WeaponBattle)m_PlayerController.weapons[m_Index];
                    m_WB.m_IsMaxStrong = true;
                    m_WB.m_Proceed = m_Proceed;
                    // Shown as a whole percent, so 0.3 becomes 30.
                    UIMain.m_UIMain.m_UIMain_GunInfo.m_Number = (int)(m_Proceed * 100f);
                    UIMain.m_UIMain.m_UIMain_GunInfo.ShowMaxStrong();
                }

                if (FinishCastHandle != null) { FinishCastHandle(); FinishCastHandle = null; }
                StartCoroutine(FinishedMaxStrong(m_Duration, m_Effect));
            }
        }
    }

    IEnumerator FinishedMaxStrong(float m_Duration, GameObject m_Effect)
    {
        // Waits on scaled game time.
        yield return new WaitForSeconds(m_Duration);

        for (int m_Index = 0; m_Index < m_PlayerController.weapons.Count; m_Index++)
        {
            WeaponBattle m_WB = (WeaponBattle)m_PlayerController.weapons[m_Index];
            m_WB.m_IsMaxStrong = false;
            // The fraction returns to 0 together with the flag.
            m_WB.m_Proceed = 0;
        }

        if (GameMode.IsPVP)
        {
            RTGame.hero_role_info.fire_rate = 1;
        }
        Destroy(m_Effect);
    }

    public override void MaxStrong()
    {

    }
}
