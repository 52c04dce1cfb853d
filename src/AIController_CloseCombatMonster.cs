/*
 * Controls a melee monster by enabling one AIBehavior at a time (idle, move or attack), with the
 * active one held in currentBehavior. The start behaviour comes from startBehaviorTpye, or is
 * picked at random from normalBehaviors, and later idle/move rounds alternate through
 * OnNormalBehaviorDone. While it has enemies it calls nearby companions every frame. Touching an
 * Allies unit, or an enemy's death during an attack, restarts the attack behaviour or drops back
 * to idle. Two static lists, shared by every instance, track monsters in the attack state and
 * focused monsters.
 */
using System.Collections.Generic;
using UnityEngine;

/*
近战怪的AI逻辑
基本动作：闲置，移动，攻击；
*/

public class AIController_CloseCombatMonster : AIController
{
    public enum StartBehaviorType
    {
        None,
        Move,
        Idle,
        Attack,
    }

    public BehaviorCloseCombatMonsterAttack attackBehavior;             //攻击行为,被怪物附身之前,是没有这个属性的,在附身后,由附身主动对此属性赋值
    public BehaviorCloseCombatMonsterIdle idleBehavior;                 //闲置行为
    public BehaviorCloseCombatMonsterMove moveBehavior;                 //移动行为

    //行为转换的基础只有两种:闲置和移动;
    public AIBehavior[] normalBehaviors;

    /// <summary>
    /// Cached length of normalBehaviors, set in Awake; stays 0 when the array is unassigned, which
    /// makes RandomBehavior report failure.
    /// </summary>
    private int mNormalBehaviorsNum = 0;

    public AudioClip[] attackAudioClips;

    [HideInInspector]
    public StartBehaviorType startBehaviorTpye = StartBehaviorType.None;

    [HideInInspector]
    public bool ignoreAIEvent = false;

    [HideInInspector]
    public float moveSpeed;

    [HideInInspector]
    public List<Transform> specifyTargets = new List<Transform>();

    /// <summary>
    /// Static, so one list is shared across all melee monsters; AddAttackMonster rejects null and
    /// duplicates, so each monster appears at most once.
    /// </summary>
    private static List<GameObject> attackList = new List<GameObject>();

    private static List<GameObject> focusedMonsterList = new List<GameObject>();
	
    public override void Awake()
    {
        base.Awake();

        mNormalBehaviorsNum = 0;
        if (normalBehaviors != null)
        {
            mNormalBehaviorsNum = normalBehaviors.Length;
        }
    }
    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// With None, a random normal behaviour is taken only if no startBehavior was set already; the
    /// other modes overwrite startBehavior only when the matching behaviour is assigned.
    /// </summary>
    private void SetStartBehavior()
    {
        if (startBehaviorTpye == StartBehaviorType.None)
        {
            AIBehavior behavior = null;
            if (startBehavior == null && RandomBehavior(out behavior))
            {
                startBehavior = behavior;
            }
        }
        else if (startBehaviorTpye == StartBehaviorType.Idle)
        {
            SpecifyIdleStartBehavior();
        }
        else if (startBehaviorTpye == StartBehaviorType.Move)
        {
            SpecifyMoveStartBehavior();
        }
        else if (startBehaviorTpye == StartBehaviorType.Attack)
        {
            SpecifyAttackStartBehavior();
        }
    }

    private bool RandomBehavior(out AIBehavior behavior)
    {
        // Integer Random.Range excludes the upper bound, so with two normal behaviours rndIndex is
        // 0 or 1; with none, the index is not used and the method returns false with a null
        // behaviour.
        int rndIndex = UnityEngine.Random.Range(0, mNormalBehaviorsNum);

        if (mNormalBehaviorsNum >= 1)
        {
            behavior = normalBehaviors[rndIndex];
            return true;
        }

        behavior = null;

        return false;
    }

