/*
 * Tracks per-skill state keyed by skill ID: level, unlock flag, slot and use count. OnInitDocData
 * seeds entries from E_SKILL.enum_id_list, Add and Sub change use counts, Slot reassigns slots,
 * and OnStoryLevelPassed unlocks a locked entry whose unlock level matches the passed story level.
 */
using System.Collections.Generic;

namespace LS
{
    public class LSSkillModuleData : LSModuleDataBase
    {
        public Dictionary<int, SkillData> dictSkills = new Dictionary<int, SkillData>(4);

        public LSSkillModuleData()
        { }

        public void OnInitDocData()
        {
            // slot advances for every ID with skill info, even ones already present, so slots
            // follow list order: if the second found skill already exists, the third still gets
            // slot 2.
            int slot = 0;
            foreach (int skillID in E_SKILL.enum_id_list)
            {
                SkillInfo skillInfo = null;
                if (PlayerInfo_Skill.GetSkillInfo(skillID, out skillInfo))
                {
                    if (!dictSkills.ContainsKey(skillID))
                    {
                        // An unlock level of 0 unlocks the skill without checking story progress.
                        dictSkills[skillID] = newSkill(skillID, skillInfo.unLockLevel == 0 ? true :
                            LSStoryLevelModule.Inst.IsPassed(skillInfo.unLockLevel));
                        dictSkills[skillID].slot = slot;
                    }

                    slot++;
                }
            }
        }

        private SkillData newSkill(int skillID, bool isUnlock)
        {
            SkillData skill = new SkillData(skillID);
            skill.skillLevel = 1;
            skill.isUnlock = isUnlock;
            // Starts at -1; only OnInitDocData assigns a real slot afterwards, so skills created
            // through Add keep -1.
            skill.slot = -1;
            skill.useTimes = 0;
            return skill;
        }

        public void Add(int skillID, int item_number)
        {
            if (dictSkills.ContainsKey(skillID))
            {
                dictSkills[skillID].useTimes += item_number;
            }
            else
            {
                SkillInfo skillInfo = null;
                PlayerInfo_Skill.GetSkillInfo(skillID, out skillInfo);
                // A new entry starts at useTimes 0, so item_number is not counted on the first
                // call: Add(5,3) then Add(5,2) gives 2.
                dictSkills[skillID] = newSkill(skillID, LSStoryLevelModule.Inst.IsPassed(skillInfo.unLockLevel));
            }
        }

        public void Sub(int skillID, int item_number)
        {
            if (dictSkills.ContainsKey(skillID))
            {
                dictSkills[skillID].useTimes -= item_number;
                // Clamps at zero: useTimes 2 minus 5 becomes 0. Unknown IDs are ignored.
                if (dictSkills[skillID].useTimes < 0)
                {
                    dictSkills[skillID].useTimes = 0;
                }
            }
        }

        public void Slot(int skillID, int slot)
        {
            if (dictSkills.ContainsKey(skillID))
            {
                dictSkills[skillID].slot = slot;
            }
        }

        public void OnStoryLevelPassed(int story_level)
        {
            foreach (KeyValuePair<int, SkillData> kvp in dictSkills)
            {
                if (kvp.Value.isUnlock)
                {
                    continue;
                }

                SkillInfo skillInfo = null;
                PlayerInfo_Skill.GetSkillInfo(kvp.Key, out skillInfo);
                if (skillInfo.unLockLevel == story_level)
                {
                    kvp.Value.isUnlock = true;
                    // Stops at the first match, so at most one skill unlocks per call.
                    break;
                }
            }
        }
    }
}
