/*
 * Summons helper monsters at a set point: after a short wait it spawns three monsters with
 * effects, about 0.4 s apart, and then sends Done to the controller. Update sends each frame to
 * the handler for the current stage, and OnEnable resets all counters so every activation runs the
 * full sequence again.
 */
using UnityEngine;

public class BehaviorCallingMonstersSmart : AIBehaviorSmart {

    [HideInInspector]
    private enum CallingState
    {
        Invalid = 0,
        Ready = 1,
        Calling = 2,
        End = 3,        
    }
    public GameObject m_CallingMonster = null;
    public Transform m_CallingPoint = null;
    public GameObject m_CallingEffect = null;

    private CallingState m_CurStage = CallingState.Invalid;
    
    /// <summary>
    /// Seconds counted in Ready; Calling starts once it passes 0.2.
    /// </summary>
    public float m_WaitingForCalling = 0.0f;
    private int m_CallingTimes = 0;
    public float m_CallingOnceTime = 0.0f;
    public float m_AllCallingTime = 0.0f;
    public float m_CallingTimeAcc = 0.0f;//时间积累量

    public BehaviorCallingMonstersSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
       : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
        
    }

    public override void InitCustomizedParam(GameObject gameObject_, Transform callingPoint_, GameObject callingEffect_, bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f)
    {
        m_CallingMonster = gameObject_;
        m_CallingPoint = callingPoint_;
        m_CallingEffect = callingEffect_;
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        m_CallingTimes = 0;
        m_CallingTimeAcc = 0.0f;
        m_WaitingForCalling = 0.0f;
        m_CallingOnceTime = 0.0f;
        m_AllCallingTime = 0.0f;

        m_CurStage = CallingState.Ready;
        animator.SetTrigger("CallingHelp");
    }

    public override void Update()
    {
        base.Update();

        if (m_CurStage == CallingState.Ready)
        {
            Ready();
            return;
        }
        else if (m_CurStage == CallingState.Calling)
        {
            Calling();
            return;
        }
        else if (m_CurStage == CallingState.End)
        {
            End();
            return;
        }

    }

    private void Ready()
    {
        // Frame-based: at 60 fps about 13 frames pass before Calling starts.
        if (m_WaitingForCalling > 0.2f)
        {
            m_CurStage = CallingState.Calling;
        }
        else
        {
            m_WaitingForCalling += Time.deltaTime;
        }

    }

    private void Calling()
    {
        // The third spawn sets the count to 3; End begins on the next frame and Done is sent on
        // the frame after that.
        if (m_CallingTimes >= 3)
        {
            m_CurStage = CallingState.End;
        }
        else if (m_CallingOnceTime > 0.4f)
        {
            // The timer resets on each spawn, so spawns fall about 0.4 s apart, roughly 0.6, 1.0
            // and 1.4 s after enabling.
            m_CallingTimes++;
            m_CallingOnceTime = 0.0f;

            //召唤出士兵，加上特效时间
            if (m_CallingEffect != null)
            {
                GameObject action = Instantiate(m_CallingEffect, m_CallingPoint.position, Quaternion.identity) as GameObject;
                
            }


            RefreshMonster();

        }
        else
        {
            m_CallingOnceTime += Time.deltaTime;
        }
    }

    private void End()
    {
        // Going Invalid stops Update from sending Done again before the controller changes
        // behaviour.
        m_CurStage = CallingState.Invalid;
        aiController.OnTrigger(BehaviorTriggerType.Done);
    }

    public void RefreshMonster()
    {
        // The prefab must carry BehaviorTransposition, AIController_CloseCombatMonster and
        // AICharacterAttribute, because their results are used without null checks.
        if (null != m_CallingMonster && null != m_CallingPoint)
        {
            GameObject newMonster = Instantiate(m_CallingMonster, m_CallingPoint.position, Quaternion.identity) as GameObject;

            // The new monster's only move target is the calling point it spawned at.
            BehaviorTransposition trans = newMonster.GetComponent<BehaviorTransposition>();
            trans.moveTargets = new Transform[1];
            trans.moveTargets[0] = m_CallingPoint;
            
            AIController_CloseCombatMonster controller = newMonster.GetComponent<AIController_CloseCombatMonster>();
            controller.entity_type = E_EntityType.EntityType_Unknown;

            AICharacterAttribute attr = newMonster.GetComponent<AICharacterAttribute>();

            attr.InitAttrs(9, 0);
            
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

}
