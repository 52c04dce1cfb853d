/*
 * Runs one grenade throw at the first enemy that has a PlayerController. Throwing sets the
 * animator trigger and, after throwActionTime, spawns the grenade; EndThrow waits endThrowTime;
 * Thrown waits until behaviorLifeTime has passed and then reports Done. OnEnable restarts at
 * Throwing and OnDisable clears the trigger and flag. Update keeps the unit facing the target
 * horizontally in every stage.
 */
using UnityEngine;

public class BehaviorThrowGrenade : AIBehavior
{
	[HideInInspector]
	enum ThrowStage
	{
		Invalid,
		Throwing,
		EndThrow,
		Thrown
	}
	private ThrowStage mCurStage;
	
	public float throwActionTime = 1f;
	
	private float behaviorLifeTime = 3.5f;
	private float endThrowTime = 0.1f;
	
	private float endThrowTimeAcc = 0f;
	
	public string alertSpriteName="Grenade_warning";

	/// <summary>
	/// Keeps the ThrowGrenade trigger from being set again on every Throwing frame; OnDisable
	/// clears it.
	/// </summary>
	private bool bThrowTriggerSet = false;
	public Vector3 launchPositionOffset;
	public float grenadeRange = 0;
	public AutoSeekingMissile grenadePrefab;
    public bool m_Fuckme = true;
    public AudioClip m_AudioClip;

	/// <summary>
	/// Returns the first list entry with a PlayerController component, or null when the list is
	/// empty or no entry has one.
	/// </summary>
	protected override GameObject SelectTargetEnemy()
	{
		int i = aiController.EnemyList.Count;
		if (i <= 0)
		{
			return null;
		}
		for (int k = 0; k < aiController.EnemyList.Count; k++)
		{
			PlayerController collidedUnitProp = null;
		
			    collidedUnitProp = aiController.EnemyList[k].GetComponent<PlayerController>();
			
			if (collidedUnitProp != null)
			{
				return aiController.EnemyList[k];
			}
		}
		return null;
	}
	
	// Use this for initialization
	public override void OnEnable ()
	{
		base.OnEnable();
		endThrowTimeAcc = 0f;
		mCurStage = ThrowStage.Throwing;
		targetEnemy = SelectTargetEnemy();
        m_Fuckme = true;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.ResetTrigger("ThrowGrenade");
		bThrowTriggerSet = false;
		mCurStage = ThrowStage.Invalid;
	}
	
	void UpdateThrowingState()
	{
		if(!bThrowTriggerSet)
		{
			animator.SetTrigger("ThrowGrenade");
			bThrowTriggerSet = true;
		}

        // The flag checked here is set true in OnEnable and false after the sound plays, so the
        // clip plays once per activation.
        if (m_AudioClip != null && m_Fuckme)
        {
            m_Fuckme = false;
            SoundManager.PlaySFX(m_AudioClip, transform.position);
        }
        
		if(behaviorStayTime > throwActionTime)
		{
			if(targetEnemy != null)
			{
				// The grenade is spawned at the fire point plus launchPositionOffset.
				AutoSeekingMissile missileInst = Instantiate (grenadePrefab, aiCharacterAttribute.firePoint.position+launchPositionOffset, Quaternion.identity) as AutoSeekingMissile;
				
				missileInst.bSelfHandleTossMark = true;
				missileInst.bomb_from = -1;
				
				if (missileInst != null)
				{
					Vector3 seekingTarget = targetEnemy.transform.position+targetEnemy.transform.up * 0.1f;
					RaycastHit hit;
					// Casts 20 units down from 10 units above the target against the Default and
					// Scene layers to find the ground under it. A hit aims 0.03 above the hit
					// point; otherwise the aim is 0.1 above the target's position.
					if(Physics.Raycast(targetEnemy.transform.position+targetEnemy.transform.up*10,-targetEnemy.transform.up,out hit,20,1<<LayerMask.NameToLayer("Default")|1<<LayerMask.NameToLayer("Scene")))
						{
						seekingTarget = hit.point + targetEnemy.transform.up*0.03f;
					}
					missileInst.launchPosition = aiCharacterAttribute.firePoint.position;
					missileInst.seekingPosition = seekingTarget;

					missileInst.attack = aiCharacterAttribute.bomb_attack;
					missileInst.range = grenadeRange;					
				}
				// The UI messages go out only when there was a target to throw at; with no target
				// the stage still moves on without spawning anything.
				UIHelper.SendMsgToUI("UIMain", "OnPlayerBombed");
				UIHelper.SendMsgToUI("UIMain", "SetBombingTipsSprite", alertSpriteName);
			}

			mCurStage = ThrowStage.EndThrow;
			animator.SetTrigger("EndThrow");
			animator.ResetTrigger("ThrowGrenade");
		}
	}
	
	void UpdateEndThrowState()
	{
		if(endThrowTimeAcc < endThrowTime)
		{
			endThrowTimeAcc += Time.deltaTime;
		}
		else
		{
			mCurStage = ThrowStage.Thrown;
		}
	}
	
	void UpdateThrownState()
	{
		// This uses the same behaviorStayTime as throwActionTime, so with the defaults Done comes
		// at 3.5 s, about 2.5 s after the throw.
		if(behaviorStayTime > behaviorLifeTime)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
			
			animator.ResetTrigger("EndThrow");
			
			mCurStage = ThrowStage.Invalid;
		}
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		base.Update();
		
		if(targetEnemy != null)
		{
			transform.LookAt(new Vector3(targetEnemy.transform.position.x, transform.position.y, targetEnemy.transform.position.z));
		}
		
		if(mCurStage == ThrowStage.Throwing)
		{
			UpdateThrowingState();
		}
		// A plain if rather than else-if: on the frame that Throwing switches to EndThrow, the
		// end-throw timer also advances.
		if(mCurStage == ThrowStage.EndThrow)
		{
			UpdateEndThrowState();
		}
		else if(mCurStage == ThrowStage.Thrown)
		{
			UpdateThrownState();
		}
	}
	
	public override void OnEvent (AIEvent e)
	{
		base.OnEvent(e);
		if(e.id == AIEventID.UnitStealth)
		{
			GameObject stealthedUnit = e.GetData<GameObject>();	
			// A stealthed unit leaves the enemy list so later selections skip it, but a target
			// already chosen in OnEnable is kept.
			if(stealthedUnit != null && aiController.EnemyList != null && aiController.EnemyList.Count > 0)
			{
				aiController.EnemyList.Remove(stealthedUnit);
			}
		}
	}
}
