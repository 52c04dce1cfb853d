/*
 * Applies one explosion's damage as soon as the object starts, then spawns a screen shake, a
 * visual effect removed after 1.5 seconds and an optional sound, and destroys itself after 2
 * seconds. In PVP the blast is reported to RTData instead of being applied locally. Otherwise
 * colliders within damageRange are mapped to enemies, and each active AI damage receiver among
 * them gets an ExplosionInfo, filtered by layer according to bomb_source and bomb_from. The
 * attack, damageRange and bomb_from fields must be set right after Instantiate, before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : MonoBehaviour
{
	public Vibroseis 			vibroseisPrefab;
	public GameObject 			effectPrefab;
	public AudioClip			audioClip;
	public LayerMask 			hitLayer;

	[HideInInspector]
	public float 				damageRange= 0F;
	public float 				physicsPower = 0F;
	[HideInInspector]
	public int 					attack = 0;
	[HideInInspector]
	public int 					bomb_from = 0;
	[HideInInspector]
	public int 					bomb_source = -1;
	
	public AudioSource 			explosionAS;
	
	/// <summary>
	/// Reused for each explosion to collapse several colliders of one enemy into a single entry.
	/// </summary>
	HashSet<GameObject> setBombTarget = new HashSet<GameObject>();
	// Use this for initialization
	void Start()
	{
		ExplosionDamage();
		//for screenshake effect
		if(vibroseisPrefab != null)
		{
			Vibroseis vibroseisObj = (Vibroseis)Instantiate(vibroseisPrefab);
			if(vibroseisObj != null)
			{
				vibroseisObj.transform.position = transform.position;
			}
		}
		
		if(effectPrefab != null)
		{
			GameObject effectObj = (GameObject)Instantiate(effectPrefab);
			if(effectObj != null)
			{
				effectObj.transform.position = transform.position;
				Destroy(effectObj, 1.5f);
			}
		}
		
		// Plays the attached source; audioClip only acts as a switch here.
		if(audioClip != null && explosionAS)
		{
			explosionAS.Play();
		}
		Destroy(this.gameObject, 2f);
	}
	//爆炸摧毁。。
	void ExplosionDamage()
	{
		ExplosionInfo explosionInfo = new ExplosionInfo(attack, this.gameObject, this.transform.position, damageRange, physicsPower, bomb_source);

		if(GameMode.IsPVP)
		{
			RTData.Instance.OnBomb(bomb_from, transform.position, damageRange, attack);
		}
		else
		{
			setBombTarget.Clear();
			Collider[] results = Physics.OverlapSphere(this.transform.position, this.damageRange);
			for(int i = 0; i < results.Length; ++i)
			{
				GameObject go = GameManager.Instance.GetEnemyByCollider(results[i]);
				if(go == null || setBombTarget.Contains(go)) continue;
				setBombTarget.Add(go);
			}
			foreach(AIDamageReceiver receiver in AIDamageReceiver.aiDamageReceivers)
			{
				if(receiver.aiController.isAIActive && setBombTarget.Contains(receiver.gameObject))
				{
					// Mech blasts hit only receivers on the player layer, and airplane blasts hit
					// every receiver not on the enemy layer.
					if (bomb_source == (int)eWeaponType.Mech)
					{
						if (receiver.gameObject.layer == WeaponBattle.PLAYER_LAYER_INDEX)
							receiver.OnExplosion(explosionInfo);
					}
					else if (bomb_source == (int)eWeaponType.Airplane)
					{
						if (receiver.gameObject.layer != WeaponBattle.ENEMY_LAYER_INDEX)
							receiver.OnExplosion(explosionInfo);
					}
					else
					{
						// Any other source hits every receiver, except that with bomb_from 1 the
						// player layer is spared.
						if (bomb_from != 1 || receiver.gameObject.layer != WeaponBattle.PLAYER_LAYER_INDEX)
							receiver.OnExplosion(explosionInfo);
					}
				}
			}
			
			foreach(AIDamageReceiverSmart receiver in AIDamageReceiverSmart.aiDamageReceivers)
			{
				if(receiver.aiController.isAIActive && setBombTarget.Contains(receiver.gameObject))
				{
					if (bomb_source == (int)eWeaponType.Mech)
					{
						if (receiver.gameObject.layer == WeaponBattle.PLAYER_LAYER_INDEX)
							receiver.OnExplosion(explosionInfo);
					}
					else if (bomb_source == (int)eWeaponType.Airplane)
					{
						if (receiver.gameObject.layer != WeaponBattle.ENEMY_LAYER_INDEX)
							receiver.OnExplosion(explosionInfo);
					}
					else
					{
						if (bomb_from != 1 || receiver.gameObject.layer != WeaponBattle.PLAYER_LAYER_INDEX)
							receiver.OnExplosion(explosionInfo);
					}
				}
			}
			// The player takes the blast only when it is in range and bomb_from is -1, the value
			// BallisticMissile assigns.
			if(setBombTarget.Contains(PlayerController.Instance.gameObject) && bomb_from == -1)
			{
				PlayerController.Instance.gameObject.SendMessage("OnExplosion", explosionInfo, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		explosionInfo.damageSource = null;
	}
}
