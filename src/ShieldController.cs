/*
 * Tracks the armor shield's absorb value. It fills from PVP role data or armor stats, soaks damage
 * while switched on, and refills while off or after breaking. Reaching zero forces the shield off
 * and starts a cooldown of fFullCdTime seconds; UI messages report the cooldown and the bar. Time
 * runs unscaled and stops while the game is paused.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour
{
	[HideInInspector]
	public bool bInRecoverState;	// 护盾自行回能期
	[HideInInspector]
	public bool bInCdState;			// 护盾CD状态

	[HideInInspector]
	public float fFullHp;				// 护盾满值
	[HideInInspector]
	public float fCurHp;				// 护盾当前值

	[HideInInspector]
	public float fNormalRecoverRate;	// 护盾正常回能速度
	[HideInInspector]
	public float fCdRecoverRate;		// 护盾CD回能速度

	[HideInInspector]
	public bool bShieldOn;				// 是否启用护盾

	[HideInInspector]
	public float fFullCdTime;			//加满护盾的时长
	[HideInInspector]
	public float fPassedCdTime;			//已过去的回能CD时间
	
	public AudioClip turnOnAudio;
	public AudioClip turnOffAudio;
	public AudioClip hitAudio;

	void Start()
	{
		if (GameMode.IsPVP) {
			this.fFullHp = RTGame.hero_role_info.shield_hp_max;
			this.fNormalRecoverRate = RTGame.hero_role_info.shield_hp_recover;
		}
		else {
			this.fFullHp = PlayerInfo_Armor.armorAddition.shieldAbsorb;
			this.fNormalRecoverRate = PlayerInfo_Armor.armorAddition.shieldRecoverRate;
		}

		this.fCurHp = this.fFullHp;
		this.fCdRecoverRate = this.fNormalRecoverRate;
		if (this.fNormalRecoverRate > 0) {
			// Cooldown length is the time to refill from empty at the normal rate: 100 at 20 per
			// second gives 5 seconds. A zero or negative rate makes the cooldown end on the next
			// update.
			fFullCdTime = this.fFullHp / this.fNormalRecoverRate;
		}
        else
        {
            fFullCdTime = 0;
        }
	}

    void Update()
    {
		if (GameManager.isPause)
			return;

        // 护盾回能
        if (this.bInRecoverState)
        {
            // Unscaled time keeps the refill running regardless of Time.timeScale.
            fCurHp += Time.unscaledDeltaTime * this.fNormalRecoverRate;
            if (fCurHp > this.fFullHp)
            {
                fCurHp = this.fFullHp;
            }
        }

        // 护盾CD
        if (this.bInCdState)
        {
			this.fPassedCdTime += Time.unscaledDeltaTime;
            if (this.fPassedCdTime >= this.fFullCdTime)
            {
				this.bInCdState = false;
				UIHelper.SendMsgToUI("UIMain", "ShieldCdOff");
            }
        }
    }

    /// <summary>
    /// Returns damage minus the value before the hit, so a negative result means fully absorbed;
    /// negative damage changes nothing. The break branch runs only when this hit takes the value
    /// from above zero to zero or below outside a cooldown. Example: 50 with 80 damage drops to
    /// -30, is clamped to 0, and 30 returns.
    /// </summary>
    public float ApplyDamage(float damage)
    {
        // 护盾吸收伤害
		float hp_old = this.fCurHp;
        if (damage < 0)
        {
			// no need to add.
        }
        else
        {
            this.fCurHp -= damage;
        }
        
        // 护盾归0进入CD状态
		if ((hp_old > 0) && (this.fCurHp <= 0) && (!this.bInCdState))
        {
			this.bInCdState = true;
            this.bInRecoverState = true; // 护盾CD后也可以回满
            this.fPassedCdTime = 0;			// CD已走时间
			this.bShieldOn = false;
			UIHelper.SendMsgToUI("UIMain", "ShieldCdOn");
            this.fCurHp = 0;
        }

        // The hit effect and sound play on every call, even when nothing was absorbed.
        PlayerController.Instance.DisplayArmorShield();

		PlayShieldHitAudio();

        // 返回剩余伤害
        return (damage - hp_old);
    }

	private void PlayShieldOnAudio()
	{
        SoundManager.PlaySFX( turnOnAudio, this.transform.position );
 	}
 	
	private void PlayShieldOffAudio()
	{
        SoundManager.PlaySFX( turnOffAudio, this.transform.position );
	}
 	
	private void PlayShieldHitAudio()
	{
        SoundManager.PlaySFX( hitAudio, this.transform.position );
	}

    // 护盾开启回能
    public void StartRecover()
    {
        this.bInRecoverState = true;
    }

	// 护盾开启
	public void SwitchShieldStatus(bool _is_shield_on)
	{
		// Sound plays only on an actual change; switching on stops refilling and switching off
		// starts it.
		if (bShieldOn != _is_shield_on) {
			if (_is_shield_on) {
				PlayShieldOnAudio();
			}
			else {
				PlayShieldOffAudio();
			}
		}
		this.bShieldOn = _is_shield_on;
		this.bInRecoverState = !_is_shield_on;
	}

    public void OnDie()
    {
        // The current value is kept until OnRevive refills it.
        this.bInCdState = false;
        this.bInRecoverState =  false;
		this.bShieldOn = false;
		UIHelper.SendMsgToUI("UIMain", "ShieldCdOff");
    }

    public void OnRevive()
    {
        this.bInCdState = false;
        this.bInRecoverState = false;
		this.bShieldOn = false;
        this.fCurHp = this.fFullHp;
        UIHelper.SendMsgToUI("UIMain", "OnRefreshShiedHpBar");

        // The UI receives the inverted on flag, which is true here since the shield was just
        // switched off.
        UIHelper.SendMsgToUI("UIMain", "SwitchShieldState", (object)(!this.bShieldOn));
    }

    /// <summary>
    /// Takes a value from outside, which is ignored when capacity is zero or less. Hit feedback and
    /// the zero-value break into cooldown happen only while the shield is on, and the break does
    /// not check for a running cooldown.
    /// </summary>
    public void OnShieldValue(bool be_hit, float new_value)
    {
		if (this.fFullHp > 0) {
        	this.fCurHp = new_value;
		}

        if (this.bShieldOn) {
	        if (be_hit) {
				PlayShieldHitAudio();
				PlayerController.Instance.DisplayArmorShield();
			}
			
			if (this.fCurHp > 0) {
				UIHelper.SendMsgToUI("UIMain", "OnRefreshShiedHpBar");
			}
			else {
				// 护盾归0进入CD状态
				this.bInCdState = true;
				this.bInRecoverState = true; // 护盾CD后也可以回满
				this.fPassedCdTime = 0;			// CD已走时间
				this.bShieldOn = false;
				UIHelper.SendMsgToUI("UIMain", "ShieldCdOn");
				this.fCurHp = 0;
			}
		}
     }
}
