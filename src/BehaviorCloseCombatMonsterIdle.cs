/*
 * Idle behavior for close-combat monsters. On enable it watches the player, or the first entry of
 * enemies, and unless that unit is stealthing it registers it as an enemy and fires
 * EncounterEnemies. Otherwise it sets an IdleN animator value, either fixed by
 * specifyIdleStateName or drawn at random. Update counts stay time against idleTime and calls an
 * overridable hook, and OnDisable clears the Idle value unless the application is quitting.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class BehaviorCloseCombatMonsterIdle : BehaviorIdle
{
    public GameObject[] enemies;

    private bool mIsQuiting;

    public string specifyIdleStateName;

    private int mCurSpecifyIdleAnimIdx;

    public int nIdleNum = 3;

    //遭遇敌人后的第一个状态
    public string encounterEnemyStateName = string.Empty;

    public override void Awake()
    {
        base.Awake();

        mIsQuiting = false;

        if (!specifyIdleStateName.Equals(string.Empty))
        {
            // Reads the single character at index 4, so "Idle2" gives 2. Shorter names or a
            // non-digit there throw.
            mCurSpecifyIdleAnimIdx = Convert.ToInt32(specifyIdleStateName.Substring(4, 1));
        }
    }

    public override void OnEnable()
    {
        GameObject target = null;
        bool bFlag = false;
        bool bStealth = false;
        // With no configured enemies, the player singleton is the one watched.
        if (enemies == null || enemies.Length == 0)
        {
            target = PlayerController.Instance.gameObject;
            bStealth = PlayerController.Instance.isStealthing;
        }
        else
        {
            target = enemies[0];
            if (target)
            {
                PlayerController pc = target.GetComponent<PlayerController>();
                if (pc != null)
                {
                    bStealth = pc.isStealthing;
                }
            }
        }

        if (target != null)
        {
            bool bRaySee = true;

            if (!bStealth && bRaySee && aiController != null)
            {
                aiController.AddEnemy(target);

                // startPlayStateName is what SetMoveAnimation plays from the Default state, so the
                // encounter state comes first after the switch.
                aiController.startPlayStateName = encounterEnemyStateName;

                aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);

                bFlag = true;
            }
        }

        // The idle animation is set only while this behavior is still enabled and no enemy was
        // registered above.
        if (enabled && !bFlag)
        {
            //转换idle
            SetIdleAnimation();
        }

        base.OnEnable();
    }

    private void SetIdleAnimation()
    {
        if (aiController != null)
        {
            int idle = 0;
            // Zero or less means random. Range(1, nIdleNum + 1) with ints gives 1 to nIdleNum, so
            // 1 to 3 with the default of 3.
            if (mCurSpecifyIdleAnimIdx <= 0)
            {
                idle = UnityEngine.Random.Range(1, nIdleNum + 1);
            }
            else
            {
                idle = mCurSpecifyIdleAnimIdx;
            }

            //重置为下个状态
            aiController.startPlayStateName = "Idle" + idle;

            // Idle is written only outside Default and outside every Idle1 to IdleN state, so an
            // idle already playing is not restarted.
            if (animator != null)
            {
                AnimatorStateInfo tempState = animator.GetCurrentAnimatorStateInfo(0);
                if (!tempState.IsName("Default"))
                {
                    bool bAllowSet = true;
                    for (int i = 1; i <= nIdleNum; i++)
                    {
                        if (tempState.IsName("Idle" + i))
                        {
                            bAllowSet = false;
                            break;
                        }
                    }

                    if (bAllowSet)
                    {
                        animator.SetInteger("Idle", idle);
                    }
                }
            }
        }
    }

    public override void OnDisable()
    {
        // Skipped during application quit so the animator is not touched on shutdown.
        if (!mIsQuiting && animator != null)
        {
            animator.SetInteger("Idle", 0);
        }

        base.OnDisable();
    }


    /// <summary>
    /// Once behaviorStayTime passes idleTime, the hook is called on every later frame, because the
    /// timer is not reset here.
    /// </summary>
    public virtual void Update()
    {
        behaviorStayTime += Time.deltaTime;
        if (behaviorStayTime > idleTime)
        {
            NfyControllerBehaviorDone();
        }
    }

    /// <summary>
    /// Empty hook for subclasses to react when the idle time is used up.
    /// </summary>
    protected virtual void NfyControllerBehaviorDone()
    {
    }

    private void OnApplicationQuit()
    {
        mIsQuiting = true;
    }
}
