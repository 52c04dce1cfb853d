/*
 * Receives bullets, hits and explosions on a unit driven by AIControllerSmart. It works out the
 * final damage, applies it to the CharacterAttribute and turns the result into controller events
 * or a kill. On a surviving bullet hit, OnDamage sends exactly one of a combo event, a
 * single-strong-damage event or a plain ReceiveDamage event. A lethal hit records where and how
 * the unit died on the controller before OnKilled. OnHit and OnExplosion also drive hit particles
 * and animator hit parameters. Every instance sits in a static list from Awake until OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AIControllerSmart))]
[RequireComponent(typeof(CharacterAttribute))]
public class AIDamageReceiverSmart : MonoBehaviour
{
	/// <summary>
	/// Entries are added in Awake and removed in OnDestroy, so the list holds every receiver whose
	/// object has not been destroyed.
	/// </summary>
	public static List<AIDamageReceiverSmart> aiDamageReceivers = new List<AIDamageReceiverSmart>();

	public GameObject bloodParticlePrefab;
	public GameObject hitParticlePrefab;

	private Animator animator;
	
	[HideInInspector]
	public AIControllerSmart aiController;

	private CharacterAttribute characterAttribute;

	/// <summary>
	/// Grows every frame in Update and is reset to zero on each surviving bullet hit, so it
	/// measures the gap between consecutive hits.
	/// </summary>
	private float timeSinceLastDamage = 0;
	private int comboDamageCount = 0;
	
	/// <summary>
	/// With these defaults a combo needs 1000 hits, each less than 0.001 s after the previous one,
	/// and a strong hit needs 5,000,000 HP lost at once.
	/// </summary>
	public int		comboCountToReact = 1000;
	public float	singleDamageToReact = 5000000;
	public float	comboDamageInterval = 0.001f;
	
	public Vector3 bodyRange = new Vector3(0.5f, 0.6f, 0f);
	
	//=========================================
	//	满级必杀技
	[HideInInspector]
	public bool		m_IsMaxStrong = false;

	[HideInInspector]
	public float	m_Proceed = 0.0f;
	//=========================================

	private List<GameObject> mGenerateBloods = new List<GameObject>();
	
	void Awake()
	{
		this.animator = this.GetComponent<Animator>();
		this.aiController = this.GetComponent<AIControllerSmart>();
		this.characterAttribute = this.GetComponent<CharacterAttribute>();

		AIDamageReceiverSmart.aiDamageReceivers.Add(this);
	}
	
	void OnDestroy()
	{
		AIDamageReceiverSmart.aiDamageReceivers.Remove(this);
	}
	
	void Update()
	{
		timeSinceLastDamage += Time.deltaTime;
	}

	public void OnDamage(AttackInfo info)
	{
		// Hits on a unit with no health left are ignored.
		if(this.characterAttribute.healPoint <=0)
		{
			return;
		}

		if (info == null || info.damageSource == null || this.characterAttribute == null || this.characterAttribute.isAlive == false)
			return;

		if (this.characterAttribute != null && this.aiController != null)
		{
			// Defence is applied first, then a 1.5x headshot or a 1.5x critical (never both), then
			// the damage coefficient, then the max-level bonus. For example, 100 after defence on
			// the head with coefficient 2 and m_Proceed 0.5 gives 150, then 300, then 450.
			info.weaponDamage = CharacterAttribute.CalculateDamage(info, this.characterAttribute.defence);

			if (info.hitPart == HitPart.Head)
			{
				info.weaponDamage *= 1.5f;
			} 
			else
			{
				if( this.characterAttribute.IsCriticalHitToMonster(info) )
				{//2015年3月20日 暴击伤害
					info.weaponDamage *= 1.5f; 
				}	
			}
			
			info.weaponDamage *= info.damageCoefficient;			

			//最高等级必杀技增量伤害
			if (m_IsMaxStrong) 
			{
				info.weaponDamage += info.weaponDamage * m_Proceed;
			}
		
			var hpBeforeDamage = this.characterAttribute.healPoint;

			// The true branch is handled as a hit the unit survives and the false branch as a
			// lethal hit.
			if (this.characterAttribute.ApplyDamage(info.weaponDamage))
			{
				bool addEventReceiveDamage = false;
				bool reactToCombo = false;
				bool reactToSingleDamageStrong = false;
				// The counter only grows while hits keep arriving inside comboDamageInterval. A
				// slower hit resets it, and reaching comboCountToReact fires the combo event and
				// starts the count over.
				if (this.timeSinceLastDamage <= this.comboDamageInterval)
				{
					this.comboDamageCount++;
					if (this.comboDamageCount >= this.comboCountToReact)
					{
						this.aiController.OnEvent(new AIEvent(AIEventID.ReceiveComboDamage));
						addEventReceiveDamage = true;
						reactToCombo = true;
						this.comboDamageCount = 0;

						UnityEditorDebugLog.PrintLog("AIevent Active!::::::::::::::::::::::::::::::AIevent.ReceiveComboDamage Is Actived");
					}
				}
				else
				{
					this.comboDamageCount = 0;
				}
				this.timeSinceLastDamage = 0;
				
				
				if(!reactToCombo)
				{
					// Uses the health actually removed rather than weaponDamage, so the check
					// reflects what ApplyDamage took off.
					var evendDamageTaken = hpBeforeDamage - this.characterAttribute.healPoint;
					if(evendDamageTaken >= this.singleDamageToReact)
					{

						this.aiController.OnEvent(new AIEvent(AIEventID.ReceiveSingleStrongDamage));
						addEventReceiveDamage = true;
						reactToSingleDamageStrong = true;
					}
				}
				
				// Only when neither special event fired does the plain damage event go out,
				// carrying the attacker as data.
				if(!addEventReceiveDamage && !reactToSingleDamageStrong)
				{
					GameObject eventData = info.damageSource;
					this.aiController.OnEvent(new AIEvent(AIEventID.ReceiveDamage, eventData));
				}

				if(GameMode.CurGameMode == eGameMode.DestroyBattle)
				{
					DestroyBattle.m_DestroyBattle.ShowDamageScore(gameObject,info.weaponDamage);
				}
			}
			else
			{
				// The lethal-hit data is stored on the controller before OnKilled runs. Push power
				// always comes from the player's current weapon, whoever dealt the hit, while the
				// weapon subtype is passed only when the attacker has a PlayerController.
				gameObject.SendMessage("DisableEnemyIcon");
				
				this.aiController.lethalPart = info.hitPart;
				this.aiController.lethalHitDirection = info.hitDirection;
				this.aiController.lethalPosition = info.hitPosition;
				this.aiController.lethalRadius = 0.2f;
				this.aiController.lethalPower = PlayerController.Instance.currentWeapon.bulletDash;
				
				PlayerController playerController = info.damageSource.GetComponent<PlayerController>();
				if(playerController != null)
				{
					this.aiController.OnKilled(info.damageSource, true, playerController.currentWeapon.sub_type);
				}
				else
				{
					this.aiController.OnKilled(info.damageSource, false, (int)eWeaponSubType.NoWeaponSubType);
				}

			}
		}
	}

	public void OnHit(AttackInfo info)
	{
		if (info == null || info.damageSource == null)
			return;

		if (this.bloodParticlePrefab != null)
		{
			// Both effects are spawned at the hit point and turned so their up axis points back
			// along the shot. Only the blood effect is destroyed here, after 1.5 s.
			GameObject go = (GameObject)GameObject.Instantiate(this.bloodParticlePrefab, info.hitPosition, Quaternion.FromToRotation(Vector3.up, -info.hitDirection));
			GameObject.Destroy(go, 1.5f);
		}

		if (this.hitParticlePrefab != null)
		{
			GameObject go = (GameObject)GameObject.Instantiate(this.hitParticlePrefab, info.hitPosition, Quaternion.FromToRotation(Vector3.up, -info.hitDirection));
		}

		if (this.characterAttribute.isAlive == true)
		{
			if (this.animator != null)
			{
				// The "Hit" integer is 0 on the ground and 1 in the air. Any other position status
				// leaves it unchanged.
				if (this.aiController.EPosStatus == AIControllerSmart.PosStatus.ON_GROUND)
				{
					this.animator.SetInteger("Hit", 0);
				}
				else if (this.aiController.EPosStatus == AIControllerSmart.PosStatus.IN_AIR)
				{
					this.animator.SetInteger("Hit", 1);
				}

			}

		}
		else
		{
			// A dead unit gets OnDie, and its collider is removed so later shots pass through it.
			if (this.aiController != null)
			{
				this.aiController.OnDie();
			}

			//disappear
			if (this.collider != null)
			{
				Destroy(this.collider);
			}
		}
	}

	public void OnExplosion(ExplosionInfo explosionInfo)
	{
		if (this.characterAttribute.isAlive == false)
			return;

		if (explosionInfo != null && explosionInfo.damageSource != null)
		{
			// The push direction points away from the blast centre and is lifted by 0.5 after
			// normalising, so it is not unit length. A unit 2 m along +z from the centre gets (0,
			// 0.5, 1).
			Vector3 dir = this.transform.position - explosionInfo.explosionCenter;

			this.aiController.lethalPosition = this.transform.position;
			this.aiController.lethalRadius = 0.45f;
			this.aiController.lethalHitDirection = dir.normalized;
			this.aiController.lethalHitDirection.y += 0.5f;
			this.aiController.lethalPower = explosionInfo.explosionPower;

			if (this.characterAttribute != null && this.aiController != null)
			{
				if (this.characterAttribute.ApplyDamage(CharacterAttribute.CalculateDamage(explosionInfo.explosionAttack, 0, this.characterAttribute.defence)))
				{
					// A stealthy source is reported as null, so the reaction event carries no
					// attacker.
					GameObject eventData = explosionInfo.sourceStealth ? null : explosionInfo.damageSource;
					this.aiController.OnEvent(new AIEvent(AIEventID.ReceiveDamage, eventData));

					this.animator.SetTrigger("Hit");
				}				
				else
				{
					// On a lethal blast, OnKilled runs here, and then the isAlive check below also
					// calls OnDie when the attribute reports the unit dead.
					gameObject.SendMessage("DisableEnemyIcon");
					this.aiController.OnKilled(explosionInfo.damageSource, true, explosionInfo.bomb_source);
				}

				if (this.characterAttribute.isAlive == true)
				{
					if (this.animator != null)
					{
						// A surviving unit receives the Hit trigger here as well as in the branch
						// above.
						this.animator.SetTrigger("Hit");
					}
				}
				else
				{
					this.aiController.OnDie();
				}
			}
		}
	}
}
