/*
 * Base class for player skills: ApplySkillInfo reads level data, CastSkill reports whether a cast
 * was accepted, and subclasses invoke FinishCastHandle when a cast completes. The remaining
 * virtual hooks do nothing by default.
 */
using UnityEngine;
using GameToolsOperator;

public abstract class SkillComponent : MonoBehaviour
{
    [HideInInspector]
    public SkillData skillData;
    [HideInInspector]
    public Callback FinishCastHandle;
    [HideInInspector]
    public UISkillIcon icon;

    protected virtual void Start()
    {
        RefreshSkillIcon(0);
    }

    public abstract void ApplySkillInfo(SkillLevelInfo skillInfo);

    public abstract bool CastSkill(int phase);

    /// <summary>
    /// Reason 0 refreshes the use count only; reason 1, passed after a use is spent, also resets
    /// the cooldown display. Both icon and skillData must be set.
    /// </summary>
    public virtual void RefreshSkillIcon(int reason)
    {
        if (icon != null && skillData != null)
        {
            icon.UpdateSkillUseTimes(GameManager.Instance.GetSkillLeftUseCount(skillData));
            if (reason == 1)
                icon.ResetCD();
        }
    }

    public virtual void InterruptSkill()
    {

    }

    public virtual void NeedHelp(float cur_hp_rate)
    {
    }

    public virtual void Grenade()
    {

    }

    public virtual void RPG()
    {

    }

    public virtual void MaxArmor()
    {

    }

    public virtual void MaxStrong()
    {

    }
    public virtual void DefensiveArmor()
    {

    }

    public virtual void UAV()
    {

    }
}
