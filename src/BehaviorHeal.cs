/*
 * Boss healing behavior. On enable it plays a one-time sound, heals nearby receivers of the same
 * AI type and shows a healing effect. After healTime seconds of Update it hides the effect, fires
 * EndHeal and reports Done to the controller half a second later. The effect object is created
 * once, reused on later enables and destroyed with this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 治疗Boss怪的治疗行为
/// </summary>
public class BehaviorHeal : AIBehavior
{
	//治疗周围英雄怪持续时间
	public float healTime;
	//治疗周围英雄怪总血量百分比
	public float healPercentage;
	//治疗周围范围
	public float healRange;
	//治疗特效
	public GameObject healingEffectPrefab;
	/// <summary>
	/// Spawned from healingEffectPrefab on the first enable only; later enables reuse it, and
	/// OnDestroy removes it.
	/// </summary>
	private GameObject healingEffectObj;
	private float healedTime;
	private bool isHealingVillains;
	public AudioClip m_AudioClip;
	/// <summary>
	/// This flag is reset to true on every enable and cleared by the first HealVillains call, so
	/// the heal sound plays once per activation.
	/// </summary>
	public bool m_FUCK = true;

	public override void OnEnable()
	{
		base.OnEnable();
		m_FUCK = true;
		if(healingEffectPrefab && healingEffectObj == null)
		{
			healingEffectObj = Instantiate(healingEffectPrefab, transform.position, Quaternion.identity) as GameObject;
			healingEffectObj.SetActive(true);
		}
		HealVillains();
		animator.SetTrigger("BeginHeal");
	}

	public override void OnDisable()
	{
		base.OnDisable();
		animator.ResetTrigger("BeginHeal");
	}

	/// <summary>
	/// 治疗周围的英雄怪
	/// </summary>
	private void HealVillains()
	{
		isHealingVillains = true;
		if (m_FUCK)
		{
			m_FUCK = false;
			SoundManager.PlaySFX(m_AudioClip, transform.position);
		}
		foreach(AIHealingReceiver a_receiver in AIHealingReceiver.aiHealingReceivers)
		{
			// Comparing squared distances avoids a square root; with healRange 5 a receiver counts
			// when its squared distance is under 25.
			if((a_receiver.transform.position - transform.position).sqrMagnitude < (healRange * healRange))
			{
				AIBase receiverAI = a_receiver.GetComponent<AIBase>();
				AIBase healerAI = GetComponent<AIBase>();
				// Receivers that are already healing are skipped, so an active heal is not
				// restarted.
				if(receiverAI.aiType == healerAI.aiType && !a_receiver.isHealing)
				{
					a_receiver.OnHealing(healPercentage, healTime);
				}
			}
		}
		if(healingEffectObj)
		{
			healingEffectObj.SetActive(true);
		}
	}

	public override void Update()
	{
		base.Update();
		//治疗持续时间结束
		if(isHealingVillains)
		{
			healedTime += Time.deltaTime;
			// Time is counted only while healing is active. When it passes healTime the timer goes
			// back to zero, so the next enable starts a fresh count.
			if(healedTime > healTime)
			{
				healedTime = 0;
				isHealingVillains = false;
				if(healingEffectObj)
				{
					healingEffectObj.SetActive(false);
				}
				animator.SetTrigger("EndHeal");
				StartCoroutine(FinishHealing());
			}
		}
	}

	protected void OnDestroy()
	{
		//销毁特效
		if(healingEffectObj)
		{
			Destroy(healingEffectObj);
			healingEffectObj = null;
		}
	}

	/// <summary>
	/// 结束治疗
	/// </summary>
	/// <returns></returns>
	IEnumerator FinishHealing()
	{
		yield return new WaitForSeconds(0.5f);
		aiController.OnTrigger(BehaviorTriggerType.Done);
	}

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);
        if (e.id == AIEventID.ShotSound)
        {
            // The event carries the shooter's object, which is added as an enemy of this unit.
            GameObject playerObj = e.GetData<GameObject>();
            aiController.AddEnemy(playerObj);
        }
    }
}
