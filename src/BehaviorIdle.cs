/*
 * Idle behavior that stands for a random time and then reports Done, while reacting to events that
 * reveal enemies. Allies calling, nearby ally deaths, damage and ricochet sounds add enemies to
 * the controller; most of them also fire a trigger that moves the AI on. An optional clip plays
 * once per activation, either at once or after a delay. Animation events can also play a random
 * ambient clip.
 */
using UnityEngine;

public class BehaviorIdle : AIBehavior
{
	public float minIdleTime;
	public float maxIdleTime;

    public bool m_IsDelay;
    public AudioClip m_IdelAudioClipDelay;
    /// <summary>
    /// Delay in seconds before the delayed idle clip plays; it is used only when m_IsDelay is set.
    /// </summary>
    public float m_AudioDelayTime = -1.0f;
    private float m_AudioDelayTimeAcc = 0.0f;
    private bool m_AudioPlayed = false;

	protected float idleTime;
	//站位时的环境音效
	public AudioClip[] idleAudioClips;
	//警戒范围内有同伴死亡可见警戒同伴死亡的时候被警戒的范围
	public float alliesDeadAlertRange = 10;

	public override void OnEnable()
	{
		base.OnEnable();
		idleTime = Random.Range(minIdleTime, maxIdleTime);
		// A zero or negative result, for example when both bounds are 0, keeps the unit idle until
		// an event moves it on.
		if(idleTime <= 0)
		{
			idleTime = float.MaxValue;	//一直站位
		}
        m_AudioDelayTimeAcc = 0.0f;
        m_AudioPlayed = false;
	}

	public override void OnDisable()
	{
		base.OnDisable();
        m_AudioDelayTimeAcc = 0.0f;
	}

	public override void Update()
	{
		base.Update();
		// behaviorStayTime comes from the base class; Done is sent on every Update in which it
		// exceeds idleTime.
		if(behaviorStayTime > idleTime)
		{
			aiController.OnTrigger(BehaviorTriggerType.Done);
		}
        //选择播放声音特效
        PlaySound();
	}

	public override void OnEvent(AIEvent e)
	{
		base.OnEvent(e);
		if(e.id == AIEventID.CallCompanion)
		{
			//发现其他怪物（呼叫同伴死亡）怪物后将其放入EnemyList中
			GameObject enemy = e.GetData<GameObject>();
			if(enemy != null && aiController != null && aiController.AddEnemy(enemy))
			{
				aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
			}	
		}
		else if(e.id == AIEventID.DamageSound)
		{
			//收到（呼叫同伴死亡）的事件，通知此时敌人地址
			GameObject enemy = e.GetData<GameObject>();
			if(enemy != null)
			{
				// Only an ally death within alliesDeadAlertRange (10 by default) counts. The
				// player's character, not the event's object, is then added as the enemy.
				if(aiController != null && aiCharacterAttribute != null
				   && Vector3.Distance(transform.position, enemy.transform.position) <= alliesDeadAlertRange)
				{
					//发现警戒范围内有同伴死亡，就假定敌人为英雄控制角色，转向同伴死亡处进行警戒
					GameObject enemyObj = PlayerController.Instance.gameObject;
					aiController.AddEnemy(enemyObj);
					aiController.OnTrigger(BehaviorTriggerType.FoundAlliesDied);
				}
				else
				{
					//这次的同伴死亡的事件距离太远，不予响应、
					aiController.OnTrigger(BehaviorTriggerType.NotFoundAlliesDied);
				}
				
			}
		}
		else if(e.id == AIEventID.ReceiveDamage)
		{
			GameObject aggressor = e.GetData<GameObject>();
			if(aggressor != null)
			{
				aiController.AddEnemy(aggressor);
				aiController.OnTrigger(BehaviorTriggerType.BeAttack);
			}
			else
			{
				// Damage that carries no aggressor object fires a separate trigger.
				aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
			}
		}
		//收到子弹弹射在地板上的声音的提示
		else if(e.id == AIEventID.RicochetSound)
		{
			GameObject attacker = e.GetData<GameObject>();
			if(attacker != null && aiController != null)
			{
				aiController.AddEnemy(attacker);
			}
		}
	}

    /// <summary>
    /// 播放声音
    /// </summary>
    private void PlaySound()
    {
        // With the default delay of -1 the clip plays on the first frame. Once the delay has
        // passed, the clip plays once until OnEnable resets it.
        if (m_AudioPlayed)
        {
            return;
        }
        if (m_IsDelay)
        {
            if (m_IdelAudioClipDelay != null)
            {
                // The accumulator collects frame time; with a 1.5 s delay, the clip plays on the
                // first frame on which the accumulator has reached 1.5.
                if (m_AudioDelayTimeAcc < m_AudioDelayTime)
                {
                    m_AudioDelayTimeAcc += Time.deltaTime;
                    return;
                }
                else
                {
                    SoundManager.PlaySFX(m_IdelAudioClipDelay, transform.position);
                    m_AudioPlayed = true;
                    return;
                }

            }
        }
        else
        {
            if (m_IdelAudioClipDelay != null)
            {
                SoundManager.PlaySFX(m_IdelAudioClipDelay, transform.position);
                m_AudioPlayed = true;
                return;
            }
        }
    }


	void OnAnimationEventIdle(int nEventID)
	{
		// The int form of Random.Range excludes the upper bound, so only values 76 to 99 pass, a
		// 24% chance per event.
		bool flag = Random.Range(0,100) > 75;
		if(!flag)
		{
			return;
		}
		
		if(idleAudioClips == null || idleAudioClips.Length == 0)
		{
			return;
		}
		
		int nTest = Random.Range(0, idleAudioClips.Length);
		AudioClip audioClip = idleAudioClips[nTest];
		if(audioClip != null)
		{
			SoundManager.PlaySFX(audioClip, transform.position);
		}
	}
	
}
