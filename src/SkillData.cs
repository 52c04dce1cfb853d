/*
 * Holds serializable per-skill state. The new-skill constructors start at level 1 and locked, and
 * stay unequipped unless a slot is given; a copy constructor duplicates an existing entry.
 */
using UnityEngine;
using LS;

[System.Serializable]
public class SkillData
{
    public int skillID;   // SkillId
    public int skillLevel;    // 当前等级
    public int useTimes;  //技能cd
    public int slot;      // 据点
    public bool isUnlock;

    public SkillData()
    {
        skillID = 0;
        skillLevel = 1;
        useTimes = 0;
        // A negative slot means not equipped, which is the case isEquip tests for.
        slot = -1;
        isUnlock = false;
    }

    public SkillData(int id)
    {
        skillID = id;
        skillLevel = 1;
        useTimes = 0;
        slot = -1;
        isUnlock = false;
    }

    public SkillData(int id, int _slot)
    {
        skillID = id;
        skillLevel = 1;
        useTimes = 0;
        slot = _slot;
        isUnlock = false;
    }

    /// <summary>
    /// Copies every field from other, which must not be null.
    /// </summary>
    public SkillData(SkillData other)
    {
        skillID = other.skillID;
        skillLevel = other.skillLevel;
        useTimes = other.useTimes;
        slot = other.slot;
        isUnlock = other.isUnlock;
    }

    public bool isEquip
    {
        get
        {
            return slot >= 0;
        }
    }
}
