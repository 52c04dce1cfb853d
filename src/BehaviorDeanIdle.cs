/*
 * Picks an Idle animation variant when enabled and clears it when disabled, except during
 * application shutdown.
 */
using UnityEngine;
using System;

public class BehaviorDeanIdle : BehaviorIdle
{
    private bool mIsQuit = false;

    public override void Awake()
    {
        base.Awake();
        mIsQuit = false;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if (animator != null)
        {
            animator.SetInteger("Idle", 0);

            // Integer Range excludes the upper bound, so this always yields 1.
            int rndIndex = UnityEngine.Random.Range(1, 2);
            animator.SetInteger("Idle", rndIndex);
        }
    }

    /// <summary>
    /// Marks shutdown so that OnDisable leaves the animator alone.
    /// </summary>
    void OnApplicationQuit()
    {
        mIsQuit = true;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if (!mIsQuit && animator != null)
        {
            animator.SetInteger("Idle", 0);
        }
    }
}
