/*
 * Runs the death of a unit under AIControllerSmart, with an optional falling-crash variant.
 * OnEnable announces the death except for units with AIControllerUAV, fires the Dead trigger
 * except for copters, and disables the NavMeshAgent. Update then plays the death effect and sound
 * once and destroys the object after timeToDestroy seconds. With m_IsNeedDrop set, it first turns
 * on gravity, adds a box collider and spins the body for timeToDestroy seconds before the effect
 * and a second timeToDestroy wait. m_IsDead gates that sequence, and OnEvent clears it for a
 * copter hit to the ground; InitCustomizedParam must run before enabling.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorDieSmart : AIBehaviorSmart
{
    public float timeToDestroy;
    public AudioClip DeadAudioClip;
    public GameObject DeadEffect;
    public Transform DeadEffectPoint;

    private GameObject DeadEffectClone;
    private NavMeshAgent NMAgent;
    /// <summary>
    /// Starts true. It is cleared when destruction is requested or a copter reports hitting the
    /// ground, which stops the Update sequence.
    /// </summary>
    private bool m_IsDead = true;

    /// <summary>
    /// Seconds counted toward destruction, accumulated in Update.
    /// </summary>
    private float m_TimeToDestroy;
    private bool m_IsNeedDrop;//if you want to drop down to ground set true
    /// <summary>
    /// Seconds the dropping body has spun so far. The spin lasts until this reaches timeToDestroy.
    /// </summary>
    private float m_DropTimeAcc;

    protected bool m_IsOnTheGround;
    private BoxCollider m_DropBox;
    public BehaviorDieSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_) :
        base(animator_, aiController_, aiCharacterAttribute_, gameObject_)
    {

    }

    public override void InitCustomizedParam(GameObject DeadEffect_, Transform DeadEffectPoint_, AudioClip DeadAudioClip_, bool isNeedDrop_, float ftimeToDestroy_, float behaviorDelayTime_ = 0)
    {
        DeadAudioClip = DeadAudioClip_;
        DeadEffect = DeadEffect_;
        DeadEffectPoint = DeadEffectPoint_;
        fBehaviorDelayTime = behaviorDelayTime_;
        timeToDestroy = ftimeToDestroy_;
        m_IsNeedDrop = isNeedDrop_;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Units carrying AIControllerUAV are not announced as dead.
        if (AISystem.Instance != null && gameObject.GetComponent<AIControllerUAV>() == null)
        {
            AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitDie, gameObject));
        }

        // Copters get no Dead trigger here; theirs comes from OnEvent when they hit the ground.
        if (gameObject.GetComponent<AIControllerCopter>() != null)
        {
        }
        else if (aiController != null && animator != null)
        {
            animator.SetTrigger("Dead");
        }
        NMAgent = gameObject.GetComponent<NavMeshAgent>();
        if (NMAgent != null)
        {
            NMAgent.speed = 0;
            NMAgent.updatePosition = false;
            NMAgent.updateRotation = false;
            NMAgent.enabled = false;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Update()
    {
        base.Update();
        // The paused branch repeats the sequence below without returning, so on a paused frame
        // both this block and the one after it run.
        if (bPaused)
        {
            if (m_IsDead)
            {
                if (m_IsNeedDrop)
                {
                    // The drop path reads a Rigidbody without a null check, so a dropping unit
                    // needs one.
                    gameObject.GetComponent<Rigidbody>().useGravity = true;

                    if (m_DropBox == null)
                    {
                        m_DropBox = gameObject.AddComponent<BoxCollider>();
                        // The collider sits 3 units ahead along local z and 0.4 up. It is 2 wide,
                        // 0.4 tall and 5 long.
                        m_DropBox.center = new Vector3(0, 0.4f, 3);
                        m_DropBox.size = new Vector3(2, 0.4f, 5);
                        m_DropBox.enabled = true;
                    }

                    if (m_DropTimeAcc < timeToDestroy)
                    {
                        gameObject.transform.Rotate(0, -230 * Time.deltaTime, 0, Space.World);
                        m_DropTimeAcc += Time.deltaTime;
                    }
                    else
                    {
                        if (DeadEffectClone == null)
                        {
                            DeadEffectClone = Instantiate(DeadEffect) as GameObject;
                            if (DeadEffectPoint != null && DeadEffectClone != null)
                            {
                                PlayAudio();
                                DeadEffectClone.transform.position = DeadEffectPoint.transform.position;
                                animator.SetTrigger("Dead");
                            }
                        }

                        if (m_TimeToDestroy > timeToDestroy)
                        {
                            Destroy(gameObject);
                            m_DropTimeAcc = 0;
                        }
                        else
                        {
                            m_TimeToDestroy += Time.deltaTime;
                        }
                    }
                }
                else
                {
                    if (DeadEffectClone == null && DeadEffect != null)
                    {
                        DeadEffectClone = Instantiate(DeadEffect) as GameObject;
                        if (DeadEffectPoint != null && DeadEffectClone != null)
                        {
                            PlayAudio();
                            DeadEffectClone.transform.position = DeadEffectPoint.transform.position;
                            animator.SetTrigger("Dead");
                        }
                    }
                }
            }
            // This timer runs even when m_IsDead is false, so a paused unit is still destroyed
            // once it passes timeToDestroy.
            if (m_TimeToDestroy > timeToDestroy)
            {
                Destroy(gameObject);
                m_IsDead = false;
            }
            else
            {
                m_TimeToDestroy += Time.deltaTime;
            }
        }

        if (m_IsDead)
        {
            // Drop sequence: spin at 230 degrees per second about world Y for timeToDestroy
            // seconds, then spawn the effect once and count another timeToDestroy seconds. With 2,
            // the body turns about 460 degrees and is destroyed roughly 4 seconds after death.
            if (m_IsNeedDrop)
            {
                gameObject.GetComponent<Rigidbody>().useGravity = true;

                if (m_DropBox == null)
                {
                    m_DropBox = gameObject.AddComponent<BoxCollider>();
                    m_DropBox.center = new Vector3(0, 0.4f, 3);
                    m_DropBox.size = new Vector3(2, 0.4f, 5);
                    m_DropBox.enabled = true;
                }

                if (m_DropTimeAcc < timeToDestroy)
                {
                    gameObject.transform.Rotate(0, -230 * Time.deltaTime, 0, Space.World);
                    m_DropTimeAcc += Time.deltaTime;
                }
                else
                {
                    if (DeadEffectClone == null)
                    {
                        // Effect, sound and Dead trigger fire once, when the spin ends. The sound
                        // and the trigger only happen when DeadEffectPoint is set.
                        DeadEffectClone = Instantiate(DeadEffect) as GameObject;
                        if (DeadEffectPoint != null && DeadEffectClone != null)
                        {
                            PlayAudio();
                            DeadEffectClone.transform.position = DeadEffectPoint.transform.position;
                            animator.SetTrigger("Dead");
                        }
                    }

                    if (m_TimeToDestroy > timeToDestroy)
                    {
                        Destroy(gameObject);
                        m_DropTimeAcc = 0;
                    }
                    else
                    {
                        m_TimeToDestroy += Time.deltaTime;
                    }
                }
            }
            else
            {
                // Without a drop the effect spawns on the first frame. Dead is not fired again
                // here, since OnEnable already set it for non-copters.
                if (DeadEffectClone == null && DeadEffect != null)
                {
                    DeadEffectClone = Instantiate(DeadEffect) as GameObject;
                    if (DeadEffectPoint != null && DeadEffectClone != null)
                    {
                        PlayAudio();
                        DeadEffectClone.transform.position = DeadEffectPoint.transform.position;
                    }
                }
                if (m_TimeToDestroy > timeToDestroy)
                {
                    Destroy(gameObject);
                    // Clearing m_IsDead stops this block once Destroy has been requested.
                    m_IsDead = false;
                }
                else
                {
                    m_TimeToDestroy += Time.deltaTime;
                }
            }
        }
    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
        // Only copters react. Hitting the ground fires Dead, stops the Update sequence and records
        // m_IsOnTheGround.
        if (gameObject.GetComponent<AIControllerCopter>() != null)
        {
            if (e.id == AIEventID.UnitBeHitToTheGround)
            {
                animator.SetTrigger("Dead");
                m_IsDead = false;

                m_IsOnTheGround = true;
            }
        }
    }

    /// <summary>
    /// Plays DeadAudioClip at the unit's position; a null clip is skipped.
    /// </summary>
    void PlayAudio()
    {
        if (DeadAudioClip != null)
        {
            SoundManager.PlaySFX(DeadAudioClip, transform.position);
        }
    }
}
