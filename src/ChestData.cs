/*
 * Holds one chest's state, keeps it linked both ways to a ChestSlot, and prices opening it at once
 * in diamonds.
 */
using System;
using UnityEngine;

public class ChestData
{
	public string chestId;
	public bool started;
	public DateTime openEndTime;
	public bool repeat;

	private ChestSlot _slot;

	public ChestData(string chestId, bool started, DateTime openEndTime, bool repeat)
	{
		this.chestId = chestId;
		this.started = started;
		this.openEndTime = openEndTime;
		this.repeat = repeat;
	}

	public ChestData(string chestId, bool repeat)
		: this(chestId, false, DateTime.MinValue, repeat)
	{
	}

	public ChestInfo info { get { return chestId; } }
	public ChestSlot Slot
	{
		get { return _slot; }
		set
		{
			var oldSlot = _slot;
			_slot = value;
			// Setting the slot also sets that slot's ChestData, which sets this Slot back; the
			// equality check stops that loop.
			if (value == oldSlot) return;
			if (value != null) value.ChestData = this;
		}
	}

	public int InstantOpenDiamond
	{
		get
		{
			var ts = started ? openEndTime - DateTime.Now : info.OpenTime;
			// Uses the time left once started, else the full open time. Example with a factor of
			// 10: 95 seconds gives 10 diamonds; an expired timer gives -1.
			return (ts >= TimeSpan.Zero) ? (int)Math.Ceiling(Math.Ceiling(ts.TotalSeconds) / ChestConfig.TimeToDiamondFactor) : -1;
		}
	}
}