    public override void Update()
    {
        base.Update();
        //呼叫附近的怪物加入该怪物的攻击列表
        if (enemies.Count > 0 && AISystem.Instance != null)
        {
            AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.CallCompanion, enemies[0]), transform.position, 10f, null);
        }
    }

    public override void OnEvent(AIEvent e)
    {
        // Dead events are consumed here and never reach base.OnEvent; in CrazyBattle mode the dead
        // object stays in enemies.
        if (e.id == AIEventID.Dead)
        {
            GameObject dead = e.GetData<GameObject>();
            //在混乱之战模式中不从Enemies列表中删除
            if (GameMode.CurGameMode != eGameMode.CrazyBattle)
            {
                HandleEnemyDead(dead);
            }
        }
        else
        {
            base.OnEvent(e);
        }
    }

    public virtual void OnNormalBehaviorDone()
    {
        // Alternates between the first two normal behaviours; with fewer than two it does nothing,
        // and if the current behaviour is neither of them, element 0 is chosen.
        if (normalBehaviors == null || normalBehaviors.Length < 2)
        {
            return;
        }
        AIBehavior behavior = null;
        if (currentBehavior == normalBehaviors[0])
        {
            behavior = normalBehaviors[1];
        }
        else
        {
            behavior = normalBehaviors[0];
        }
        TrySwitchBehavior(behavior);
    }

    /// <summary>
    /// Unlike TrySwitchBehavior there is no sameness check: if attack is already current it is
    /// disabled and enabled again, which is how HandleEnemyDead and OnTrigger restart the attack.
    /// Needs currentBehavior and attackBehavior to be set.
    /// </summary>
    public void ForceSwitchToAttackBehavior()
    {
        currentBehavior.enabled = false;
        currentBehavior = attackBehavior;
        currentBehavior.enabled = true;
    }

    public void SwitchToIdleBehavior()
    {
        if (idleBehavior != null)
        {
            TrySwitchBehavior(idleBehavior);
        }
    }

    public void HandleEnemyDead(GameObject dead)
    {
        if (dead != null)
        {
            if (enemies != null && enemies.Count > 0 && enemies.Contains(dead))
            {
                enemies.Remove(dead);
            }
            // Only an active attack reacts: its targets are cleared and it restarts while enemies
            // remain, otherwise the monster falls back to idle; other behaviours just lose the
            // list entry.
            if (currentBehavior == attackBehavior)
            {
                if (enemies != null && enemies.Count > 0)
                {
                    if (attackBehavior != null)
                    {
                        if (dead == attackBehavior.CurCollidedAttackTarget)
                        {
                            attackBehavior.CurCollidedAttackTarget = null;
                        }
                        attackBehavior.curAttackTarget = null;
                    }
                    ForceSwitchToAttackBehavior();
                }
                else
                {
                    SwitchToIdleBehavior();
                }
            }
        }
    }
	
    private void TrySwitchBehavior(AIBehavior aiBehavior)
    {
        if (aiBehavior == null)
        {
            return;
        }
        // Switching to the behaviour that is already current does nothing, so it is not
        // re-enabled.
        if (currentBehavior != aiBehavior)
        {
            currentBehavior.enabled = false;
            currentBehavior = aiBehavior;
            currentBehavior.enabled = true;
        }
    }

    private void SpecifyIdleStartBehavior()
    {
        if (idleBehavior != null)
        {
            startBehavior = idleBehavior;
        }
    }

    private void SpecifyMoveStartBehavior()
    {
        if (moveBehavior != null)
        {
            // A move start passes this controller's moveSpeed and specifyTargets on to
            // moveBehavior before selecting it.
            moveBehavior.moveSpeed = moveSpeed;
            moveBehavior.specifyTargets = specifyTargets;
            startBehavior = moveBehavior;
        }
    }

    private void SpecifyAttackStartBehavior()
    {
        if (attackBehavior != null)
        {
            // Each non-null specified target becomes an enemy before the attack behaviour is
            // chosen as the start, so the attack begins with targets.
            for (int i = 0, count = specifyTargets.Count; i < count; i++)
            {
                Transform target = specifyTargets[i];
                if (target != null)
                {
                    AddEnemy(target.gameObject);
                }
            }
            startBehavior = attackBehavior;
        }
    }


    void OnAttack(GameObject beAttacker)
    {
        // Attack sounds play only while the attack behaviour is current.
        if (currentBehavior == attackBehavior)
        {
            PlayAttackSound();
        }
    }

    private void PlayAttackSound()
    {
        if (attackAudioClips == null || attackAudioClips.Length == 0)
        {
            return;
        }
        // Picks a random clip; a null slot in the array plays nothing.
        int rndIndex = UnityEngine.Random.Range(0, attackAudioClips.Length);

        AudioClip attackAudio = attackAudioClips[rndIndex];

        if (attackAudio != null)
        {
            SoundManager.PlaySFX(attackAudio, transform.position);
        }
    }

    void OnTrigger(GameObject collider)
    {
        if (collider == null)
        {
            return;
        }

        // Touching an Allies-tagged unit makes it both the collided and the current target, then
        // restarts the attack once the attack behaviour is assigned.
        if (collider.tag.Equals(GameTags.Allies))
        {
            AddEnemy(collider);
            if (attackBehavior != null)
            {
                attackBehavior.CurCollidedAttackTarget = collider;
                attackBehavior.curAttackTarget = collider;
                ForceSwitchToAttackBehavior();
            }
        }
    }

    //进入攻击状态的小野人统计
    public static void AddAttackMonster(GameObject monster)
    {
        if (monster == null)
        {
            return;
        }
        if (attackList.Contains(monster))
        {
            return;
        }

        attackList.Add(monster);
    }

    public static void RemoveAttackMonster(GameObject monster)
    {
        if (monster == null)
        {
            return;
        }
        attackList.Remove(monster);
    }

    public static bool ContainsAttackMonster(GameObject monster)
    {
        return attackList.Contains(monster);
    }

    public static int AttackMonsterNum()
    {
        return attackList.Count;
    }

    public static int FocusedMonsterNum()
    {
        return focusedMonsterList.Count;
    }

    /// <summary>
    /// Same rules as the attack list: null and already-present monsters are ignored, and
    /// FocusedMonsterNum reports the count.
    /// </summary>
    public static void AddFoucusMonster(GameObject monster)
    {
        if (monster == null)
        {
            return;
        }
        if (focusedMonsterList.Contains(monster))
        {
            return;
        }

        focusedMonsterList.Add(monster);
    }

    public static void RemoveFoucusMonster(GameObject monster)
    {
        if (monster == null)
        {
            return;
        }
        focusedMonsterList.Remove(monster);
    }
}
