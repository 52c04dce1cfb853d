using UnityEngine;

/// <summary>
/// Invisibility: the AI drop the player from their enemy lists and his shots do not give him away
/// (PlayerController.isStealthing). Any move ends it (PlayerController.Move calls RelieveSkill).
/// </summary>
public class Stealth : SkillComponent
{
    private PlayerController playerController;

    void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    public override void ApplySkillInfo(SkillLevelInfo skillInfo)
    {
    }

    public override bool CastSkill(int phase)
    {
        if (GameManager.Instance.GetSkillLeftUseCount(skillData) <= 0 || !playerController.OnUserBattleAction(EUserBattleAction.Skill_Invisible))
            return false;

        GameManager.Instance.AddSkillUsedCount(skillData.skillID);
        RefreshSkillIcon(1);

        playerController.isStealthing = true;
        AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitStealth, gameObject));

        if (FinishCastHandle != null) { FinishCastHandle(); FinishCastHandle = null; }
        return true;
    }

    public void RelieveSkill()
    {
        playerController.isStealthing = false;
    }
}
