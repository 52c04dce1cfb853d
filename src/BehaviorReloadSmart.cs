/*
 * Timed reload behaviour. On enable it zeroes a timer and sets the animator's BeginReload integer
 * to 1 on the ground or 2 in any other position. Update waits until the timer passes fReloadTime,
 * then refills the clip, clears the empty-ammo flag on whichever listed controller component is
 * attached, reports Done and sets BeginReload to -1. Disabling also zeroes the timer and writes
 * -1, so a reload interrupted before the time passes leaves the ammo count unchanged.
 */
using UnityEngine;

public class BehaviorReloadSmart : AIBehaviorSmart
{
    // 换弹持续时间
    float fReloadTime;
    // 换弹计时器
    float m_ReloadTimeAcc = 0.0f;

    public BehaviorReloadSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
        : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
    }

    /// <summary>
    /// Only the reload time is specific to this behaviour. If this is never called, fReloadTime
    /// stays 0 and the reload completes on the second update.
    /// </summary>
    public override void InitCustomizedParam(float reloadTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f)
    {
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
        fReloadTime = reloadTime_;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        m_ReloadTimeAcc = 0.0f;

        // The animator receives 1 for the ON_GROUND position and 2 for every other PosStatus
        // value.
        if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
        {
            animator.SetInteger("BeginReload", 1);
        }
        else
        {
            animator.SetInteger("BeginReload", 2);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        m_ReloadTimeAcc = 0.0f;

        // Both positions write -1, replacing the 1 or 2 written in OnEnable.
        if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
        {
            animator.SetInteger("BeginReload", -1);
        }
        else
        {
            animator.SetInteger("BeginReload", -1);
        }
    }

    public override void Update()
    {
        base.Update();

        if (bPaused)
        {
            return;
        }

        // Same check-then-add timing as the provoke timer: the refill happens on the first update
        // after the accumulated time exceeds fReloadTime.
        if (m_ReloadTimeAcc > fReloadTime)
        {
            // The clip is set to clipSize in one step rather than adding the missing rounds.
            aiCharacterAttribute.curAmmoNum = aiCharacterAttribute.clipSize;
            // Only the first matching controller type, in this order, has m_IsAmmoEmpty cleared.
            // An object with none of these components just gets its ammo count refilled.
            if (gameObject.GetComponent<AIControllerThor>() != null)
            {
                gameObject.GetComponent<AIControllerThor>().m_IsAmmoEmpty = false;
            }
            else if (gameObject.GetComponent<AIControllerCopter>() != null)
            {
                gameObject.GetComponent<AIControllerCopter>().m_IsAmmoEmpty = false;
            }
            else if (gameObject.GetComponent<AIControllerTurret>() != null)
            {
                gameObject.GetComponent<AIControllerTurret>().m_IsAmmoEmpty = false;
            }
            else if (gameObject.GetComponent<AIControllerMachineGunner>() != null)
            {
                gameObject.GetComponent<AIControllerMachineGunner>().m_IsAmmoEmpty = false;
            }
            
            // The timer is not reset here; it is zeroed by OnDisable and OnEnable.
            aiController.OnTrigger(BehaviorTriggerType.Done);
            if (aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
            {
                animator.SetInteger("BeginReload", -1);
            }
            else
            {
                animator.SetInteger("BeginReload", -1);
            }
        }
        else
        {
            m_ReloadTimeAcc += Time.deltaTime;
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

		// 呼叫
		if (e.id == AIEventID.CallCompanion)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null && aiController != null)
			{
				if (aiController.AddEnemy(enemy))
				{
					aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
				}
			}
		}


        if (e.id == AIEventID.ReceiveDamage)
        {
            var enemy = e.GetData<GameObject>();
            if (enemy != null)
            {
                aiController.AddEnemy(enemy);
                aiController.OnTrigger(BehaviorTriggerType.BeAttack);
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }

        // 击到掩体后的AI，跳弹
        if (e.id == AIEventID.RicochetSound)
        {
            var enemy = e.GetData<GameObject>();
            if (enemy != null && aiController != null)
            {
                aiController.AddEnemy(enemy);
            }
            else
            {
            }
        }
    }
}
