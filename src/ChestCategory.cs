/*
 * Models a group of chest slots, with the number of regular slots taken from
 * ChestConfig.categoryChestLimit for the group's id, plus one extra slot used once every regular
 * slot is full. Adding a chest fills the first empty regular slot and then the extra slot.
 * Subclasses decide how removal and finishing work. ChestConfig.ReadFile must have run before
 * construction, because ChestLimit reads its table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class ChestCategory
{
    public readonly int id;
    public ChestSlot[] Slots;
    public ChestSlot extraSlot;

    public ChestCategory(int id)
    {
        this.id = id;
        // ChestLimit is looked up by id, so id must be assigned before this line.
        var slotCount = ChestLimit;
        Slots = new ChestSlot[slotCount];
        for (var i = 0; i < slotCount; ++i)
        {
            Slots[i] = new ChestSlot(this);
        }
        extraSlot = new ChestSlot(this);
    }

    public IEnumerable<ChestData> chests
    {
        get
        {
            return Slots.Select(s => s.ChestData)
                .Where(c => c != null);
        }
    }

    public ChestData[] rawData { get; private set; }

    public int ChestLimit
    {
        get
        {
            return ChestConfig.categoryChestLimit[id];
        }
    }

    public bool ReachLimit
    {
        get
        {
            return Slots.All(s => s.ChestData != null);
        }
    }

    public int ChestCount
    {
        get
        {
            return Slots.Count(s => s.ChestData != null);
        }
    }

    public abstract void RemoveAt(int position);

    public virtual ChestSlot AddChest(ChestData chestData)
    {
        var slot = Slots.FirstOrDefault(s => s.ChestData == null);
        // The extra slot is used only when no regular slot is free.
        if (slot == null && extraSlot != null)
        {
            slot = extraSlot;
        }
        if (slot != null)
        {
            slot.ChestData = chestData;
        }
        // The chest's back-reference is set even when no slot was found, in which case it becomes
        // null.
        chestData.Slot = slot;
        return slot;
    }

    public ChestSlot NextEmpty(bool includeExtra)
    {
        var slot = Slots.FirstOrDefault(s => s.ChestData == null);
        // includeExtra is consulted only when all regular slots are occupied, and the extra slot
        // counts only if it is empty.
        if (includeExtra && slot == null)
        {
            if (extraSlot != null && extraSlot.ChestData == null)
            {
                slot = extraSlot;
            }
        }
        return slot;
    }

    public abstract void Finish(int position);

    public virtual bool CanInteract()
    {
        // A chest is ready when its timer has started and its end time has passed, or when its
        // type needs no opening time at all.
        return chests.Any(c => (c.started && c.openEndTime <= DateTime.Now) || c.info.OpenTime == TimeSpan.Zero);
    }
}
