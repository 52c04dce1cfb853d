/*
 * Holds one fighter's live state in a real-time 1v1 battle and applies the damage, heal, shield
 * and respawn rules to it. The damage methods read the target's defence from dictEntityAttrs and
 * the attacker's fire, penetration and critical, which ActiveWeapon sets. They lower shield or hp,
 * and on a lethal hit start a 3 second respawn timer and bump the kill and death counters. Update
 * must be ticked every frame to regenerate the shield, count down spawn protection and call Relive
 * when the timer runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RTBattleRole
{
	public int main_weapon_id;

	public int main_weapon_quality_level;

	public int second_weapon_id;

	public int second_weapon_quality_level;

	public int pveLevel;

	public int pvpLevel;

	public int fighting;

	public int camp;

	public int uniqueid;

	public int max_hp;

	public int shield_hp_max;

	public int shield_hp_recover;

	public string playerName;

	/// <summary>
	/// 1 means the shield is up and absorbs damage, 0 means it is down and ready, and -1 means it
	/// is broken until it regenerates to full.
	/// </summary>
	public int shield_status;

	public float shield_recover_time;

	public float shield_hp;

	public int hp;

	public int fire;

	public int penetrate;

	public int critical;

	public int kill_count;

	public int dead_count;

	public Dictionary<int, int> dictEntityAttrs = new Dictionary<int, int>(E_ATTR.enum_id_list.Length);

	public Dictionary<int, WeaponData> dictWeaponDatas = new Dictionary<int, WeaponData>(2);

	public float fire_rate = 1f;

	public float defence_rate = 1f;

	public float protect_left_time = -1f;

	/// <summary>
	/// Negative when no respawn is pending. It guards against counting a second death while the
	/// role is already dead.
	/// </summary>
	private float relive_count_time = -1f;

	public bool IsProtect
	{
		get
		{
			return this.protect_left_time > 0f;
		}
	}

	public bool IsAlive()
	{
		return this.hp > 0;
	}

	public bool IsKillMax()
	{
		// Three kills is the count at which RTData ends the battle.
		return this.kill_count >= 3;
	}

	public bool IsWinner()
	{
		return this.kill_count > this.dead_count;
	}

	public void ResetAttrs()
	{
		this.max_hp = this.dictEntityAttrs[2];
		this.hp = this.max_hp;
		this.shield_hp = this.shield_hp_max;
		this.shield_status = 0;
		this.fire_rate = 1f;
		this.defence_rate = 1f;
	}

	public void Relive()
	{
		this.ResetAttrs();
		// Three seconds of protection, during which RTData ignores hits on this role.
		this.protect_left_time = 3f;
		if (this.uniqueid == RTData.Instance.playerUniqueId)
		{
			PlayerController.Instance.RevivePVP(RTConfig.RandomBirth(true), this.max_hp);
		}
		else
		{
			RTData.Instance.Revive(this.uniqueid, RTConfig.RandomBirth(false), this.max_hp);
		}
	}

	public bool OnShootDamage(RTBattleRole attack, HitPart hitPart)
	{
		int defence = (int)(this.dictEntityAttrs[1] * this.defence_rate);
		// Penetration is in units of 1/100000: with defence 200 and penetrate 20000, the effective
		// defence is 200 * 80000 / 100000 = 160.
		defence = defence * (100000 - attack.penetrate) / 100000;
		if (defence < 1)
		{
			defence = 1;
		}
		int firePower = (int)(attack.fire * attack.fire_rate);
		// Example: firePower 400 against defence 160 gives 250. Because raw fire exceeds defence,
		// (int)Pow(240, 1.01) = 253 is added, for 503; a headshot or crit raises it to 754.
		int damage = 100 * firePower / defence;
		if (attack.fire > defence)
		{
			damage += (int)Mathf.Pow(firePower - defence, 1.01f);
		}
		if (hitPart == HitPart.Head)
		{
			damage = 150 * damage / 100;
		}
		else
		{
			int critChance = 10 + attack.critical / 100;
			if (critChance > 50)
			{
				critChance = 50;
			}
			// Integer Range excludes the upper bound, so the roll is 1 to 99. With critical 2000,
			// critChance is 10 + 20 = 30; it is capped at 50.
			int critRoll = UnityEngine.Random.Range(1, 100);
			if (critRoll <= critChance)
			{
				damage = 150 * damage / 100;
			}
		}
		if (this.shield_status == 1)
		{
			this.shield_hp -= damage;
			if (this.shield_hp <= 0f)
			{
				// shield_hp is now zero or negative, so adding it carries the overflow into hp: a
				// shield of 50 against 80 damage removes 30 hp.
				this.hp += (int)this.shield_hp;
				this.shield_hp = 0f;
				this.shield_status = -1;
				this.shield_recover_time = Time.realtimeSinceStartup;
			}
		}
		else
		{
			this.hp -= damage;
		}
		// Only the first lethal hit counts; later hits while the respawn timer runs return false.
		if (!this.IsAlive() && this.relive_count_time < 0f)
		{
			this.relive_count_time = 3f;
			this.dead_count++;
			attack.kill_count++;
			return true;
		}
		return false;
	}

	public bool OnBombDamage(int fire, RTBattleRole attack)
	{
		int defence = (int)(this.dictEntityAttrs[1] * this.defence_rate);
		// Same formula as shooting, but with the given fire, no penetration, crit or headshot, and
		// a 1.02 exponent.
		int damage = 100 * fire / defence;
		if (fire > defence)
		{
			damage += (int)Mathf.Pow(fire - defence, 1.02f);
		}
		if (this.shield_status == 1)
		{
			this.shield_hp -= damage;
			if (this.shield_hp <= 0f)
			{
				this.hp += (int)this.shield_hp;
				this.shield_hp = 0f;
				this.shield_status = -1;
				this.shield_recover_time = Time.realtimeSinceStartup;
			}
		}
		else
		{
			this.hp -= damage;
		}
		if (!this.IsAlive() && this.relive_count_time < 0f)
		{
			this.relive_count_time = 3f;
			this.dead_count++;
			attack.kill_count++;
			return true;
		}
		return false;
	}

	public void Heal(float heal_rate)
	{
		int healAmount = (int)(this.max_hp * heal_rate);
		this.hp += healAmount;
		if (this.hp > this.max_hp)
		{
			this.hp = this.max_hp;
		}
	}

	public void Update(float delta_time)
	{
		if (this.shield_status != 1 && this.shield_hp < this.shield_hp_max)
		{
			this.shield_hp += this.shield_hp_recover * delta_time;
			if (this.shield_hp >= this.shield_hp_max)
			{
				this.shield_hp = this.shield_hp_max;
				// Reaching full also clears the broken state, so the shield can be raised again.
				this.shield_status = 0;
			}
		}
		if (this.protect_left_time > 0f)
		{
			this.protect_left_time -= delta_time;
			if (this.protect_left_time <= 0f)
			{
				this.protect_left_time = -1f;
			}
		}
		if (this.relive_count_time > 0f)
		{
			this.relive_count_time -= delta_time;
			if (this.relive_count_time < 0.01f)
			{
				this.relive_count_time = -1f;
				this.Relive();
			}
		}
	}

	public void ChangeShieldStatus(bool shield_on)
	{
		if (shield_on)
		{
			// A broken shield can only be raised once it is full again.
			if (this.shield_status == 0 || (this.shield_status == -1 && this.shield_hp == this.shield_hp_max))
			{
				this.shield_status = 1;
			}
		}
		else if (this.shield_status == 1)
		{
			this.shield_status = 0;
		}
	}

	public void ActiveWeapon(WeaponBattle weapon)
	{
		// Stats come from the weapon's attributes at its maximum advance rank and star level, not
		// its current ones.
		WeaponData weaponData = this.dictWeaponDatas[weapon.weapon_instance_id];
		this.fire = weaponData.firePower + weaponData.GetAttr(0, new int?(weaponData.MaxAdvanceRank), new int?(weaponData.MaxStarLv));
		this.penetrate = weaponData.GetAttr(3, new int?(weaponData.MaxAdvanceRank), new int?(weaponData.MaxStarLv));
		this.critical = weaponData.GetAttr(4, new int?(weaponData.MaxAdvanceRank), new int?(weaponData.MaxStarLv));
	}
}
