/*
 * When the controller has no start state, splits the idle period into alternating crouch and wave
 * phases driven by animator triggers. Awake decides whether the split applies. OnEnable rolls the
 * crouch length and gives the rest of idleTime to waving, and Update alternates the two phases
 * with separate timers.
 */
using UnityEngine;

public class BehaviorOldManIdle : BehaviorCoverIdle {
    private float mCrouchTime;
    private float mCrouchAccTime;

    private float mWaveTime;
    private float mWaveAccTime;

    private IdleSplitStage mCurState;
    private bool needSplitIdle;

    public float crouchMinTime = 0.5f;
    public float crouchMaxTime = 0.5f;
    
    public override void Awake()
    {
        base.Awake();

        // Only an empty start state turns on splitting, and it also makes Crouch both the start
        // state and the begin trigger.
        if (aiController != null && aiController.startPlayStateName.Equals(string.Empty))
        {
            aiController.startPlayStateName = "Crouch";
            behaviorBeginTrigger = "Crouch";
            needSplitIdle = true;
            mCurState = IdleSplitStage.Crouch;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        mCrouchAccTime = 0.0f;
        mWaveAccTime = 0.0f;
        mCrouchTime = Random.Range(crouchMinTime, crouchMaxTime);
        // For example, idleTime 3 with a 0.5 s crouch leaves 2.5 s of waving per cycle. If
        // idleTime is shorter than the crouch time, each wave phase ends on its first frame.
        mWaveTime = idleTime - mCrouchTime;

        if (needSplitIdle)
        {
            mCurState = IdleSplitStage.Crouch;
        }
    }

    public override void Update()
    {
        base.Update();

        if (needSplitIdle)
        {
            if (mCurState == IdleSplitStage.Crouch)
            {
                UpdateCrouchState();
            }
            else if (mCurState == IdleSplitStage.Wave)
            {
                UpdateWaveState();
            }
        }
    }

    private void UpdateCrouchState()
    {
        mCrouchAccTime += Time.deltaTime;

        if (mCrouchAccTime > mCrouchTime)
        {
            // Each phase resets its own timer when it switches, so the cycle repeats for as long
            // as the behavior stays enabled.
            mCrouchAccTime = 0.0f;
            if (animator != null)
            {
                animator.SetTrigger("Wave");
            }
            mCurState = IdleSplitStage.Wave;
        }
    }

    private void UpdateWaveState()
    {
        mWaveAccTime += Time.deltaTime;

        if (mWaveAccTime > mWaveTime)
        {
            mWaveAccTime = 0.0f;
            if (animator != null)
            {
                animator.SetTrigger("Crouch");
            }
            mCurState = IdleSplitStage.Crouch;
        }
    }

    private enum IdleSplitStage
    {
        Invalid = 0,
        Crouch,
        Wave
    }

}
