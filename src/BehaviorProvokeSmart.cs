/*
 * Timed taunt behaviour. Enabling it zeroes a timer and fires the Provoke animator trigger. Update
 * adds frame time until the total exceeds the configured duration and then reports Done to the
 * controller. An animation event chooses which taunt clip to play. Companion calls, damage and
 * ricochet events are passed to the controller as triggers or enemy-list additions.
 */
using UnityEngine;

public class BehaviorProvokeSmart : AIBehaviorSmart
{
    // 挑衅持续时间
    float fProvokeTime;
    // 挑衅时间计时器
    float m_ProvokeTimeAcc = 0.0f;
    AudioClip[] audioClips;

    public BehaviorProvokeSmart(Animator animator_, AIControllerSmart aiController_, AICharacterAttributeSmart aiCharacterAttribute_, GameObject gameObject_)
        : base(animator_, aiController_, aiCharacterAttribute_, gameObject_, null)
    {
    }

    /// <summary>
    /// Must run before the behaviour is used, because fProvokeTime and audioClips are set only
    /// here; the cooldown and delay values go into AIBehaviorSmart fields.
    /// </summary>
    public override void InitCustomizedParam(float provokeTime_, AudioClip[] audioClips_, bool hasCoolDown_ = false, float coolDownTime_ = 0.0f, float behaviorDelayTime_ = 0.0f)
    {
        bHasCoolDown = hasCoolDown_;
        fCoolDownTime = coolDownTime_;
        fBehaviorDelayTime = behaviorDelayTime_;
        fProvokeTime = provokeTime_;
        audioClips = audioClips_;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        m_ProvokeTimeAcc = 0.0f;

        // 播放动画
        animator.SetTrigger("Provoke");
    }

    /// <summary>
    /// Receives a clip index from the animation event; an index at or past the array length is
    /// ignored, and a null entry plays nothing.
    /// </summary>
    private void OnAnimationEventProvoke(int nAudioIdx)
    {
        if (nAudioIdx >= audioClips.Length)
        {
            return;
        }

        AudioClip clip = audioClips[nAudioIdx];
        if (clip != null)
        {
            SoundManager.PlaySFX(clip, gameObject.transform.position);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Update()
    {
        base.Update();

        if (bPaused)
        {
            return;
        }


		// 挑衅计时器超时
        if (m_ProvokeTimeAcc > fProvokeTime)
        {
            aiController.OnTrigger(BehaviorTriggerType.Done);
            m_ProvokeTimeAcc = 0.0f;
        }
        else
        {
            m_ProvokeTimeAcc += Time.deltaTime;
        }

    }

    public override void OnEvent(AIEvent e)
    {
        base.OnEvent(e);

		// 呼叫
		if (e.id == AIEventID.CallCompanion)
		{
			var enemy = e.GetData<GameObject>();
			if (enemy != null && aiController != null)
			{
				if (aiController.AddEnemy(enemy))
				{
					aiController.OnTrigger(BehaviorTriggerType.EncounterEnemies);
				}
			}
		}


        if (e.id == AIEventID.ReceiveDamage)
        {
            var enemy = e.GetData<GameObject>();
            if (enemy != null)
            {
                aiController.AddEnemy(enemy);
                aiController.OnTrigger(BehaviorTriggerType.BeAttack);
            }
            else
            {
                aiController.OnTrigger(BehaviorTriggerType.BeConcealedBodyAttack);
            }
        }

        // 击到掩体后的AI，跳弹
        if (e.id == AIEventID.RicochetSound)
        {
            var enemy = e.GetData<GameObject>();
            if (enemy != null && aiController != null)
            {
                aiController.AddEnemy(enemy);
            }
            else
            {
            }
        }
    }
}
