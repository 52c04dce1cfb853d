/*
 * Keeps the player's skills in memory: static skill definitions loaded from the skill_template
 * config, runtime data per skill ID, and four equip slots. Each skill's slot field is what counts.
 * setEmptySlot mirrors which of slots 0 to 3 are free. CheckSkillSlot rebuilds that set, and
 * save_skill_slot keeps it current. save_skill_slot is the only method here that writes a slot,
 * and it then sends MsgSlotSkill through LocalServer. Use-count changes raise events on this
 * class's own event system. ReadFile must run before the definition lookups, because the
 * definition table is null until then.
 */
using System.Collections.Generic;
using NEventSystem;
using System.Linq;
using System;
using System.Collections;
using ProtoBuf;
using UnityEngine;
using LS;

public static class PlayerInfo_Skill
{
    private const int SLOT_COUNT = 4;

    private static Dictionary<int, SkillInfo> _dictSkillInfos = null;
    private static List<int> _listSkillIds = null;
    /// <summary>
    /// GetEmptySkillData hands out this one shared instance and rewrites its skillID on every call,
    /// so a caller must not hold it across calls.
    /// </summary>
    private static SkillData emptySkillData = new SkillData(0);
    /// <summary>
    /// The capacity of 4 is only an initial size; any number of skills can be stored here, equipped
    /// or not.
    /// </summary>
    private static Dictionary<int, SkillData> _dictSkillDatas = new Dictionary<int, SkillData>(SLOT_COUNT);

    /// <summary>
    /// Starts with all four slots free. It matches the skills' slot values only after
    /// CheckSkillSlot has run on the loaded data.
    /// </summary>
    private static HashSet<int> setEmptySlot = new HashSet<int>() { 0, 1, 2, 3 };
    private static List<int> _slotsSkill = new List<int>() { 0, 1, 2, 3 };

    public static List<int> listSkillIds
    {
        get
        {
            return _listSkillIds;
        }
    }
    public static Dictionary<int, SkillInfo> dictSkillInfos
    {
        get
        {
            return _dictSkillInfos;
        }
    }

    public static Dictionary<int, SkillData> dictSkillDatas
    {
        get
        {
            return _dictSkillDatas;
        }
    }

    /// <summary>
    /// Rebuilt on every read into the same shared list. The index is the slot and the value is the
    /// equipped skill ID, with 0 where nothing sits. Slot values outside 0..3, including -1 for
    /// unequipped, are skipped. If two skills claim one slot, the later one in dictionary order
    /// wins.
    /// </summary>
    public static List<int> slotsSkill
    {
        get
        {
            for (int i = 0; i < _slotsSkill.Count; i++)
            {
                _slotsSkill[i] = 0;
            }
            foreach (var kv in _dictSkillDatas)
            {
                SkillData skillData = kv.Value;
                if (skillData.slot >= 0 && skillData.slot < SLOT_COUNT)
                {
                    _slotsSkill[skillData.slot] = skillData.skillID;
                }
            }
            return _slotsSkill;
        }
    }

    public static Dictionary<int, SkillData> GetSkills()
    {
        return _dictSkillDatas;
    }

