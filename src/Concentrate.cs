/*
 * Slows the game speed and sound pitch to 0.1 for a timed window that the player can switch on and
 * off across casts. CastSkill spends one use only when no charge is in progress, then toggles the
 * component's enabled flag. ApplySkill slows the game when it is enabled, and OnDisable restores
 * normal speed and pitch. Update runs only while the component is enabled and drains the remaining
 * time. When the time runs out, Update clears the charge and invokes FinishCastHandle if one is
 * set.
 */
using UnityEngine;

public class Concentrate : SkillComponent
{
    [HideInInspector]
    public float duration;
    [HideInInspector]
    public float remainDuration;
    int curUse;

    protected override void Start()
    {
        UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        base.Start();
        // Starting disabled keeps Update from draining time before the first cast.
        enabled = false;
    }

    public override void ApplySkillInfo(SkillLevelInfo skillInfo)
    {
        ConcentrateInfo generic = (ConcentrateInfo)skillInfo;
        duration = generic.duration;
        remainDuration = duration;
    }

    public override bool CastSkill(int phase)
    {
        // curUse > 0 lets a paused charge be resumed even when no uses remain.
        if (GameManager.Instance.GetSkillLeftUseCount(skillData) > 0 || curUse > 0)
        {
            if (curUse == 0)
            {
                if (!PlayerController.Instance.OnUserBattleAction(EUserBattleAction.Skill_SpeedDown))
                    return false;

                remainDuration = duration;
                GameManager.Instance.AddSkillUsedCount(skillData.skillID);
                RefreshSkillIcon(1);
                curUse = 1;
            }

            // A second cast while active switches the slowdown off but keeps remainDuration and
            // curUse, so the next cast resumes the same charge.
            if (!enabled)
            {
                if (remainDuration > 0)
                    enabled = true;
            }
            else
                enabled = false;

            if (enabled)
                ApplySkill();

            return true;
        }

        return false;
    }

    void ApplySkill()
    {
        if (GameManager.Instance != null)
        {
            GameManager.SetGameSpeed(0.1f);
            SoundManager.SetPitch(0.1f);
        }
    }

    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.RecoverGameSpeed();
            SoundManager.SetPitch(1.0f);
        }
    }

    void Update()
    {
        if (!GameManager.isPause)
        {
            remainDuration -= Time.deltaTime;

            // updateIcon
            if (icon != null && skillData != null)
            {
                // This is the fill ratio; for example, 2.5 of 5 seconds left gives 0.5.
                icon.UpdateSkillValue(remainDuration / duration);
            }

            if (remainDuration <= 0)
            {
                remainDuration = 0;
                curUse = 0;
                if (FinishCastHandle != null)
                {
                    FinishCastHandle();
                    FinishCastHandle = null;
                }

                enabled = false;
            }
        }
    }
}
