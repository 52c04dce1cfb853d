/*
 * Keeps the unit turned toward a chosen enemy and turns damage and sound events into enemy-list
 * updates and controller triggers. OnEnable picks the target and can add a random offset to
 * alertTime. Update raises Done once alertTime is below behaviorStayTime, and OnEvent passes the
 * source objects of ReceiveDamage, RicochetSound and ShotSound events to aiController.
 */
using UnityEngine;

public class BehaviorAlert : AIBehavior {
    public float alertTime;

    public bool bNeedOffsetAlertTime = false;

    /// <summary>
    /// Set only once, so baseAlertTime keeps the configured value; without it each enable would
    /// stack another random offset on the previous one.
    /// </summary>
    private bool bBaseAlertTimeSaved = false;
    private float baseAlertTime;
    
    public override void OnEnable()
    {
        base.OnEnable();
        targetEnemy = SelectTargetEnemy();

        if(bNeedOffsetAlertTime)
        {
            if (!bBaseAlertTimeSaved)
            {
                baseAlertTime = alertTime;
                bBaseAlertTimeSaved = true;
            }
            // The offset is in [0, 2.5] seconds; for example, a base of 3 gives an alertTime
            // between 3 and 5.5.
            alertTime = baseAlertTime + UnityEngine.Random.Range(0f, 2.5f);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Update()
    {
        base.Update();

        // Done is raised on every frame for as long as this condition holds.
        if (alertTime < behaviorStayTime && aiController != null)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }

        if (targetEnemy != null)
        {
            Vector3 dir = targetEnemy.transform.position - transform.position;
            // Zeroing y keeps the facing horizontal, so the unit turns about its vertical axis
            // without tilting.
            dir.y = 0f;
            this.transform.forward = dir.normalized;
        }
    }

    public override void OnEvent(AIEvent e) 
    {
        base.OnEvent(e);

        //受到伤害
        if(e.id == AIEventID.ReceiveDamage) 
        {
            GameObject enemy = e.GetData<GameObject>();
            if (enemy != null)
            {
                aiController.AddEnemy(enemy);
                aiController.OnTrigger(BehaviorTriggerType.BeAttack);
            }
            else
            {
                // Damage with no source object is reported as an attack from a concealed body, and
                // no enemy is added.
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }

        //听到角色射击造成墙壁反弹时的声音  解决墙角狙杀AI的问题
        if(e.id == AIEventID.RicochetSound)
        {
            GameObject enemy = e.GetData<GameObject>();
            if(enemy != null && aiController != null)
            {
                aiController.AddEnemy(enemy);
            }
        }

        if(e.id == AIEventID.ShotSound)
        {
            GameObject enemy = e.GetData<GameObject>();
            aiController.AddEnemy(enemy);
        }
    }
}
