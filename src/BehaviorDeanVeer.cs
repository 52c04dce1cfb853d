/*
 * Turns Dean toward the target of the current attack's switchAttack, timed by animation events.
 * OnStartVeer starts a slerp that Update advances. OnFinishVeer snaps forward to the direction,
 * and OnVeerAnimationFinish reports Done.
 */
using UnityEngine;

public class BehaviorDeanVeer : AIBehavior 
{
    public float veerTime = 0.5f;              //转向历时间，由动作播放设置；

    private float mVeerAccTime;
    private bool mStartVeer;

    private Vector3 mTargetDirection;

    public override void Awake()
    {
        base.Awake();

        // A zero veerTime would divide by zero in Update, so it falls back to 0.5 s.
        if (Mathf.Approximately(veerTime, 0.0f))
        {
            veerTime = 0.5f;
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        mStartVeer = false;

        mVeerAccTime = 0.0f;

        mTargetDirection = Vector3.zero;

        BehaviorDeanAttack curAttack = BehaviorDeanAttack.sCurAttack;
        // The direction is fixed when the behaviour is enabled; with no switch target it stays
        // zero.
        if (curAttack != null && curAttack.switchAttack != null && curAttack.switchAttack.target != null)
        {
            mTargetDirection = (curAttack.switchAttack.target.position - this.transform.position).normalized;
        }
    }

    void OnStartVeer(int nEventID)
    {
        if (!this.enabled)
        {
            return;
        }

        mStartVeer = true;
    }

    void OnFinishVeer(int nEventID)
    {
        if (!this.enabled)
        {
            return;
        }

        mStartVeer = false;

        this.transform.forward = mTargetDirection;
    }

    void OnVeerAnimationFinish()
    {
        if (!this.enabled)
        {
            return;
        }

        if (aiController != null)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    public override void Update()
    {
        if (mStartVeer)
        {
            mVeerAccTime += Time.deltaTime;

            if (mVeerAccTime < veerTime)
            {
                Quaternion targetRotation = Quaternion.LookRotation(mTargetDirection);

                // Each frame's slerp starts from the current rotation, so the turn closes faster
                // than linear: with veerTime 0.5, a frame at 0.25 s covers half of the angle still
                // remaining.
                float tParam = mVeerAccTime / veerTime;
                this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, tParam);
            }
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }
}
