/*
 * Holds a looping state for a random time. OnEnable draws a duration between min and max, and
 * Update reports Done to the controller once behaviorStayTime passes it.
 */
using UnityEngine;

public class BehaviorPlayLoopAnimation : AIBehavior
{
    public float minDurationTime;

    public float maxDurationTime;

    private float mDurationTime;

    public override void OnEnable()
    {
        base.OnEnable();

        mDurationTime = UnityEngine.Random.Range(minDurationTime,maxDurationTime);
    }

    public override void Update()
    {
        base.Update();

        if (behaviorStayTime > mDurationTime && aiController !=null)
        {
            // Fires on each frame after the limit while this behavior stays enabled.
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

    }
}
