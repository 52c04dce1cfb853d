/*
 * Represents one chest slot in a category and reads its unlock rules from the category config
 * entry at the slot's own position. Assigning ChestData links the chest back to this slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChestList = System.Collections.Generic.List<ChestData>;
using ChestDictionary = System.Collections.Generic.Dictionary<string, ChestData>;

public class ChestSlot
{
	public ChestData _chestData;

	public ChestCategory Category;
	public bool Finished;

	public ChestSlot(ChestCategory category)
	{
		this.Category = category;
	}

	public ChestData ChestData
	{
		get { return _chestData; }
		set
		{
			var oldChestData = _chestData;
			_chestData = value;
			// The equality check ends the back-and-forth calls with ChestData.Slot.
			if (value == oldChestData) return;
			if (value != null) value.Slot = this;
		}
	}

	/// <summary>
	/// The extra slot reports ChestLimit; a regular slot reports its array index, or -1 if it is
	/// not in Slots.
	/// </summary>
	public int position { get { return (Category.extraSlot == this) ? Category.ChestLimit : Array.IndexOf(Category.Slots, this); } }
	protected IDictionary slotConfig { get { var slots = (IList)ChestConfig.categoryConfigs[Category.id]["slots"]; return (IDictionary)slots[position]; } }

	/// <summary>
	/// Config numbers are unboxed as double before truncating to int.
	/// </summary>
	public int PointsNeed { get { return (int)(double)slotConfig["pointsNeed"]; } }
	public int UnlockVip { get { return (int)(double)slotConfig["unlockVip"]; } }

	public string SlotQuality { get { return (string)slotConfig["quality"]; } }
}
