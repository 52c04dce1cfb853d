/// <summary>
/// Finishing a chest removes it. Removing from the extra slot at position ChestLimit just clears
/// it; removing from a regular slot clears it and moves each later slot's chest one slot forward.
/// </summary>
public class ChestCategory1 : ChestCategory
{
	public ChestCategory1(int id)
	:	base(id)
	{
	}

	public override void Finish(int position)
	{
		RemoveAt(position);
	}

	public override void RemoveAt(int position)
	{
		if (position == ChestLimit)
		{
			extraSlot.ChestData = null;
		}
		else
		{
			Slots[position].ChestData = null;
			for (int i = position + 1; i < Slots.Length; i++)
			{
				if (Slots[i] != null && Slots[i].ChestData != null)
				{
					Slots[i - 1].ChestData = Slots[i].ChestData;
					Slots[i].ChestData = null;
				}
			}
		}
	}
}