    /// <summary>
    /// Returns the lowest free slot index, or -1 when all four slots are taken.
    /// </summary>
    public static int NextEmptySlot()
    {
        for (int i = 0; i < SLOT_COUNT; i++)
        {
            if (setEmptySlot.Contains(i))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Moves a known skill to slot, and a negative slot unequips it. An unknown skill, an unchanged
    /// slot, or an occupied target slot makes this a silent no-op.
    /// </summary>
    public static void UpdateSkillSlot(int skillID, int slot)
    {
        SkillData skillData = null;
        if (GetSkillData(skillID, out skillData) && skillData.slot != slot)
        {
            if (slot < 0 || setEmptySlot.Contains(slot))
            {
                save_skill_slot(skillData, slot);
            }
        }
    }

    public static void ForceEquipedSkillSlot(int skillID)
    {
        if (!IsSkillEquiped(skillID))
        {
            int slot = NextEmptySlot();
            if (slot != -1)
            {
                UpdateSkillSlot(skillID, slot);
            }
            else
            {
                // No slot is free, so this takes the slot of the first equipped skill in
                // dictionary order. That skill must be unequipped first, because that returns its
                // slot to setEmptySlot and UpdateSkillSlot only accepts a free slot. The break
                // ensures only one skill is displaced.
                foreach(var kv in _dictSkillDatas)
                {
                    if (kv.Value.slot >= 0)
                    {
                        slot = kv.Value.slot;
                        UpdateSkillSlot(kv.Key, -1);
                        UpdateSkillSlot(skillID, slot);
                        break;
                    }
                }
            }
        }
    }

    public static bool IsSkillEquiped(int skillID)
    {
        SkillData skillData = null;
        if (GetSkillData(skillID, out skillData))
        {
            return skillData.slot >= 0;
        }
        return false;
    }

    public static SkillData GetEmptySkillData(int skillID)
    {
        emptySkillData.skillID = skillID;
        return emptySkillData;
    }

    public static bool GetSkillData(int skillID, out SkillData skillData)
    {
        return _dictSkillDatas.TryGetValue(skillID, out skillData);
    }

    public static void SetSkillData(int skillID, SkillData skillData)
    {
        _dictSkillDatas[skillID] = skillData;
    }

    /// <summary>
    /// Unknown skills are ignored. Known ones are clamped at zero, so 3 uses minus 5 leaves 0. The
    /// event fires even when the count was already 0.
    /// </summary>
    public static void SubSkillUseTimes(int skillID, int used_Times)
    {
        SkillData skillData = null;
        if (GetSkillData(skillID, out skillData))
        {
            skillData.useTimes -= used_Times;
            if (skillData.useTimes < 0)
            {
                skillData.useTimes = 0;
            }
            TriggerEventListener("EVENT_SKILL_COUNT_CHANGED", null, skillID);
        }
    }

    public static void AddSkillUseTimes(int skillID, int add_Times)
    {
        SkillData skillData = null;
        if (GetSkillData(skillID, out skillData))
        {
            // There is no upper clamp. Listeners get both the count-changed event and the main-UI
            // event.
            skillData.useTimes += add_Times;
            TriggerEventListener("EVENT_SKILL_COUNT_CHANGED", null, skillID);
            TriggerEventListener("EVENT_SKILL_UIMAIN_ADD", null, skillID);
        }
    }

    public static void SetSkillLevel(int skillID, int skillLevel)
    {

        // Any requested level above 1 is stored as 1.
        if (skillLevel > 1)
        {
            skillLevel = 1;
        }

        SkillData skillData = null;
        if (GetSkillData(skillID, out skillData))
        {
            skillData.skillLevel = skillLevel;
        }
    }

    /// <summary>
    /// True only for an unlocked skill with at least used_count uses left. Unknown skills give
    /// false.
    /// </summary>
    public static bool CheckSkillUsedCount(int skillID, int used_count)
    {
        SkillData skillData = null;
        if (GetSkillData(skillID, out skillData))
        {
            if (skillData.isUnlock == false)
            {
                return false;
            }
            return skillData.useTimes >= used_count;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the free-slot set from scratch: all four slots start free, then each skill's slot
    /// in 0..3 is taken. A slot of 4 or more is reset to -1 through save_skill_slot, which also
    /// sends that change as a MsgSlotSkill request. Negative slots are left alone.
    /// </summary>
    public static void CheckSkillSlot()
    {
        setEmptySlot.Clear();
        setEmptySlot.Add(0);
        setEmptySlot.Add(1);
        setEmptySlot.Add(2);
        setEmptySlot.Add(3);
        foreach (var kv in _dictSkillDatas)
        {
            SkillData skillData = kv.Value;
            if (skillData.slot >= SLOT_COUNT)
            {
                save_skill_slot(kv.Value, -1);
            }
            else if (skillData.slot >= 0)
            {
                setEmptySlot.Remove(skillData.slot);
            }
        }
    }

    /// <summary>
    /// The old slot is freed before the new one is claimed, so passing the current slot leaves it
    /// marked as taken. The local state is updated before the request is sent.
    /// </summary>
    private static void save_skill_slot(SkillData skillData, int slot)
    {
        if (skillData.slot >= 0)
        {
            setEmptySlot.Add(skillData.slot);
        }
        if (slot >= 0 && setEmptySlot.Contains(slot))
        {
            setEmptySlot.Remove(slot);
        }
        skillData.slot = slot;

        MsgSlotSkill msg = new MsgSlotSkill();
        msg.skillID = skillData.skillID;
        msg.slot = skillData.slot;
        LocalServer.Inst.Request(msg);
    }

    /// <summary>
    /// Rebuilds the definition table. If the config is missing, the table stays empty and
    /// listSkillIds keeps its previous value, which is null on the first run. Each key is a skill
    /// ID whose value is a list of tables. Dictionary.Add throws if two tables yield a SkillInfo
    /// for the same ID.
    /// </summary>
    public static void ReadFile()
    {
        _dictSkillInfos = new Dictionary<int, SkillInfo>(4);
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/skill_template", "skill_template");
        if (root == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in root)
        {
            int ID = (int)entry.Key;
            ArrayList skillInfosHashtable = (ArrayList)entry.Value;
            foreach (var skillInfoObj in skillInfosHashtable)
            {
                Hashtable skillInfoTable = (Hashtable)skillInfoObj;
                SkillInfo skillInfo = SkillInfo.Create(ID, skillInfoTable);
                if (skillInfo != null)
                {
                    _dictSkillInfos.Add(ID, skillInfo);
                }
            }
        }
        _listSkillIds = new List<int>(_dictSkillInfos.Keys);
    }

    public static bool GetSkillInfo(int skillID, out SkillInfo skillDesc)
    {
        return _dictSkillInfos.TryGetValue(skillID, out skillDesc);
    }

    public static bool GetSkillLevelInfo(int skillId, int skillLevel, out SkillLevelInfo skillLevelInfo)
    {
        SkillInfo skillInfo = null;
        if (GetSkillInfo(skillId, out skillInfo))
        {
            return skillInfo.GetSkillInfo(skillLevel, out skillLevelInfo);

        }
        skillLevelInfo = null;
        return false;
    }

    /// <summary>
    /// Returns the number of level entries for the skill, or 0 for an unknown ID.
    /// </summary>
    public static int GetSkillMaxLevel(int skillId)
    {
        SkillInfo skillInfo = null;
        if (GetSkillInfo(skillId, out skillInfo))
        {
            return skillInfo.skillInfos.Count;
        }
        return 0;
    }

    public static void AddEventListener(ffIEventListener event_listener)
    {
        event_system.AddEventListener(event_listener);
    }
    public static void DelEventListener(ffIEventListener event_listener)
    {
        event_system.DelEventListener(event_listener);
    }
    public static void TriggerEventListener(string event_name, object event_sender, object event_args)
    {
        event_system.TriggerEventListener(event_name, event_sender, event_args);
    }
    /// <summary>
    /// Listeners registered through AddEventListener receive the skill-count events raised above.
    /// </summary>
    static ffCEventSystem event_system = new ffCEventSystem("PlayerInfo_Skill");
}
