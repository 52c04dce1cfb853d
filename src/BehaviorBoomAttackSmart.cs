/*
 * Runs a charged area attack. OnEnable spawns a short-lived hold effect at m_BoomEffectPosition
 * and sets the BoomAttack trigger. Update then counts 0.8 seconds of unpaused time, launches eight
 * ballistic missiles, shakes the player camera, spawns the blast effect and raises Done.
 * InitCustomizedParam must supply the missile prefab and the effect anchor before launch, because
 * FireOneMissile reads both.
 */
using UnityEngine;

public class BehaviorBoomAttackSmart : AIBehaviorSmart {
	public GameObject m_HoldEffect;
	public GameObject m_BoomEffect;
	public Transform m_BoomEffectPosition;

	public Vector3 launchPositionOffset;

	public BallisticMissile missilePrefab;

	public float missileDeviationDistance = 2f;
	
	[HideInInspector]
	private BoomAttackState mCurStage;
	
	private float BoomHoldTime = 0;
	/// <summary>
	/// Passes the core references to the base; the missile and effect settings arrive later through
	/// InitCustomizedParam.
	/// </summary>
	public BehaviorBoomAttackSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_) : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
	{
	}
	
	public override void InitCustomizedParam(BallisticMissile BoomPrefab_, GameObject holdEffect_, GameObject boomEffect_, Transform boomEffectPosition_, bool hasCoolDown_ = false, float coolDownTime_ = 0, float behaviorDelayTime_ = 0)
	{
		missilePrefab = BoomPrefab_;
		m_HoldEffect = holdEffect_;
		m_BoomEffect = boomEffect_;
		m_BoomEffectPosition = boomEffectPosition_;
		bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
	}
	
	public override void OnEnable()
	{
		base.OnEnable();
		BoomHoldTime=0f;
		if(m_HoldEffect!=null){
			GameObject holdEffect=UnityEngine.Object.Instantiate(m_HoldEffect,m_BoomEffectPosition.position,Quaternion.identity)as GameObject;
			// The hold effect lasts 0.8 s, the same wait Update uses before launching.
			UnityEngine.Object.Destroy(holdEffect,0.8f);
		}
		animator.SetTrigger("BoomAttack");
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		BoomHoldTime = 0f;
	}
	
	public override void Update()
	{
		base.Update();

        if (bPaused)
        {
            return;
        }
 
		// Time accumulates only while unpaused. The timer resets after the volley, so any further
		// volley needs another full 0.8 s.
		if(BoomHoldTime>=0.8f){
			BoomHoldTime = 0f;

			FireOneMissile(m_BoomEffectPosition,0f);
			// Angles step by 20 from 0 to 140, so each missile gets a different self-rotation
			// about X.
			FireOneMissile(m_BoomEffectPosition,20f);
			FireOneMissile(m_BoomEffectPosition,40f);
			FireOneMissile(m_BoomEffectPosition,60f);
			FireOneMissile(m_BoomEffectPosition,80f);
			FireOneMissile(m_BoomEffectPosition,100f);
			FireOneMissile(m_BoomEffectPosition,120f);
			FireOneMissile(m_BoomEffectPosition,140f);
			PlayerController.Instance.playerCamera.StartShakeCamera(1,-1,-1,-1);
			if(m_BoomEffect!=null){
				GameObject bigbang=UnityEngine.Object.Instantiate(m_BoomEffect,m_BoomEffectPosition.position,Quaternion.identity)as GameObject;
			}
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
		else{
			BoomHoldTime += Time.deltaTime;
		}
	}

    private void FireOneMissile(Transform transFirePoint, float rotateAngle)
    {
            // Without a target no missile is spawned, but the camera shake, blast effect and Done
            // still happen.
            if (targetEnemy != null)
            {
                BallisticMissile bullet = (BallisticMissile)UnityEngine.Object.Instantiate(missilePrefab, transFirePoint.position + launchPositionOffset, Quaternion.identity);
				
				// Each missile aims at the target with random scatter inside a sphere of radius
				// missileDeviationDistance.
				Vector3 forward = (targetEnemy.transform.position - transFirePoint.position + Random.insideUnitSphere * missileDeviationDistance).normalized;
				
				bullet.gameObject.transform.position = transFirePoint.position + launchPositionOffset;
 
                bullet.gameObject.transform.rotation = Quaternion.LookRotation(forward);

				
				bullet.m_TargetEnemy = targetEnemy.transform;
				bullet.Caller = "Ground";
                bullet.RotateSelfAroundXOnGroud(rotateAngle);

                if (bullet != null)
				{
					bullet.rocketAttack = aiCharacterAttribute.bomb_attack;
					bullet.rocketSpeed = 40f;
					bullet.damageRange = 2f;
				}
		}
	}

	private enum BoomAttackState
	{
		Invalid = 0,
		Ready,
		Boom,
		End
	}
}
