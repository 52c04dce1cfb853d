/*
 * Drives a unit's collided reaction. Once enabled, it turns the unit on the horizontal plane to
 * face the drop target. It then fires the Collided animation trigger and moves the unit along the
 * straight line to that target until it would pass it. At that point it snaps the unit onto the
 * target and reports Done to its controller. InitCustomizedParam must run first, because OnEnable
 * reads the target's position, and Update advances a small stage machine from ReadyCollid to
 * Colliding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BehaviorCollidedSmart : AIBehaviorSmart
{
    private enum CollidedStage: int
    {
        ReadyCollid = 0,
        Colliding,
        Collided
    }

    /// <summary>
    /// This starting value is replaced by ReadyCollid in OnEnable, so every activation begins with
    /// the turn.
    /// </summary>
    private CollidedStage eCollidedStage = CollidedStage.Colliding;
    /// <summary>
    /// Seconds spent turning to face the target before the move starts.
    /// </summary>
    private float fRotationDuration = 0.2f;
    private float fRotationTimeAcc = 0;
    /// <summary>
    /// Fraction of vecRoute covered per second. vecRoute is the full start-to-target vector and is
    /// not normalised, so travel time is about 1 / fCollidedSpeed whatever the distance; a speed of
    /// 2 arrives in roughly half a second.
    /// </summary>
    private float fCollidedSpeed;
    /// <summary>
    /// Distance to the target measured at the start of each Colliding frame. A larger distance
    /// after the step means the unit has passed the target.
    /// </summary>
    private float m_Magnitude;
    private Vector3 vecTargetForward;
    private Vector3 vecRoute;
    private Vector3 vecCurForward;
    private Transform transDropTarget;
    private string type;
    bool m_BeCollided = false;
    public BehaviorCollidedSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_) :
        base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
    {

    }

    /// <summary>
    /// Stores the target and speed, plus the base cool-down and delay settings. Must be called
    /// before the behaviour is enabled.
    /// </summary>
    public override void InitCustomizedParam(Transform CollidedTarget_, float CollidedSpeed_, string type_ = "", bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
    {
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;

        fCollidedSpeed = CollidedSpeed_;
        transDropTarget = CollidedTarget_;

        fBehaviorDelayTime = behaviorDelayTime_;
        type = type_;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        m_BeCollided = false;
        fRotationTimeAcc = 0;
        eCollidedStage = CollidedStage.ReadyCollid;
        m_Magnitude = 0;
        // The facing direction is flattened to y = 0 so the turn only yaws. vecRoute below keeps
        // the height difference, so the move itself can rise or fall.
        vecTargetForward = transDropTarget.position - transform.position;
        vecTargetForward.y = 0;

        vecCurForward = transform.forward;

        vecRoute = transDropTarget.position - transform.position;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        animator.ResetTrigger("DropDown");
    }

    public override void Update()
    {
        base.Update();
        if (bPaused)
        {
            return;
        }
        if (bEnabled == false || GameManager.isPause)
        {
            return;
        }

        if (eCollidedStage == CollidedStage.ReadyCollid)
        {
            if (fRotationTimeAcc < fRotationDuration)
            {
                fRotationTimeAcc += Time.deltaTime;
                // Slerp starts from the already-turned direction with a growing t, so the turn
                // closes faster than linearly. It lands exactly on target once t reaches 1 at 0.2
                // seconds.
                vecCurForward = Vector3.Slerp(vecCurForward, vecTargetForward, fRotationTimeAcc / fRotationDuration);
                transform.forward = vecCurForward;
            }
            else
            {
                fRotationTimeAcc = 0;
                eCollidedStage = CollidedStage.Colliding;
                // The trigger fires on the frame the stage changes, so movement begins on the
                // following frame.
                animator.SetTrigger("Collided");
            }
        }
        else if(eCollidedStage == CollidedStage.Colliding)
        {
            m_Magnitude = (transform.position - transDropTarget.position).magnitude;
            if ((transform.position - transDropTarget.position).magnitude > m_Magnitude)
            {
                transform.position = transDropTarget.position;
                OnBehaviorDone();
            }
            else
            {
                // The step is scaled by frame time. For example, a 4-unit route at speed 0.5 moves
                // 2 units per second.
                Vector3 dis = vecRoute * fCollidedSpeed * Time.deltaTime;
                transform.position += dis;
                // m_BeCollided latches true once the unit comes within 0.6 units of the target.
                // Only OnEnable clears it.
                if ((transform.position - transDropTarget.position).magnitude <= 0.6f && !m_BeCollided)
                {
                    m_BeCollided = true;
                }
                // Stepping past the target makes the distance exceed the value measured before the
                // step. The unit is then placed exactly on the target instead of overshooting, and
                // the controller is told the move is done.
                if ((transform.position - transDropTarget.position).magnitude > m_Magnitude)
                {
                    transform.position = transDropTarget.position;
                    OnBehaviorDone();
                }
            }
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
        // A deleted unit is dropped from this controller's enemy list.
        if (e.id == AIEventID.DeleteEnemy)
        {
            GameObject obj = e.GetData<GameObject>();
            if (aiController != null)
            {
                aiController.EnemyList.Remove(obj);
            }
        }else if(e.id == AIEventID.ReceiveDamage)
        {
            base.OnEvent(e);

            // A damage event that carries an attacker registers that attacker as an enemy and
            // raises BeAttack. One with no attacker raises BeConcealedBodyAttack instead.
            GameObject obj = e.GetData<GameObject>();
            if(obj != null)
            {
                aiController.AddEnemy(obj);

                if (aiController != null)
                {
                    aiController.OnTrigger(BehaviorTriggerType.BeAttack);
                }
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }else if(e.id == AIEventID.ReceiveComboDamage)
        {
            aiController.OnTrigger(BehaviorTriggerType.BeComboAttack);
        }else if(e.id == AIEventID.ReceiveSingleStrongDamage)
        {
            aiController.OnTrigger(BehaviorTriggerType.BeAttackBadly);
        }
    }

    /// <summary>
    /// Sets the ground status before raising Done, so the status is already in place when the Done
    /// trigger is handled.
    /// </summary>
    void OnBehaviorDone()
    {
        if (aiController != null)
        {
            aiController.EPosStatus = AIControllerSmart.PosStatus.ON_GROUND;
            aiController.OnTrigger(BehaviorTriggerType.Done);
        }
    }
}
