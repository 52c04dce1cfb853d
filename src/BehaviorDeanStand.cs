/*
 * Once idleTime has elapsed, every Update sends one trigger: Cancel with a 20% chance, otherwise
 * Other if a Dean attack has registered itself, else Done.
 */
using UnityEngine;

public class BehaviorDeanStand : BehaviorIdle
{
    public override void Update()
    {
        behaviorStayTime += Time.deltaTime;
        
        if (behaviorStayTime > idleTime && aiController != null)
        {
            if (UnityEngine.Random.value < 0.2f)
            {
                aiController.OnTrigger(BehaviorTriggerType.Cancel);
            }
            else if (BehaviorDeanAttack.sCurAttack != null)
            {
                aiController.OnTrigger(BehaviorTriggerType.Other);
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.Done);
            }
        }
    }
}
