using UnityEngine;

/// <summary>
/// The player's skills. Start adds one SkillComponent per equipped skill, chosen by the class of the
/// skill's level info (FirstAidKitInfo -> FirstAidKit, LaunchRocketInfo -> LaunchRocket, UAV ->
/// Sk_UAV, MaxArmor -> Sk_MaxArmor ...), then the battle UI's calls are passed on to them.
/// </summary>
public class SkillManager : MonoBehaviour
{
    void Start()
    {
        foreach (SkillData skillData in PlayerInfo_Skill.dictSkillDatas.Values)
        {
            SkillLevelInfo levelInfo;
            if (skillData.slot < 0 || !PlayerInfo_Skill.GetSkillLevelInfo(skillData.skillID, skillData.skillLevel, out levelInfo))
                continue;

            string infoName = levelInfo.GetType().Name;
            System.Type type = System.Type.GetType(infoName.EndsWith("Info") ? infoName.Substring(0, infoName.Length - 4) : "Sk_" + infoName);
            if (type == null || !typeof(SkillComponent).IsAssignableFrom(type))
                continue;

            SkillComponent skill = GetComponent(type) as SkillComponent;
            if (skill == null)
                skill = (SkillComponent)gameObject.AddComponent(type);
            skill.skillData = skillData;
            skill.ApplySkillInfo(levelInfo);
        }
    }

    /// <summary>
    /// The skill component of that class name, or null.
    /// </summary>
    public SkillComponent GetSkillComponent(string name)
    {
        foreach (SkillComponent skill in GetComponents<SkillComponent>())
        {
            if (skill.GetType().Name == name)
                return skill;
        }
        return null;
    }

    /// <summary>
    /// Starts (phase 1) the skill with that id; finishHandle runs once the skill has been cast.
    /// </summary>
    public bool CastSkill(int skillID, Callback finishHandle)
    {
        foreach (SkillComponent skill in GetComponents<SkillComponent>())
        {
            if (skill.skillData != null && skill.skillData.skillID == skillID)
            {
                skill.FinishCastHandle = finishHandle;
                return skill.CastSkill(1);
            }
        }
        return false;
    }

    public void InterruptSkill()
    {
        foreach (SkillComponent skill in GetComponents<SkillComponent>())
            skill.InterruptSkill();
    }

    public void NeedHelp(float cur_hp_rate)
    {
        foreach (SkillComponent skill in GetComponents<SkillComponent>())
            skill.NeedHelp(cur_hp_rate);
    }

    public void Grenade()
    {
        foreach (SkillComponent skill in GetComponents<SkillComponent>())
            skill.Grenade();
    }

    public void RPG()
    {
        foreach (SkillComponent skill in GetComponents<SkillComponent>())
            skill.RPG();
    }
}
