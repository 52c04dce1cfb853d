/*
 * Brings a flying unit down and holds it there. On enable, it starts the fly-blast animation, sets
 * m_IsOnDamage on the Thor controller, and enables the box collider and gravity so the unit falls.
 * A UnitBeHitToTheGround event plays the landing animation and starts a ground timer. After
 * m_SquatPantTime seconds, the behavior raises Done and switches the collider and gravity back
 * off.
 */
using UnityEngine;

public class BehaviorFlySquatPantSmart : AIBehaviorSmart
{
	/// <summary>
	/// Seconds to stay on the ground after landing before reporting Done.
	/// </summary>
	private float m_SquatPantTime;
	protected bool m_IsOnTheGround;
	private float fDelaySquatPantAccTime;

	public BehaviorFlySquatPantSmart( Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
		:base (animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
	{

	}

	public override void InitCustomizedParam(float SquatPantTime_, bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f)
	{
		this.bHasCoolDown = hasCoolDown_;
		this.fCoolDownTime = coolDownTime_;
		this.fBehaviorDelayTime = behaviorDelayTime_;
		m_SquatPantTime = SquatPantTime_;
	}

	public override void OnEnable()
	{
		base.OnEnable();

		fDelaySquatPantAccTime = 0.0f;
		m_IsOnTheGround = false;
		animator.SetTrigger("OnFlyBlast");
		// Requires AIControllerThor, BoxCollider and Rigidbody on the same object.
		gameObject.GetComponent<AIControllerThor>().m_IsOnDamage = true;
		gameObject.GetComponent<BoxCollider>().enabled = true;
		gameObject.GetComponent<Rigidbody>().useGravity = true;
	}

	public override void OnDisable()
	{
		base.OnDisable();

		animator.SetTrigger("Invalid");
	}

	public override void Update()
	{
		base.Update();

		if (bPaused)
			return;

		if (targetEnemy != null)
		{
			this.AdjustDirection();
		}

		// The timer runs only after UnitBeHitToTheGround arrives. Until then, the unit just turns
		// toward its target.
		if (m_IsOnTheGround)
		{
			fDelaySquatPantAccTime += Time.deltaTime;

			if (fDelaySquatPantAccTime > m_SquatPantTime)
			{
				// Done is raised on each frame past the limit until the behavior is disabled, and
				// collider and gravity are turned off again.
				aiController.OnTrigger(BehaviorTriggerType.Done);
				gameObject.GetComponent<BoxCollider>().enabled = false;
				gameObject.GetComponent<Rigidbody>().useGravity = false;
			}
		}
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);

		if (e.id == AIEventID.UnitBeHitToTheGround)
		{
			animator.SetTrigger("FlyToGround");
			m_IsOnTheGround = true;
		}
	}
}
