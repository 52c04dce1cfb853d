/*
 * Moves the object forward at flySpeed units per second and, once behaviorStayTime passes flyTime,
 * raises Done on the controller every frame until the controller switches away.
 */
using UnityEngine;

public class BehaviorFlyForward : AIBehavior {

    public float flySpeed;
    public float flyTime;

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {

    }

    public override void OnDisable()
    {
        base.OnDisable();

    }

    public override void Update()
    {
        base.Update();

        transform.position += transform.forward * flySpeed * Time.deltaTime;

        if (behaviorStayTime > flyTime && aiController!=null)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }
}
