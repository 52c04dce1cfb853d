/*
 * Reports Done to the controller when an animation event calls OnAnimationFinish while enabled.
 */
using UnityEngine;

public class BehaviorPlayOnceAnimation : AIBehavior
{
    private void OnAnimationFinish(int nEventID)
    {
        if (!enabled)
        {
            return;
        }

        if (aiController != null)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

    }
}
