/*
 * Turns bullet hits and explosions on a monster into damage and AI events. OnDamage computes
 * damage from defence, head or critical multipliers, a coefficient and an optional bonus, then
 * applies it. If the monster survives, it raises combo, strong-hit or hit events; if not, it
 * records lethal details and calls OnKilled. OnHit handles only the visuals: particles, the hit
 * animation, or OnDie and collider removal. OnExplosion does both for blasts. Update feeds the
 * combo timer, and a static list tracks every live receiver.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AIController))]
[RequireComponent(typeof(CharacterAttribute))]
/// <summary>
/// 挂在怪物身上的受击脚本
/// </summary>
public class AIDamageReceiver : MonoBehaviour {
	
	/// <summary>
	/// OnHit spawns this at the hit point with its up axis turned back along the shot and destroys
	/// it after 1.5 s.
	/// </summary>
	public GameObject bloodParticlePrefab;
	public GameObject hitParticlePrefab;
	
	/// <summary>
	/// This many hits, each within comboDamageInterval seconds of the previous one, raise
	/// ReceiveComboDamage.
	/// </summary>
	public int comboCountToReact = 1000;
	/// <summary>
	/// HP lost in a single hit that raises ReceiveSingleStrongDamage instead of counting toward a
	/// combo.
	/// </summary>
	public float singleDamageToReact = 5000000f;
	public float comboDamageInterval = 0.001f;
    private List<GameObject> mGenerateBloods = new List<GameObject>();
	
	private Animator animator;
	[HideInInspector]
	public AIController aiController;
	private CharacterAttribute characterAttribute;
	
	//受击相关
	public Vector3 bodyRange = new Vector3(0.5f,0.6f,0);

	/// <summary>
	/// Grows each frame in Update and resets to 0 on each damaging hit that leaves the monster
	/// alive.
	/// </summary>
	private float timeSinceLastDamage;
	private int comboDamageCount;

    /// <summary>
    /// When set, OnDamage adds m_Proceed times the damage; for example, m_Proceed 0.2 turns 100
    /// into 120.
    /// </summary>
    [HideInInspector]
    public bool m_IsMaxStrong = false;

    [HideInInspector]
    public float m_Proceed;
    /// <summary>
    /// Every receiver joins in Awake and leaves in OnDestroy, so the list holds the instances that
    /// still exist.
    /// </summary>
    public static List<AIDamageReceiver> aiDamageReceivers = new List<AIDamageReceiver>();
    void Awake() 
	{
	 	animator = GetComponent<Animator>();
		aiController = GetComponent<AIController>();
        characterAttribute = GetComponent<CharacterAttribute>();
        aiDamageReceivers.Add(this);

	}

    void OnDestroy()
    {
        aiDamageReceivers.Remove(this);
    }

    void Update()
    {
		timeSinceLastDamage += Time.deltaTime;
	}
	
	/// <summary>
	/// Ignores calls once HP is 0 or the monster is dead. ApplyDamage returning true means the
	/// monster survived; false leads to the kill path.
	/// </summary>
	public void OnDamage(AttackInfo info)
	{

		if(characterAttribute.healPoint<=0)
			return;
        
        if (info == null || info.damageSource == null || characterAttribute == null || !characterAttribute.isAlive)
        {
            return;
        }

		if(characterAttribute != null && aiController != null)
		{
			 info.weaponDamage = CharacterAttribute.CalculateDamage(info,characterAttribute.defence);

			 // Head and critical hits each multiply by 1.5, but a head hit skips the crit check,
			 // so the two never stack. Example: 100 on the head is 150, and a coefficient of 0.5
			 // makes it 75.
			 if(info.hitPart == HitPart.Head)
			 {
			 	info.weaponDamage *= 1.5f;
			 }
			 else
			 	if(characterAttribute.IsCriticalHitToMonster(info))
				    info.weaponDamage *= 1.5f;


            info.weaponDamage *= info.damageCoefficient;

            if (m_IsMaxStrong)
            {
                info.weaponDamage = info.weaponDamage + (info.weaponDamage * m_Proceed);
            }

            // HP before the hit, so the loss can be compared with singleDamageToReact.
            float curHp = characterAttribute.healPoint;

            if(characterAttribute.ApplyDamage(info.weaponDamage))
			{
                  bool bDoCombo = false;
                  bool bDoStrong = false;
                  //combo
				  if(timeSinceLastDamage <= comboDamageInterval)
				  {
					 // With the defaults, hits 0.001 s apart or less count up, and the 1000th such
					 // hit raises the combo event and resets the count. A slower hit resets the
					 // count to 0.
					 comboDamageCount++;
                     if(comboDamageCount >= comboCountToReact)
					 {
						aiController.OnEvent(new AIEvent(AIEventID.ReceiveComboDamage));
                         bDoCombo = true;
                         comboDamageCount = 0;
					 }
				  }
				  else
				  {
					 comboDamageCount = 0;
				  }
				   
				   timeSinceLastDamage = 0f;

                   if (!bDoCombo)
                   {
                       //singleDamageToReact
                       float lostHp = curHp - characterAttribute.healPoint;

                       if (lostHp >= singleDamageToReact)
                       {
                           aiController.OnEvent(new AIEvent(AIEventID.ReceiveSingleStrongDamage));
                           bDoStrong = true;
                       }
                   }

                   // A hit reaction is sent for every hit that did not count as a combo.
                   if (!bDoCombo)
                   {
                       GameObject causer = info.damageSource;

                       ///状态转换为击中
                       aiController.OnEvent(new AIEvent(AIEventID.ReceiveDamage, causer));
                   }		
			}
			else
			{
			    //目标死亡，	 
                //身份转换为死亡
				this.gameObject.SendMessage("DisableEnemyIcon");

                // Recorded on the controller before OnKilled. lethalPower is read from
                // PlayerController.Instance's current weapon whatever the damage source is.
                aiController.lethalPart = info.hitPart;
                aiController.lethalHitDirection = info.hitDirection;
                aiController.lethalPosition = info.hitPosition;
                aiController.lethalRadius = 0.2f;
				aiController.lethalPower = PlayerController.Instance.currentWeapon.bulletDash;

			   if(GameMode.CurGameMode == eGameMode.DestroyBattle)
			   {
			     DestroyBattle.m_DestroyBattle.ShowDamageScore(this.gameObject, info.weaponDamage);
			   }

               // A kill by the player passes true and the weapon's sub type; any other source
               // passes false.
               PlayerController player = info.damageSource.GetComponent<PlayerController>();
               if (player != null)
               {
				   aiController.OnKilled(info.damageSource, true, player.currentWeapon.sub_type);
               }
               else
               {
                   aiController.OnKilled(info.damageSource, false, 9);
               }
			}
		}
	}
	
	/// <summary>
	/// Does not change HP. A dead target gets OnDie and loses its collider.
	/// </summary>
	public void OnHit(AttackInfo info)
	{

        if (info == null || info.damageSource == null)
        {
            return;
        }
		//BloodTexture
		if(bloodParticlePrefab != null)
		{
		 	GameObject obj = GameObject.Instantiate(bloodParticlePrefab,info.hitPosition,Quaternion.FromToRotation(Vector3.up, -info.hitDirection)) as GameObject;
			Destroy(obj,1.5f);
		}
		
		if(hitParticlePrefab != null)
		{
			GameObject.Instantiate(hitParticlePrefab,info.hitPosition,Quaternion.FromToRotation(Vector3.up, -info.hitDirection));
		}
		
		if(characterAttribute.isAlive)
		{
            if (animator != null)
            {
			   animator.SetTrigger("Hit");
            }
		}
		else
		{
	 		 if(aiController != null)
	 		 {
	 		 	aiController.OnDie();
	 		 }

			if(this.collider != null)
			{
				Destroy(this.collider);
			}
		}
		
		
		
	}
	
	
	public void OnExplosion(ExplosionInfo explosionInfo)
	{
		if(!characterAttribute.isAlive)
        {
            return;    
        }
		if(explosionInfo != null && explosionInfo.damageSource != null)
		{

            // Points from the blast center to the monster, normalized, then tilted up by 0.5. A
            // center 2 units along -x from the monster gives (1, 0.5, 0).
            Vector3 hitDir = transform.position - explosionInfo.explosionCenter;

			aiController.lethalPosition = this.transform.position;
			aiController.lethalRadius = 0.45f;
            aiController.lethalHitDirection = hitDir.normalized;
            aiController.lethalHitDirection.y = (aiController.lethalHitDirection.y + 0.5f);
            aiController.lethalPower = explosionInfo.explosionPower;

			if(characterAttribute != null && aiController != null)
			{
				// Defence applies to blasts, but head and crit multipliers do not. A stealthed
				// source is passed as a null causer, so the ReceiveDamage event names no one.
				float attack = CharacterAttribute.CalculateDamage(explosionInfo.explosionAttack,0,characterAttribute.defence);
				if(characterAttribute.ApplyDamage(attack))
				{
				  //在这里判断是否处于隐身状态
			      GameObject causer = explosionInfo.sourceStealth? null : explosionInfo.damageSource;	
     
           
			      //目标未死亡,状态转换为击中
			      aiController.OnEvent(new AIEvent(AIEventID.ReceiveDamage,causer));
			      animator.SetTrigger("Hit");
				  
				}
				else
				{
					//目标死亡，	 
					//身份转换为死亡
                    this.gameObject.SendMessage("DisableEnemyIcon");

					aiController.OnKilled(explosionInfo.damageSource, true, explosionInfo.bomb_source);
				}

				// After damage, a live target plays Hit and a dead one gets OnDie.
				if(characterAttribute.isAlive)
                {                    
                    if (animator != null)
                    {
                        animator.SetTrigger("Hit");
                    }
				}
				else
				{
	 		 		if(aiController != null)
	 		 		{
	 		 			aiController.OnDie();
	 		 		}
				}

 			    
			}
		}
	}

}
