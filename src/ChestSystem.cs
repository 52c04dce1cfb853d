/*
 * Holds the player's chest categories, builds them lazily from ChestConfig, and fills them from a
 * server query message in Load. Gain, Remove, Get and Finish route by category id to the matching
 * ChestCategory. Gain stores the slot that received the new chest in chestGain, and ClearGain
 * empties that category's extra slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZaldeZo;

public class ChestSystem {
    public Dictionary<int, ChestCategory> _categories;

    public ChestSlot chestGain { get; private set; }

    public Dictionary<int, ChestCategory> categories
    {
        get
        {
            if (_categories == null)
            {
                // One category is created for every id in ChestCategoryType.enum_id_list. Only
                // slotType 2 is supported, and any other value throws NotSupportedException on
                // first access.
                _categories = ChestCategoryType.enum_id_list.ToDictionary<int, int, ChestCategory>(id => id, id => {
                    var slotType = (int)(double)ChestConfig.categoryConfigs[id]["slotType"];
                    switch (slotType)
                    {
                        case 2:
                            return new ChestCategory2(id);
                    }
                    throw new NotSupportedException();
                });
            }
            return _categories;
        }
    }

    public void Load(MsgQueryChest msg)
    {
        // Config must be loaded before categories is touched, because building the categories
        // reads categoryConfigs and ChestLimit.
        ChestConfig.ReadFile();
        var categoriesDic = msg.categories.ToDictionary(c => c.id);
        foreach (var category in categories.Values)
        {
            StChestCategoryInfo categoryInfo;
            if (!categoriesDic.TryGetValue(category.id, out categoryInfo))
            {
                // A category absent from the message is filled from a default info object.
                categoryInfo = new StChestCategoryInfo();
            }
            var chestLimit = category.ChestLimit;
            // Two views of the same slots are built, one for the finished flags and one for new
            // ChestData. A duplicate position makes ToDictionary throw.
            var dicSlotsData = categoryInfo.slots.ToDictionary(s => s.position);
            var dicSlots = categoryInfo.slots.ToDictionary(s => s.position, s => new ChestData(s.chestId, s.started, s.EndTime, false));
            // Positions 0 to chestLimit-1 map to regular slots, and a regular slot missing from
            // the message is emptied.
            for (var i = 0; i < chestLimit; i++)
            {
                category.Slots[i].ChestData = dicSlots.ContainsKey(i) ? dicSlots[i] : null;
                category.Slots[i].Finished = dicSlotsData.ContainsKey(i) ? dicSlotsData[i].finished : false;
            }
            // Position chestLimit addresses the extra slot. It is assigned only when the message
            // has a chest there and is otherwise left as it was.
            if (category.extraSlot != null && dicSlots.ContainsKey(chestLimit))
            {
                category.extraSlot.ChestData = dicSlots.ContainsKey(chestLimit) ? dicSlots[chestLimit] : null;
            }
            if (category is ChestCategory2)
            {
                ((ChestCategory2)category).points = categoryInfo.points;
            }
        }
    }

    public void Gain(int category, string chestId, bool repeat = false)
    {
        var chestCategory = categories[category];
        // The chest is marked as not started, with repeat passed along.
        chestGain = chestCategory.AddChest(new ChestData(chestId, repeat));
    }

    public void ClearGain()
    {
        if (chestGain != null && chestGain.Category != null)
        {
            // The gained slot's category is used so that the right group's extra slot is emptied.
            chestGain.Category.extraSlot.ChestData = null;
        }
        chestGain = null;
    }

    public void Remove(int category, int position)
    {
        categories[category].RemoveAt(position);
    }

    public ChestData Get(int category, int position)
    {
        return categories[category].Slots[position].ChestData;
    }

    public void Finish(int category, int position)
    {
        categories[category].Finish(position);
    }
}
