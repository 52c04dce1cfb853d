/*
 * Implements a timed defence buff skill. ApplySkillInfo reads the duration, a boost fraction and
 * an effect prefab. A cast that has uses left and is accepted by PlayerController runs
 * StartDefensiveArmor, which raises CharacterAttribute.defence by the fraction, sets the PVP
 * defence rate, spawns the effect and starts FinishedDefensiveArmor. That coroutine restores the
 * saved defence and rate and destroys the effect once the duration has passed, and m_Defence
 * carries the saved value between the two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sk_DefensiveArmor : SkillComponent
{
    #region Properties 
    private PlayerController m_PlayerController;
    private CharacterAttribute m_CharacterAttribute;
    #endregion

    #region Fields
    private float m_Duration;
    private float m_Proceed;
    private GameObject m_EffectPrefab;
    /// <summary>
    /// Defence before the boost. FinishedDefensiveArmor writes it back as an absolute value, so any
    /// change made to defence during the buff is overwritten.
    /// </summary>
    private int m_Defence;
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
        if (m_SkillInfo is DefensiveArmor)
        {
            DefensiveArmor m_DefensiveArmor = (DefensiveArmor)m_SkillInfo;
            m_Duration = m_DefensiveArmor.duration;
            m_Proceed = m_DefensiveArmor.proceed;

            if (!string.IsNullOrEmpty(m_DefensiveArmor.effectPrefabPath))
            {
                m_EffectPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[(int)GameResConfig.AssetFoldList.SKILLFX], m_DefensiveArmor.effectPrefabPath, GameToolsOperator.GameStringOperator.getSubstringValue(m_DefensiveArmor.effectPrefabPath, m_DefensiveArmor.effectPrefabPath.LastIndexOf("/") + 1));
                // On a failed load the error is logged and m_EffectPrefab stays null, so every
                // later cast skips the effect, the boost and the timer.
                if (m_EffectPrefab == null)
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File Is None<{0}>", m_DefensiveArmor.effectPrefabPath));
                    return;
                }
                else
                {
                    this.m_EffectPrefabAssetName = m_DefensiveArmor.effectPrefabPath;
                }
            }
        }
    }

    public override bool CastSkill(int phase)
    {
        if (GameManager.Instance.GetSkillLeftUseCount(skillData) > 0)
        {
            // Without a PlayerController the method still returns true, but the buff is not
            // started.
            if (m_PlayerController != null)
            {
                if (!m_PlayerController.OnUserBattleAction(EUserBattleAction.DefensiveArmor))
                {
                    return false;
                }
                else
                {
                    StartDefensiveArmor();
                }
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public void StartDefensiveArmor()
    {
        if (m_CharacterAttribute != null && m_CharacterAttribute.isAlive)
        {
            // The use is counted and the icon refreshed before the effect prefab is checked, so a
            // cast without an effect prefab still uses a charge.
            GameManager.Instance.AddSkillUsedCount(skillData.skillID);
            RefreshSkillIcon(1);

            if (GameMode.IsPVP)
            {
                // Example: a proceed of 0.25 gives a rate of 1.25, which FinishedDefensiveArmor
                // resets to 1.
                RTGame.hero_role_info.defence_rate = 1 + m_Proceed;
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

                if (m_CharacterAttribute != null)
                {
                    m_Defence = m_CharacterAttribute.defence;
                    // Zero or negative defence gets no boost and returns here, skipping the UI,
                    // FinishCastHandle and the timed restore below.
                    if (m_Defence > 0)
                    {
                        // Example: defence 200 with proceed 0.25 adds (int)50 to reach 250. The
                        // int cast truncates, so defence 3 with 0.25 adds nothing.
                        m_CharacterAttribute.defence += (int)(m_CharacterAttribute.defence * m_Proceed);
                    }
                    else
                        return;
                }

                if (UIMain.m_UIMain != null)
                {
                    // Shown as a whole percent, so 0.25 becomes 25.
                    UIMain.m_UIMain.m_Number = (int)(m_Proceed * 100f);
                    UIMain.m_UIMain.ShowDefensiveArmor();
                }

                if (FinishCastHandle != null) { FinishCastHandle(); FinishCastHandle = null; }
                StartCoroutine(FinishedDefensiveArmor(m_Duration, m_Effect));
            }
        }
    }

    IEnumerator FinishedDefensiveArmor(float m_Duration, GameObject m_Effect)
    {
        // WaitForSeconds counts scaled game time, so a lowered timeScale stretches the buff.
        yield return new WaitForSeconds(m_Duration);
        m_CharacterAttribute.defence = m_Defence;
        if (GameMode.IsPVP)
        {
            RTGame.hero_role_info.defence_rate = 1;
        }

        Destroy(m_Effect);
    }

    public override void DefensiveArmor()
    {

    }
}
