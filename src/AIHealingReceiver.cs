/*
 * Heals a unit over time by a share of its maximum health. OnHealing sets a per-second rate and
 * shows a follow-along effect, Update adds health each frame up to the maximum, and OnIntercepted
 * stops healing and disables the component. For example, max 1000, 30% over 3 s gives 100 HP per
 * second. The static set is filled by AIBase.Start and emptied here on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIHealingReceiver : MonoBehaviour
{

	public GameObject 				healingEffectPrefab;
	private GameObject				healingEffectObj;

	private CharacterAttribute 		characterAttribute;

	//状态变换是否正在额外增加血量
	[HideInInspector]
	public bool isHealing = false;
	private float totalHealTime;
	private float healedTime;
	private float hpToHealPerSec;

	public static HashSet<AIHealingReceiver> aiHealingReceivers = new HashSet<AIHealingReceiver>();

	void Awake()
	{
		this.characterAttribute = this.GetComponent<CharacterAttribute>();
	}

	void OnDestroy()
	{
		this.isHealing = false;
		AIHealingReceiver.aiHealingReceivers.Remove(this);
		if(healingEffectObj)
		{
			Destroy(healingEffectObj);
			healingEffectObj = null;
		}
	}

	public void OnHealing(float healPercentage, float healTime)
	{
		if(this.characterAttribute.isAlive == false)
			return;

		isHealing = true;
		healedTime = 0f;
		totalHealTime = healTime;

		// A healTime of zero divides by zero, so callers should pass a positive duration.
		hpToHealPerSec = characterAttribute.maxHealPoint * healPercentage / totalHealTime;

		if (healingEffectPrefab != null && healingEffectObj == null)
		{
			healingEffectObj = Instantiate(healingEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;			
		}

		if(healingEffectObj != null)
		{
			healingEffectObj.SetActive(true);	
		}

	}
	
	public void OnIntercepted()
	{
		isHealing = false;
		healedTime = 0f;
		totalHealTime = 0f;
		hpToHealPerSec = 0f;
		if(healingEffectObj)
		{
			healingEffectObj.SetActive(false);
		}
		// Nothing in this class sets enabled back to true, so Update stays off after this until
		// something else re-enables the component.
		enabled = false;
	}

	void Update()
	{
		if(isHealing)
		{
			float time = Time.deltaTime;
			healedTime += time;
			if(healedTime > totalHealTime)
			{
				// Trims the final frame to the time that was left. With totalHealTime 3,
				// healedTime 2.9 and a 0.2 s frame, healedTime reaches 3.1 and only 0.1 s is
				// healed.
				time = totalHealTime - healedTime + time;
				isHealing = false;
				if(healingEffectObj)
				{
					healingEffectObj.SetActive(false);
				}

			}
			characterAttribute.healPoint += time * hpToHealPerSec;
			characterAttribute.healPoint = characterAttribute.healPoint > characterAttribute.maxHealPoint ? characterAttribute.maxHealPoint : characterAttribute.healPoint;	

			if(healingEffectObj)
			{
				healingEffectObj.transform.position = this.transform.position;
			}
		}
	}
}
