/*
 * Implements a timed max-armor mode for every weapon the player holds. ApplySkillInfo reads the
 * duration and an effect prefab. A cast that has uses left and is accepted by PlayerController
 * runs StartMaxArmor, which flags each WeaponBattle and the player, records an end time and
 * rebuilds each weapon's gun UI. FinishedMaxArmor clears the flags after the duration, puts the
 * gun UI into its ended state and destroys the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sk_MaxArmor : SkillComponent
{
    #region Properties 
    private PlayerController m_PlayerController;
    private CharacterAttribute m_CharacterAttribute;

    private UIMain_Gun_Base m_UIMainGunBase;
    #endregion

    #region Fields
    private float m_Duration;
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

    // Update is called once per frame
    void Update()
    {
    }

    public override void ApplySkillInfo(SkillLevelInfo m_SkillInfo)
    {
        // Other SkillLevelInfo types are ignored and leave every field untouched.
        if (m_SkillInfo is MaxArmor)
        {
            MaxArmor m_MaxArmor = (MaxArmor)m_SkillInfo;
            m_Duration = m_MaxArmor.duration;

            if (!string.IsNullOrEmpty(m_MaxArmor.effectPrefabPath))
            {
                m_EffectPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], m_MaxArmor.effectPrefabPath, GameToolsOperator.GameStringOperator.getSubstringValue(m_MaxArmor.effectPrefabPath, m_MaxArmor.effectPrefabPath.LastIndexOf("/") + 1));
                // On a failed load m_EffectPrefab stays null, and StartMaxArmor then only counts
                // the use and refreshes the icon.
                if (m_EffectPrefab == null)
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File Is None<{0}>", m_MaxArmor.effectPrefabPath));
                    return;
                }
                else
                {
                    this.m_EffectPrefabAssetName = m_MaxArmor.effectPrefabPath;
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
                if (!m_PlayerController.OnUserBattleAction(EUserBattleAction.MaxArmor))
                {
                    return false;
                }
                else
                {
                    StartMaxArmor();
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

    private void StartMaxArmor()
    {
        if (m_CharacterAttribute != null && m_CharacterAttribute.isAlive)
        {
            // Counted before the prefab check, so a cast without an effect prefab still uses a
            // charge.
            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);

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

                // Each entry in weapons must be a WeaponBattle, or the cast throws. The player
                // flag and end time are set inside the loop, so with an empty weapon list they
                // stay unchanged.
                for (int m_Index = 0; m_Index < m_PlayerController.weapons.Count; m_Index++)
                {
                    WeaponBattle m_WB = (WeaponBattle)m_PlayerController.weapons[m_Index];
                    m_WB.m_IsMaxArmor = true;
                    // The end time uses the unscaled realtimeSinceStartup clock, so a duration of
                    // 10 cast at 120 s gives 130. The coroutine below waits on scaled time
                    // instead.
                    m_PlayerController.m_MaxArmorDuration = m_Duration + Time.realtimeSinceStartup;
                    m_PlayerController.m_IsMaxArmor = true;
                    // Init is rerun so the gun UI reflects the new flag.
                    m_WB.m_UIMain_Gun_Base.Init(m_WB, UIMain.m_UIMain);
                }

                if (FinishCastHandle != null) { FinishCastHandle(); FinishCastHandle = null; }
                StartCoroutine(FinishedMaxArmor(m_Duration, m_Effect));
            }
        }
    }

    IEnumerator FinishedMaxArmor(float m_Duration, GameObject m_Effect)
    {
        // Waits on scaled game time.
        yield return new WaitForSeconds(m_Duration);

        for (int m_Index = 0; m_Index < m_PlayerController.weapons.Count; m_Index++)
        {
            WeaponBattle m_WB = (WeaponBattle)m_PlayerController.weapons[m_Index];
            m_WB.m_IsMaxArmor = false;
            m_PlayerController.m_IsMaxArmor = false;
            // The timer label is hidden, the mode is marked over and the skill time is set to -1
            // before Init, so the rebuilt UI sees the ended state.
            UIHelper.SetVisible<UILabel>(m_WB.m_UIMain_Gun_Base.m_Time, false);
            m_WB.m_UIMain_Gun_Base.m_IsMaxArmorOver = true;
            m_WB.m_UIMain_Gun_Base.m_SkillTime = -1;
            m_WB.m_UIMain_Gun_Base.Init(m_WB, UIMain.m_UIMain);
        }

        Destroy(m_Effect);
    }

    public override void MaxArmor()
    {

    }
}
