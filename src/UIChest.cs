/*
 * Shows one chest slot in whichever state the State property derives from the slot's ChestData at
 * the moment it is read: empty, standby, unlocking or done. UpdateUI hides every part through
 * UpdateReset and then runs the current state's action from the stateUpdate table. While the chest
 * is unlocking, a coroutine redraws once per second until the end time passes. Subclasses add
 * states by adding table entries and overriding State and UpdateReset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIChest : MonoBehaviour
{
    public const int STATE_EMPTY = 1;

    public const int STATE_STANDBY = 2;

    public const int STATE_UNLOCKING = 3;

    public const int STATE_DONE = 4;

    public GameObject rootEmpty;

    public GameObject rootChest;

    public UISprite chestSprite;

    public UILabel promptStandby;

    public UILabel promptUnlocking;

    public UILabel promptDone;

    public GameObject timeRoot;

    public UILabel timeLabel;

    public ChestSlot slot;

    /// <summary>
    /// The next moment at which the countdown redraws. It is set only when the chest is unlocking
    /// and advances one second per tick.
    /// </summary>
    protected DateTime? nextCountDownTime;

    protected Dictionary<int, Action> stateUpdate;

    public UIChest()
    {
        // The lambdas capture this and read their fields only when invoked, so the serialized
        // references do not need to exist while the constructor runs.
        stateUpdate = new Dictionary<int, Action>()
        {
            {STATE_EMPTY, () => rootEmpty.SetActive(true)},
            {STATE_STANDBY, () =>
                {
                    rootChest.SetActive(true);
                    promptStandby.gameObject.SetActive(true);
                    timeRoot.SetActive(true);
                    timeLabel.text = TimeHelper.CustomShortFormat(data.info.OpenTime);
                }
            },
            {STATE_UNLOCKING, () =>
                {
                    rootChest.SetActive(true);
                    UIHelper.SetVisible(promptUnlocking, true);
                    timeRoot.SetActive(true);
                    timeLabel.text = TimeHelper.CeilingFormat(data.openEndTime - DateTime.Now);
                }
            },
            {STATE_DONE, () =>
                {
                    rootChest.SetActive(true);
                    promptDone.ShowText((data.info.OpenTime == TimeSpan.Zero) ? "id#529" : "id#314");
                }
            }
        };
    }

    protected ChestData data
    {
        get
        {
            return slot.ChestData;
        }
    }

    /// <summary>
    /// The checks run in order. No chest means empty. A zero open time means done, even if the
    /// chest was never started. A chest not yet started is standby. An end time still in the future
    /// means unlocking, and anything else is done.
    /// </summary>
    public virtual int State
    {
        get
        {
            if (data == null)
                return STATE_EMPTY;
            if (data.info.OpenTime == TimeSpan.Zero)
                return STATE_DONE;
            if (!data.started)
                return STATE_STANDBY;
            if (data.openEndTime > DateTime.Now)
                return STATE_UNLOCKING;
            return STATE_DONE;
        }
    }

    public virtual void OnEnable()
    {
        UpdateUI();
    }

    public virtual void UpdateUI()
    {
        // Does nothing while the component is inactive. OnEnable calls this method again once the
        // component becomes active.
        if (!isActiveAndEnabled)
            return;

        if (State == STATE_UNLOCKING)
            nextCountDownTime = TimeHelper.FloorAlign(DateTime.Now, data.openEndTime);

        UpdateUIInternal();
        // Stopping the earlier countdown first keeps a single countdown coroutine running per
        // chest.
        StopAllCoroutines();
        StartCoroutine(CountDown());
    }

    protected virtual void UpdateUIInternal()
    {
        UpdateReset();

        Action action;
        if (stateUpdate.TryGetValue(State, out action))
            action();
    }

    protected virtual void UpdateReset()
    {
        rootEmpty.SetActive(false);
        rootChest.SetActive(false);
        UIHelper.SetVisible(promptStandby, false);
        UIHelper.SetVisible(promptUnlocking, false);
        UIHelper.SetVisible(promptDone, false);
        timeRoot.SetActive(false);

        if (data != null)
        {
            chestSprite.spriteName = ChestConfig.GetChestSpriteName(data.info.Quality);
        }
    }

    private IEnumerator CountDown()
    {
        while (State == STATE_UNLOCKING)
        {
            // Yields one frame at a time until the scheduled second arrives. A null time compares
            // as false, so the wait ends at once.
            while (nextCountDownTime > DateTime.Now)
            {
                yield return null; // wait until reset to 1-second interval
            }
            nextCountDownTime = nextCountDownTime.Value.AddSeconds(1);
            UpdateUIInternal();
        }
        // Runs one last redraw after unlocking ends, so the done state replaces the timer.
        UpdateUIInternal();
    }
}
