/*
 * Drives one Dean ranged attack. Enabling it registers it in sCurAttack and sets the Attack
 * animator integer, and animation events do the rest. OnStartAttack launches a MonsterMissile and
 * OnAttackAnimationFinish starts a random stand-still. Once that time has passed, Update reports
 * Done to the controller.
 */
using UnityEngine;

public class BehaviorDeanAttack : AIBehavior
{

    public BehaviorDeanAttack switchAttack = null;
    /// <summary>
    /// Most recently enabled attack, read by the stand and veer behaviours; this class never clears
    /// it.
    /// </summary>
    public static BehaviorDeanAttack sCurAttack = null;

    public string standStillTrigger;

    
    public MonsterMissile projectilePrefab;

    public int attackAnimationIndex;

    public Transform target;

    public float standStillMinTime;
    public float standStillMaxTime;

    private float mStandStillTime;
    private float mStandStillAccTime;

    private bool mNeedStandStill;

    public override void OnEnable()
    {
        sCurAttack = this;
        base.OnEnable();

        if (animator != null)
        {
            animator.SetInteger("Attack", attackAnimationIndex);
        }


        // Float Random.Range includes both ends: a min of 1 and a max of 3 give a pause anywhere
        // from 1 to 3 seconds.
        mStandStillTime = UnityEngine.Random.Range(standStillMinTime, standStillMaxTime);

        mNeedStandStill = false;
    }

    public override void Update()
    {
        if (mNeedStandStill)
        {
            mStandStillAccTime += Time.deltaTime;

            // Strictly greater: with a 2 s stand-still, Done fires on the first frame after the
            // accumulated time passes 2 s, and Attack is reset to 0 before it.
            if (mStandStillAccTime > mStandStillTime)
            {
                mStandStillAccTime = 0.0f;

                mNeedStandStill = false;

                if (aiController != null)
                {
                    if (animator != null)
                    {
                        animator.SetInteger("Attack", 0);

                    }
                    aiController.OnTrigger(BehaviorTriggerType.Done);
                }
            }
        }
    }

    private void Attack()
    {
        if (aiController != null && projectilePrefab != null)
        {

            MonsterMissile projectile = Instantiate(projectilePrefab, aiCharacterAttribute.firePoint.position, Quaternion.identity) as MonsterMissile;
            if (projectile != null)
            {
                // The missile faces along the fire point's negative right axis and gets a
                // destination only when target is set.
                projectile.transform.forward = -aiCharacterAttribute.firePoint.right;

                if (target != null)
                {
                    projectile.SetMissileInfo(this.gameObject, target.position, aiCharacterAttribute);
                }
            }
        }
    }

    void OnStartAttack(int nEventID)
    {
        // Animation events are ignored while this behaviour is disabled.
        if (!this.enabled)
        {
            return;
        }

        Attack();
    }

    void OnAttackAnimationFinish(int nEventID)
    {
        if (!this.enabled)
        {
            return;
        }

        // An empty standStillTrigger skips the animator change, but the stand-still still begins.
        if (standStillTrigger.Length > 0 && animator != null)
        {
            animator.SetInteger("Attack", 0);
            animator.SetTrigger(standStillTrigger);
        }
        mNeedStandStill = true;
    }
    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }
}
