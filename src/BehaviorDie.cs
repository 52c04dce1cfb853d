/*
 * Plays a unit's death. On enable it announces the death to the AI system and picks a head-shot or
 * normal death animation from the controller's lethal hit part. It also spawns a death effect and
 * sound, and stops the NavMeshAgent so the body stays put. The body is destroyed at once when the
 * mission is nearly complete or the main mission is done; otherwise Update destroys it after
 * timeToDestroy seconds. Turning needRemoveBody off keeps the body in both cases.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BehaviorDie : AIBehavior
{
    /// <summary>
    /// Seconds the body remains before Update destroys it.
    /// </summary>
    public float timeToDestroy;
    public AudioClip dieAudioClip;
    public AudioClip hitAudioClip;
    public Transform m_DeadEffectPoint;
    public GameObject m_DeadEffect;
    GameObject DeadEffectClone;
    NavMeshAgent agent;

    public bool needRemoveBody = true;

    public string normalDeadTrigger = "NormalDead";
    public string headShootDeadTrigger = "HeadShootDead";
    public string heartShootDeadTrigger = "HeartShootDead";

    public override void OnEnable()
    {
        base.OnEnable();
        // Update removes the body once behaviorStayTime, zeroed on every enable, passes this value.
        if (AISystem.Instance != null)
        {
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitDie, gameObject));
        }

        if (aiController != null && animator != null)
        {
            // An empty head-shot trigger falls through to the normal death. If the normal trigger
            // is also empty, no animation, effect or sound plays.
            if(headShootDeadTrigger.Length > 0 && aiController.lethalPart == HitPart.Head)
            {
                // The clone is kept, so enabling the behaviour again does not spawn a second
                // effect.
                if (DeadEffectClone == null)
                {
                    if (m_DeadEffect != null)
                    {
                        DeadEffectClone = Instantiate(m_DeadEffect) as GameObject;
                    }
                    
                    if( m_DeadEffectPoint != null && DeadEffectClone != null )
                    {
                        DeadEffectClone.transform.position = m_DeadEffectPoint.transform.position;
                    }
                }
                PlayAudio();
                animator.SetTrigger(headShootDeadTrigger);
            }
            else if (normalDeadTrigger.Length > 0)
            {
                if (DeadEffectClone == null)
                {
                    if (m_DeadEffect != null)
                    {
                        DeadEffectClone = Instantiate(m_DeadEffect) as GameObject;
                    }

                    if (m_DeadEffectPoint != null && DeadEffectClone != null)
                    {
                        DeadEffectClone.transform.position = m_DeadEffectPoint.transform.position;
                    }
                }
                PlayAudio();
                animator.SetTrigger(normalDeadTrigger);
            }
        }

        // The agent is stopped and switched off so it no longer moves or turns the dying body.
        agent = GetComponent<NavMeshAgent>();
        if(agent != null)
        {
            agent.speed = 0;
            agent.updatePosition = false;
            agent.updateRotation = false;
            agent.enabled = false;
        }
        // 剧情模式下，任务快要完成时不生成 尸体
        if(GameManager.Instance.curMissionState == MissionState.NearlyCompleted || MissionSystem.Instance.isMainMissionComplate)
        {
            // needRemoveBody also governs this early removal; with it off, the body stays even
            // here.
            if(needRemoveBody)
            {
                Destroy(gameObject);
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Update()
    {
        base.Update();

        if (behaviorStayTime > timeToDestroy && needRemoveBody)
        {
            Destroy(gameObject);
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
    }


    /// <summary>
    /// Plays only dieAudioClip, at the body's position.
    /// </summary>
    void PlayAudio()
    {
        if (dieAudioClip != null)
        {
            SoundManager.PlaySFX(dieAudioClip, transform.position); 
        }
    }

}
