/*
 * Adds three slot states on top of the base chest: an empty slot locked behind a VIP level, a slot
 * collecting points toward its next chest, and a finished slot. It also replaces the base empty
 * and standby actions. Its State checks these cases before the base states apply.
 */
using System.Linq;
using UnityEngine;

public class UIChest2 : UIChest
{
    public const int STATE_EMPTY_VIP_LOCKED = 101;

    public const int STATE_COLLECTING = 102;

    public const int STATE_FINISHED = 103;

    public UILabel vipLockedLabel;

    public UILabel finishedLabel;

    public GameObject collectingRoot;

    public UILabel collectingLabel;

    public UISpriteSlider collectingProgress;

    public GameObject emptyLock;

    /// <summary>
    /// The base constructor runs first, so these assignments overwrite its STANDBY and EMPTY
    /// entries. Standby therefore no longer shows the open-time timer, and empty now also shows the
    /// lock.
    /// </summary>
    public UIChest2()
    {
        stateUpdate[STATE_COLLECTING] = () =>
        {
            rootChest.SetActive(true);
            // Uses the slot's quality rather than a chest's quality, since a collecting slot has
            // no chest data. This assignment replaces the sprite set in UpdateReset.
            chestSprite.spriteName = ChestConfig.GetChestSpriteName(slot.SlotQuality);
            collectingProgress.total = slot.PointsNeed;
            collectingProgress.value = category.points;
            // Shows the points still needed. Example: a total of 100 with 40 points collected
            // shows 60.
            collectingLabel.ShowDefaultText(collectingProgress.total - collectingProgress.value);
            collectingRoot.SetActive(true);
        };
        stateUpdate[STATE_EMPTY_VIP_LOCKED] = () =>
        {
            rootEmpty.SetActive(true);
            vipLockedLabel.ShowDefaultText(slot.UnlockVip);
        };
        stateUpdate[STATE_FINISHED] = () =>
        {
            rootChest.SetActive(true);
            finishedLabel.ShowText();
        };
        stateUpdate[STATE_STANDBY] = () =>
        {
            rootChest.SetActive(true);
            promptStandby.gameObject.SetActive(true);
        };
        stateUpdate[STATE_EMPTY] = () =>
        {
            rootEmpty.SetActive(true);
            emptyLock.SetActive(true);
        };
    }

    /// <summary>
    /// Casts the slot's category, so any category that is not a ChestCategory2 throws here.
    /// </summary>
    public ChestCategory2 category
    {
        get
        {
            return (ChestCategory2)slot.Category;
        }
    }

    public override int State
    {
        get
        {
            // A VIP level below the slot's requirement comes first, so a locked slot never reports
            // collecting.
            if ((data == null) && (PlayerInfo.vipLv < slot.UnlockVip))
                return STATE_EMPTY_VIP_LOCKED;
            // The slot collects only when every slot before its position holds a chest. Example:
            // with position 2, slots 0 and 1 must both be filled. Position 0 takes no slots, so
            // All returns true.
            if ((data == null) && category.Slots.Take(slot.position).All(s => s.ChestData != null))
                return STATE_COLLECTING;
            if (slot.Finished)
                return STATE_FINISHED;
            return base.State;
        }
    }

    /// <summary>
    /// Hides this subclass's extra parts and then runs the base reset, which also sets the chest
    /// sprite whenever chest data exists.
    /// </summary>
    protected override void UpdateReset()
    {
        vipLockedLabel.gameObject.SetActive(false);
        finishedLabel.gameObject.SetActive(false);
        collectingRoot.SetActive(false);
        emptyLock.SetActive(false);
        base.UpdateReset();
    }
}
