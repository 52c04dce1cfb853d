/*
 * Flies the summoned object forward while launching one missile per launchInterval at a random
 * ground point within attackRange of the summon's attackCenter, until attackCount runs out; after
 * that it destroys its own object once behaviorStayTime exceeds bombingTime.
 */
using UnityEngine;

[RequireComponent(typeof(SummonObject))]
public class BehaviorLaunchMissile : AIBehavior {

    public float flySpeed;
    public float launchInterval;
    public AutoSeekingMissile missilePrefab;
    public float bombingTime;

    private float timeAccum;
    SummonObject summonObject;

    public override void Awake()
    {
        base.Awake();

        summonObject = GetComponent<SummonObject>();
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

        if (summonObject.attackCount > 0)
        {
            timeAccum += Time.deltaTime;
            if (timeAccum > launchInterval)
            {
                // The timer resets to zero rather than subtracting the interval: with interval 0.5
                // and 0.2 s frames, launches come every third frame, 0.6 s apart.
                timeAccum = 0.0f;
                if (missilePrefab != null)
                {
                    // The count drops only when a prefab is set, so with no prefab the object
                    // keeps flying and is never destroyed.
                    summonObject.attackCount -= 1;

                    AutoSeekingMissile missile = (AutoSeekingMissile)Instantiate(missilePrefab, transform.position, transform.rotation);
                    if (missile != null)
                    {
                        Vector2 dir = Random.insideUnitCircle * summonObject.attackRange;
                        missile.seekingPosition = summonObject.attackCenter + new Vector3(dir.x, 0, dir.y);
                        // 非玩家发射
                        missile.bomb_from = -1;
                        // With attack 0 or below the missile keeps the prefab's attack and range.
                        if (summonObject.attack > 0)
                        {
                            missile.attack = summonObject.attack;
                            missile.range = summonObject.explosionRange;
                        }
                    }
                    
                }
            }
        }
        else
        {
            if (behaviorStayTime > bombingTime)
                GameObject.Destroy(this.gameObject);
        }

    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }
}
