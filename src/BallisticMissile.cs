/*
 * Flies a missile prefab forward after an optional delay and explodes it on contact, spawning an
 * Explosion that carries this missile's attack and range. Caller picks the flight mode: "Air"
 * waits trajectory2TimeLine, "Ground" waits trajectoryTimeLine, and a missile head on the ground
 * moves at once and detonates itself 1.5 seconds later. Both explosion coroutines share the
 * exploded flag, so only the first trigger spawns an Explosion. The object also destroys itself
 * after LifeTime seconds even if it never hits.
 */
using UnityEngine;
using System.Collections;

public class BallisticMissile : MonoBehaviour
{
	[HideInInspector] public string Caller = string.Empty;
	
	public float Damping = 3f;
	public float Speed  = 80f;
	public float SpeedMax = 80f;
	public float SpeedMult = 1f;
	public float LifeTime = 5f;

	[HideInInspector]
	public int rocketAttack;
	[HideInInspector]
	public float damageRange;
	[HideInInspector]
	public float rocketSpeed;
	[HideInInspector]
	public Transform m_TargetEnemy;
	
	[HideInInspector]
	GameObject launchMarkObj = null;
	public float explosionDelay = 0F;
	public  Explosion explosion;
	/// <summary>
	/// Set once an Explosion is spawned; both explosion coroutines check it, so a later trigger
	/// only destroys the object.
	/// </summary>
	private bool exploded = false;
	private AudioSource beepingAS;
	private Animator animator = null;
	public Transform transNotationNode;
	public GameObject missileMeshBody;
	public float trajectoryTimeLine = 0;
	public float trajectory2TimeLine = 0;
	
	private float trajectoryTimeAcc = 0;
	private float trajectory2TimeAcc = 0;
	[HideInInspector]
	public bool m_IsMissileHead = false;
	void Start()
	{
		this.gameObject.SetActive(true);
		// Fallback lifetime: the missile is removed after LifeTime seconds even without a
		// collision.
		Destroy(this.gameObject, LifeTime);
		// Update uses this child Animator whenever Caller is "Air" or "Ground", so such a missile
		// needs one.
		animator = this.gameObject.GetComponentInChildren<Animator>();
	}
	public void RotateSelfAroundX(float _angle)
	{
		transNotationNode.Rotate(_angle, 0f, 0f, Space.Self);
	}
	public void RotateSelfAroundXOnGroud(float _angle)
	{
		transNotationNode.Rotate(_angle, 0f, 0f, Space.Self);
	}
	void Update()
	{
		if(m_IsMissileHead)
		{
			StartCoroutine(this.ExplosionMissileHead(1.5F));
		}
		switch(Caller)
		{
		// Launch parameter values are 1 for air, 2 for a ground missile and 3 for a ground missile
		// head.
		case "Air":
				animator.SetInteger("Launch", 1);
				// The launch delay counts scaled time, and the missile stays put until it reaches
				// trajectory2TimeLine.
				if(trajectory2TimeAcc< trajectory2TimeLine)
				{
					trajectory2TimeAcc += Time.deltaTime;
				}else
				{
						// Steps use unscaled time capped at 0.015 s, so flight ignores the time
						// scale and slow frames don't jump: at rocketSpeed 80 a 0.02 s frame moves
						// 80 × 0.015 = 1.2 units.
						float deltaTime = (Time.unscaledDeltaTime > 0.015F? 0.015F: Time.unscaledDeltaTime);
						Vector3 _fixMissilePos = transform.forward * rocketSpeed * deltaTime;
						transform.position = transform.position + _fixMissilePos;
				}
			break;
		case "Ground":
				if(m_IsMissileHead)
				{
					animator.SetInteger("Launch", 3);
						float deltaTime = (Time.unscaledDeltaTime > 0.015F? 0.015F: Time.unscaledDeltaTime);
						Vector3 _fixMissilePos = transform.forward * rocketSpeed * deltaTime;
						transform.position = transform.position + _fixMissilePos;
				}else
				{
					animator.SetInteger("Launch", 2);
					if(trajectoryTimeAcc< trajectoryTimeLine)
					{
						trajectoryTimeAcc += Time.deltaTime;
					}else
					{
							float deltaTime = (Time.unscaledDeltaTime > 0.015F? 0.015F: Time.unscaledDeltaTime);
							Vector3 _fixMissilePos = transform.forward * rocketSpeed * deltaTime;
							transform.position = transform.position + _fixMissilePos;
					}
				}
			break;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		UnityEditorDebugLog.PrintLog("i believe i can touch the sky");
		StartCoroutine(this.Explosion());
	}

	void MissileCollisionDetected()
	{
		StartCoroutine(this.Explosion());
	}

	IEnumerator Explosion()
	{
		if(beepingAS != null)
		{
			SoundManager.StopSFXObject(beepingAS.gameObject);
		}
		UIHelper.SendMsgToUI("UIMain", "OnBombingDone", null);
		// The UI message above is sent on every call, but only the first call spawns an Explosion.
		if(!exploded && explosion != null)
		{
			Explosion explosionObj = (Explosion)Instantiate(explosion, this.transform.position, Quaternion.identity);
			// The explosion is moved to the mesh body, which may sit away from this object's
			// pivot.
			explosionObj.transform.position = missileMeshBody.transform.position;
			
			if(explosionObj != null)
			{
				// With rocketAttack 0 or less, the explosion keeps its prefab's attack and damage
				// range.
				if(explosionObj != null && rocketAttack > 0)
				{
					explosionObj.attack = rocketAttack;
					explosionObj.damageRange = damageRange;
				}
				// bomb_from -1 is the value Explosion checks before sending damage to the player.
				explosionObj.bomb_from = -1;
			}
			exploded = true;
		}
		
		Destroy(this.gameObject);
		yield return null;
	}

	IEnumerator ExplosionMissileHead(float m_WaitTime)
	{
		yield return new WaitForSeconds(m_WaitTime);
		if(beepingAS != null)
		{
			SoundManager.StopSFXObject(beepingAS.gameObject);
		}
		
		UIHelper.SendMsgToUI("UIMain", "OnBombingDone", null);
		if(!exploded && explosion != null)
		{
			Explosion explosionObj = (Explosion)Instantiate(explosion, this.transform.position, Quaternion.identity);
			explosionObj.transform.position = missileMeshBody.transform.position;
			
			if(explosionObj != null)
			{
				if(explosionObj != null && rocketAttack > 0)
				{
					explosionObj.attack = rocketAttack;
					explosionObj.damageRange = damageRange;
				}
				explosionObj.bomb_from = -1;
			}
			exploded = true;
			// A missile head also tells the UAV AI controller, when one exists, that its head has
			// exploded.
			if(AIControllerAerobat.m_AIControllerUAV != null)
			{
				AIControllerAerobat.m_AIControllerUAV.m_MissileHeadBoom = true;
			}
		}
		
		Destroy(this.gameObject);
	}

	void OnDestroy()
	{
		if(launchMarkObj)
		{
			Destroy(launchMarkObj);
		}
		if(launchMarkObj)
		{
			Destroy(launchMarkObj);
		}
	}
}
