/*
 * Singleton holding the state of one real-time 1v1 PvP battle and routing combat events between
 * the local player, the dummy opponent objects and the two RTBattleRole records in
 * RTGame.hero_role_info and opp_role_info. SetData picks those two records from the role list,
 * OnLevelWasLoaded spawns a DummyAction for each non-local role and calls ReadyGo, and OnReadyGo
 * starts the AI and the battle clock. The damage methods resolve ids to the two roles, apply
 * damage on the RTBattleRole, mirror hp and shield to the PlayerController or DummyAction, raise a
 * kill event and end the battle on the third kill. The damage, bomb and sync entry points return
 * early when the instance is invalid, the game is over or the mode is not PvP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RTData
{
	public static RTData Instance = null;

	public RTGame rtgame;

	public int playerUniqueId;

	public int camp;

	public int Kill_number;

	public int Death_number;

	private List<RTBattleRole> players;

	public bool is_real_user;

	public List<DummyAction> dozenPlayers;

	private bool _isGameOver;

	/// <summary>
	/// Set by createInstance. When false, OnLevelWasLoaded and the damage, bomb and sync calls do
	/// nothing.
	/// </summary>
	private bool _isValid;

	private Dictionary<int, int> take_skill_use_count = new Dictionary<int, int>(2);

	private Dictionary<int, ExplosionSource> dictExplosion = new Dictionary<int, ExplosionSource>();

	private Dictionary<int, GameObject> dictBattleProp = new Dictionary<int, GameObject>();

	public static void createInstance(bool isValid)
	{
		UnityEditorDebugLog.PrintLog("RTData.createInstance");
		// An existing instance is kept as it is when isValid is false; only a valid request
		// replaces it.
		if (RTData.Instance == null)
		{
			RTData.Instance = new RTData();
			RTData.Instance._isValid = isValid;
			RTData.Instance._isGameOver = false;
		}
		else if (isValid)
		{
			RTData.destroyInstance();
			RTData.Instance = new RTData();
			RTData.Instance._isValid = isValid;
			RTData.Instance._isGameOver = false;
		}
	}

	public static void destroyInstance()
	{
		UnityEditorDebugLog.PrintLog("RTData.destroyInstance");
		// Instance itself is not cleared here. The object is emptied and invalidated, and
		// createInstance then swaps in a new one.
		if (RTData.Instance != null)
		{
			RTData.Instance.dictBattleProp.Clear();
			RTData.Instance.dictExplosion.Clear();
			RTData.Instance._isValid = false;
			RTData.Instance._isGameOver = false;
		}
	}

	public void UpdataKillNumber(int redkill, int bluekill)
	{
		// Camp 1 counts blue kills as its own kills; any other camp counts red.
		if (this.camp == 1)
		{
			this.Kill_number = bluekill;
			this.Death_number = redkill;
		}
		else
		{
			this.Kill_number = redkill;
			this.Death_number = bluekill;
		}
	}

	public int GetKillNumber()
	{
		return this.Kill_number;
	}

	public int GetDeadNumber()
	{
		return this.Death_number;
	}

	public void SetData(List<RTBattleRole> roleList)
	{
		// Makes this object the singleton, even if createInstance built a different one.
		RTData.Instance = this;
		this.players = roleList;
		this.dozenPlayers = new List<DummyAction>(roleList.Count);
		foreach (RTBattleRole current in roleList)
		{
			// The local role is found by nickname. Every other role overwrites opp_role_info, so
			// with several, the last one is kept.
			if (current.playerName == PlayerInfo.nickname)
			{
				this.camp = current.camp;
				this.playerUniqueId = current.uniqueid;
				RTGame.hero_role_info = current;
			}
			else
			{
				RTGame.opp_role_info = current;
			}
		}
		// Reset here, so OnLevelWasLoaded picks the AI prefab unless is_real_user is set in
		// between.
		this.is_real_user = false;
	}

	public List<RTBattleRole> GetData()
	{
		return this.players;
	}

	public void OnLevelWasLoaded(RTGame rtgame)
	{
		// Spawned dummies copy the role's name, level, weapons and shield values, start with
		// occupyHoleID 0, and are listed in dozenPlayers.
		if (!this._isValid)
		{
			return;
		}
		this.rtgame = rtgame;
		string prefabName = "PVP_DummyPlayer";
		if (!this.is_real_user)
		{
			prefabName = "PVP_DummyPlayer_AI";
		}
		GameObject dummyPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], prefabName, prefabName);
		SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(prefabName, prefabName, null, UnloadStyleMode.ForceFalse);
		for (int i = 0; i < this.players.Count; i++)
		{
			RTBattleRole role = this.players[i];
			if (role.playerName != PlayerInfo.nickname)
			{
				GameObject dummy = UnityEngine.Object.Instantiate(dummyPrefab) as GameObject;
				UIMonsterHeadTopSign headTopSign = dummy.GetComponent<UIMonsterHeadTopSign>();
				headTopSign.setbloodLevelName(role.pveLevel, role.playerName);
				DummyAction dummyAction = dummy.GetComponent<DummyAction>();
				dummyAction.playername = role.playerName;
				dummyAction.pveLevel = role.pveLevel;
				dummyAction.pathFinder.occupyHoleID = 0;
				dummyAction.is_real_user = this.is_real_user;
				dummyAction.uniqueid = role.uniqueid;
				dummyAction.camp = role.camp;
				dummyAction.main_weapon_id = role.main_weapon_id;
				dummyAction.main_weapon_quality = role.main_weapon_quality_level;
				dummyAction.second_weapon_id = role.second_weapon_id;
				dummyAction.second_weapon_quality = role.second_weapon_quality_level;
				dummyAction.shield_hp = role.shield_hp_max;
				dummyAction.shield_hp_max = role.shield_hp_max;
				dummyAction.shield_hp_recover = role.shield_hp_recover;
				if (dummyAction.shield_hp_recover > 0f)
				{
					// Time to regenerate a full shield plus one second: a max of 100 at 20 per
					// second gives 6.
					dummyAction.shield_recover_time = dummyAction.shield_hp_max / dummyAction.shield_hp_recover + 1f;
				}
				else
				{
					dummyAction.shield_recover_time = 0f;
				}
				if (this.camp == dummyAction.camp)
				{
					// Dummies on the local player's camp get the Player layer, including their
					// children.
					UIHelper.SetLayer(dummy.transform, LayerMask.NameToLayer("Player"), true);
				}
				this.dozenPlayers.Add(dummyAction);
			}
		}
		// ReadyGo iterates dozenPlayers, so all dummies must be added before it runs.
		DummyAction.ResetCampAttackInfo();
		this.ReadyGo();
	}

	public void AddExplosion(int uniqueID, ExplosionSource explosion)
	{
		ExplosionSource explosionSource;
		// The first explosion registered for an id is kept; later ones for the same id are
		// ignored.
		if (!this.dictExplosion.TryGetValue(uniqueID, out explosionSource))
		{
			this.dictExplosion.Add(uniqueID, explosion);
		}
	}

	public void RemoveExplosion(int uniqueID)
	{
		if (this.dictExplosion.ContainsKey(uniqueID))
		{
			this.dictExplosion.Remove(uniqueID);
		}
	}

	public void FinalProjectile(int who, Vector3 endPoint)
	{
		foreach (DummyAction current in this.dozenPlayers)
		{
			if (current.uniqueid == who)
			{
				current.FinalProjectile(endPoint);
				break;
			}
		}
	}

	public void Heal(int who, float heal_rate)
	{
		// Any id other than the hero's is treated as the opponent role, while the dummy lookup
		// still matches on the id.
		if (who == RTGame.hero_role_info.uniqueid)
		{
			RTGame.hero_role_info.Heal(heal_rate);
			PlayerController.Instance.characterAttribute.ApplyHeal_RTBattle(RTGame.hero_role_info.hp, RTGame.hero_role_info.max_hp, true);
		}
		else
		{
			RTGame.opp_role_info.Heal(heal_rate);
			foreach (DummyAction current in this.dozenPlayers)
			{
				if (current.uniqueid == who)
				{
					current.Heal(RTGame.opp_role_info.hp, RTGame.opp_role_info.max_hp);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Reached from RTBattleRole.Relive for non-local roles; only the first dummy with the id is
	/// revived.
	/// </summary>
	public void Revive(int who, int pathPoint, int maxHp)
	{
		foreach (DummyAction current in this.dozenPlayers)
		{
			if (current.uniqueid == who)
			{
				current.Revive(pathPoint, maxHp);
				break;
			}
		}
	}

	public bool isGameOver
	{
		get
		{
			return this._isGameOver;
		}
		set
		{
			this._isGameOver = value;
		}
	}

	public void DoDamageShootWeapon(int source_uniqueid, GameObject hitobject, HitPart hitPart, Vector3 origin_point, Vector3 hit_position, bool support_final)
	{
		if (!this._isValid || this.isGameOver || !GameMode.IsPVP)
		{
			return;
		}
		if (hitobject != null)
		{
			bool killed = false;
			RTBattleRole attacker = null;
			// An id matching neither role leaves attacker null.
			if (source_uniqueid == this.playerUniqueId)
			{
				attacker = RTGame.hero_role_info;
			}
			else if (RTGame.opp_role_info.uniqueid == source_uniqueid)
			{
				attacker = RTGame.opp_role_info;
			}
			RTBattleRole target = null;
			if (hitobject == PlayerController.Instance.gameObject)
			{
				target = RTGame.hero_role_info;
				// Stealth or spawn protection turns the hit into a no-op, with no UI update.
				if (PlayerController.Instance.isStealthing || target.IsProtect)
				{
					return;
				}
				killed = target.OnShootDamage(attacker, hitPart);
				// ApplyDamage_RTBattle returning false means the mirrored hp reached zero, which
				// triggers the death.
				if (PlayerController.Instance.characterAttribute.isAlive)
				{
					PlayerController.Instance.shieldController.OnShieldValue(true, target.shield_hp);
					if (!PlayerController.Instance.characterAttribute.ApplyDamage_RTBattle(target.hp, target.max_hp, true))
					{
						PlayerController.Instance.Die(attacker.IsKillMax());
						UIHelper.SendMsgToUI("UIMain", "UpdatePVPKillNumber", null);
					}
					UIHelper.SendMsgToUI("UIMain", "OnPlayerAttacked", origin_point);
				}
			}
			else
			{
				foreach (DummyAction current in this.dozenPlayers)
				{
					// The dummy is matched by its GameObject. If none matches, target stays null
					// and killed stays false.
					if (current.gameObject == hitobject)
					{
						target = RTGame.opp_role_info;
						if (target.IsProtect)
						{
							return;
						}
						killed = target.OnShootDamage(attacker, hitPart);
						current.OnDummyDamage(target.hp, target.max_hp, target.shield_hp, attacker.IsKillMax(), hit_position, (hit_position - origin_point).normalized, true, hitPart == HitPart.Head, true);
						// The dummy is disabled on the winning kill, as the battle ends.
						if (attacker.IsKillMax())
						{
							current.enabled = false;
						}
						break;
					}
				}
			}
			// killed is true only for the hit that killed. The event list is [killer id, victim id,
			// 1 if headshot else 0].
			if (killed)
			{
				List<int> list = new List<int>();
				list.Add(source_uniqueid);
				list.Add(target.uniqueid);
				list.Add((hitPart == HitPart.Head) ? 1 : 0);
				UIManager.TriggerEventListener("EVENT_UI_PVP_KILLINFO", null, list);
				if (attacker.IsKillMax())
				{
					// With support_final, the battle stops without settling here, and the
					// shooter's final projectile is played toward the hit point. Without it,
					// settlement runs immediately.
					RTData.Instance.rtgame.EndBattle(false, !support_final);
					if (support_final)
					{
						if (source_uniqueid == RTData.Instance.playerUniqueId)
						{
							PlayerController.Instance.currentWeapon.FinalProjectile(hit_position);
						}
						else
						{
							RTData.Instance.FinalProjectile(source_uniqueid, hit_position);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same flow as DoDamageShootWeapon, but the damage uses the bomb formula with the given
	/// attack, and the battle always settles on the third kill.
	/// </summary>
	public void DoDamageShootAI(int source_uniqueid, GameObject hitobject, HitPart hitPart, Vector3 origin_point, Vector3 hit_position, int attack)
	{
		if (!this._isValid || this.isGameOver || !GameMode.IsPVP)
		{
			return;
		}
		if (hitobject != null)
		{
			bool killed = false;
			RTBattleRole attacker = null;
			if (source_uniqueid == this.playerUniqueId)
			{
				attacker = RTGame.hero_role_info;
			}
			else if (RTGame.opp_role_info.uniqueid == source_uniqueid)
			{
				attacker = RTGame.opp_role_info;
			}
			RTBattleRole target = null;
			if (hitobject == PlayerController.Instance.gameObject)
			{
				target = RTGame.hero_role_info;
				if (PlayerController.Instance.isStealthing || target.IsProtect)
				{
					return;
				}
				killed = target.OnBombDamage(attack, attacker);
				if (PlayerController.Instance.characterAttribute.isAlive)
				{
					PlayerController.Instance.shieldController.OnShieldValue(true, target.shield_hp);
					if (!PlayerController.Instance.characterAttribute.ApplyDamage_RTBattle(target.hp, target.max_hp, true))
					{
						PlayerController.Instance.Die(attacker.IsKillMax());
						UIHelper.SendMsgToUI("UIMain", "UpdatePVPKillNumber", null);
					}
					UIHelper.SendMsgToUI("UIMain", "OnPlayerAttacked", origin_point);
				}
			}
			else
			{
				foreach (DummyAction current in this.dozenPlayers)
				{
					if (current.gameObject == hitobject)
					{
						target = RTGame.opp_role_info;
						if (target.IsProtect)
						{
							return;
						}
						killed = target.OnBombDamage(attack, attacker);
						current.OnDummyDamage(target.hp, target.max_hp, target.shield_hp, attacker.IsKillMax(), hit_position, (hit_position - origin_point).normalized, true, hitPart == HitPart.Head, true);
						if (attacker.IsKillMax())
						{
							current.enabled = false;
						}
						break;
					}
				}
			}
			if (killed)
			{
				List<int> list = new List<int>();
				list.Add(source_uniqueid);
				list.Add(target.uniqueid);
				list.Add((hitPart == HitPart.Head) ? 1 : 0);
				UIManager.TriggerEventListener("EVENT_UI_PVP_KILLINFO", null, list);
				if (attacker.IsKillMax())
				{
					RTData.Instance.rtgame.EndBattle(false, true);
				}
			}
		}
	}

	public void DoDamageBomb(int source_uniqueid, int target_uniqueid, int attack)
	{
		if (!this._isValid || this.isGameOver || !GameMode.IsPVP)
		{
			return;
		}
		// Both ids must resolve to the hero or the opponent role; otherwise nothing happens.
		RTBattleRole attacker = null;
		RTBattleRole target = null;
		if (RTGame.hero_role_info.uniqueid == source_uniqueid)
		{
			attacker = RTGame.hero_role_info;
		}
		else if (RTGame.opp_role_info.uniqueid == source_uniqueid)
		{
			attacker = RTGame.opp_role_info;
		}
		if (RTGame.hero_role_info.uniqueid == target_uniqueid)
		{
			target = RTGame.hero_role_info;
		}
		else if (RTGame.opp_role_info.uniqueid == target_uniqueid)
		{
			target = RTGame.opp_role_info;
		}
		if (attacker == null || target == null)
		{
			return;
		}
		bool killed = false;
		// When the hero is not the source, the hit is applied as one on the local player. The
		// attack origin sent to the UI is the first dummy's position.
		if (RTGame.hero_role_info.uniqueid != source_uniqueid)
		{
			if (PlayerController.Instance.isStealthing || target.IsProtect)
			{
				return;
			}
			killed = target.OnBombDamage(attack, attacker);
			if (PlayerController.Instance.characterAttribute.isAlive)
			{
				PlayerController.Instance.shieldController.OnShieldValue(true, target.shield_hp);
				if (!PlayerController.Instance.characterAttribute.ApplyDamage_RTBattle(target.hp, target.max_hp, true))
				{
					PlayerController.Instance.Die(false);
					UIHelper.SendMsgToUI("UIMain", "UpdatePVPKillNumber", null);
				}
				UIHelper.SendMsgToUI("UIMain", "OnPlayerAttacked", this.dozenPlayers[0].transform.position);
			}
		}
		else
		{
			// The hero is the source here, so the target is looked up among the dummies by id, and
			// damage goes to the opponent role.
			foreach (DummyAction current in this.dozenPlayers)
			{
				if (current.uniqueid == target_uniqueid)
				{
					target = RTGame.opp_role_info;
					if (target.IsProtect)
					{
						return;
					}
					killed = target.OnBombDamage(attack, attacker);
					// No hit point, direction or headshot applies to a bomb, so neutral values are
					// passed.
					current.OnDummyDamage(target.hp, target.max_hp, target.shield_hp, false, Vector3.zero, Vector3.one, false, false, true);
					if (attacker.IsKillMax())
					{
						current.enabled = false;
					}
					break;
				}
			}
		}
		if (killed)
		{
			List<int> list = new List<int>();
			list.Add(source_uniqueid);
			list.Add(target.uniqueid);
			// Bomb kills never count as headshots.
			list.Add(0);
			UIManager.TriggerEventListener("EVENT_UI_PVP_KILLINFO", null, list);
			if (attacker.IsKillMax())
			{
				RTData.Instance.rtgame.EndBattle(false, true);
			}
		}
	}

	public void Sync(RT_SYNC syncType)
	{
		this.Sync(syncType, null);
	}

	public void Sync(RT_SYNC syncType, object param)
	{
		if (!this._isValid || this.isGameOver || !GameMode.IsPVP)
		{
			return;
		}
		if (syncType == RT_SYNC.RT_SYNC_RunAway)
		{
			// Running away ends the battle and settles it with result 0.
			this.rtgame.EndBattle(true, true);
		}
		else if (syncType == RT_SYNC.RT_SYNC_Shield)
		{
			bool shieldOn = (bool)param;
			RTGame.hero_role_info.ChangeShieldStatus(shieldOn);
			// The UI flag is the inverse of shieldOn.
			UIHelper.SendMsgToUI("UIMain", "SwitchShieldState", !shieldOn);
			PlayerController.Instance.shieldController.OnShieldValue(false, RTGame.hero_role_info.shield_hp);
			if (!shieldOn)
			{
				// Recovery starts only when the shield is turned off.
				PlayerController.Instance.shieldController.StartRecover();
			}
		}
	}

	private void ReadyGo()
	{
		// The hero spawns on a random hero birth point and each dummy on an AI point. Weapons are
		// set up here so damage can be computed from the first hit.
		PlayerController.Instance.pathFinder.Born(RTConfig.RandomBirth(true), PlayerController.Instance.pathFinder.occupyHoleID);
		RTGame.hero_role_info.ActiveWeapon(PlayerController.Instance.currentWeapon);
		for (int i = 0; i < this.dozenPlayers.Count; i++)
		{
			DummyAction dummyAction = this.dozenPlayers[i];
			dummyAction.pathFinder.Born(RTConfig.RandomBirth(false), dummyAction.pathFinder.occupyHoleID);
			dummyAction.InitWeapons();
		}
	}

	public void OnBomb(int uniqueid, Vector3 bomb_pos, float bomb_range, int attack)
	{
		if (!this._isValid || this.isGameOver || !GameMode.IsPVP)
		{
			return;
		}
		if (uniqueid == this.playerUniqueId)
		{
			// A bomb from the local player tests every dummy; a bomb from anyone else tests only
			// the local player.
			foreach (DummyAction current in this.dozenPlayers)
			{
				// Squared distances avoid a square root: a range of 5 hits anything closer than 25
				// squared units.
				if ((current.transform.position - bomb_pos).sqrMagnitude < bomb_range * bomb_range)
				{
					this.DoDamageBomb(uniqueid, current.uniqueid, attack);
				}
			}
		}
		else if ((PlayerController.Instance.transform.position - bomb_pos).sqrMagnitude < bomb_range * bomb_range)
		{
			this.DoDamageBomb(uniqueid, this.playerUniqueId, attack);
		}
	}

	public void OnReadyGo()
	{
		// AI is started only for AI opponents; the battle clock starts in either case.
		if (!this.is_real_user)
		{
			foreach (DummyAction current in this.dozenPlayers)
			{
				current.OnStartAI(true);
			}
		}
		this.rtgame.StartBattle();
	}

	public void OnFoundGrenade(int grenade_camp, Vector3 target)
	{
		if (!this.is_real_user)
		{
			foreach (DummyAction current in this.dozenPlayers)
			{
				// Only dummies of the other camp react to the grenade.
				if (current.camp != grenade_camp)
				{
					current.OnFoundGrenade(target);
				}
			}
		}
	}
}
