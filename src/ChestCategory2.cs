/*
 * Chest group for slotType 2. It keeps a point counter that resets whenever a chest is added, and
 * it flags slots as finished instead of emptying them.
 */
using System;
using System.Linq;

public class ChestCategory2 : ChestCategory
{
    public int points;

    public ChestCategory2(int id) : base(id)
    {
    }

    public override void RemoveAt(int position)
    {
        Slots[position].ChestData = null;
    }

    public void AddPoint()
    {
        points++;
    }

    public override ChestSlot AddChest(ChestData chestData)
    {
        // Points reset before the base placement, so each new chest starts the count from zero.
        points = 0;
        return base.AddChest(chestData);
    }

    public override void Finish(int position)
    {
        Slots[position].Finished = true;
    }

    public ChestSlot chestGain { get; private set; }

    public override bool CanInteract()
    {
        // Same readiness test as the base class, but finished slots are skipped even though they
        // still hold their chest.
        return Slots.Where(s => s.ChestData != null && !s.Finished)
            .Select(s => s.ChestData)
            .Any(c => (c.started && c.openEndTime <= DateTime.Now) || c.info.OpenTime == TimeSpan.Zero);
    }
}
