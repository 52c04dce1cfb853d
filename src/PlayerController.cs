/*
 * Drives the local player character. PlayerController gathers its components, loads and cycles the
 * equipped weapons, blocks user battle actions with a bit mask of reasons, and tracks life state
 * for PVE and PVP revival. PlayerDemageReceiver queues incoming attacks and resolves them once per
 * frame through the energy shield, the armor shield and then health, while explosions resolve at
 * once. PlayerSoundEffects plays chosen clips on one audio source. The static Instance is set only
 * by the object named CharacterRoot, and any PlayerController clears it when destroyed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class PlayerController : Entity
{
	static PlayerController instance;

	public List<GameObject> skillEffectPrefabs;
	/// <summary>
	/// IsAlive tests 1 and IsDead tests only -1, so a PVE death (0) counts as neither until Dead()
	/// is called.
	/// </summary>
	private int alive_state = 1;
	//	0 : 死亡
	//	1 : 生存
	//  -1 : 倒地 (PVP)

	public GameObject armorShieldEffectPrefab;
	[HideInInspector]
	public GameObject armorShieldEffectObj;

	[HideInInspector] public List<GameObject> skillEffectObjs = new List<GameObject>();
	[HideInInspector] public PathFinder pathFinder;
	[HideInInspector] public CharacterAnimation characterAnimation;
	[HideInInspector] public CharacterAttribute characterAttribute;
	[HideInInspector] public SkillManager skillManager;

	public PlayerCamera playerCamera;
	public GameObject mercSkillEffectNode;	//技能特效接点
	public GameObject armorShieldEffectNode;	//护盾技能特效接点

	[HideInInspector] public int dead_count;
	[HideInInspector] public bool isStealthing;

	public SkinnedMeshRenderer bodyRender;
	public Transform rightSocket;

	/// <summary>
	/// The body shader saved in Awake, restored when transparency returns to 1.
	/// </summary>
	Shader thirdPersonShader;

	private string transparentShaderName = "SM/Transparent/Diffuse";
	/// <summary>
	/// Found by name in Awake; both shaders stay null when playerCamera is null.
	/// </summary>
	Shader transparentShader;

	public Transform weaponDummyTPS;
	public Transform m_WeaponDummy;
	public Transform enemyAimTarget;

	/// <summary>
	/// Weapons in slot order; currentWeaponIndex stays -1 until the first DoChangeWeapon picks one.
	/// </summary>
	[HideInInspector] public List<WeaponBattle> weapons;
	[HideInInspector] public WeaponBattle currentWeapon;
	[HideInInspector] public int currentWeaponIndex;

	[HideInInspector] public float m_MaxArmorDuration = -1f;

	public bool isAllowUserInput
	{
		get
		{
			// Input is allowed only when no DisableUserInput bit is set.
			return this.nDisableUserInput == 0;
		}
	}

	public bool isStoryMode
	{
		get
		{
			// Only the Story and LevelAnimation bits count, so SyncEnterGame blocks input without
			// counting as story mode.
			return ((this.nDisableUserInput & (int)DisableUserInput.Story) != 0)
				|| ((this.nDisableUserInput & (int)DisableUserInput.LevelAnimation) != 0);
		}
	}

	public static PlayerController Instance
	{
		get { return instance; }
	}

	void Awake ()
	{
		// Only the object named CharacterRoot becomes Instance; other copies still set themselves
		// up.
		if (this.gameObject.name == "CharacterRoot") {
			instance = this;
		}

		// Components assigned in the inspector are kept; missing ones are fetched from this
		// GameObject.
		if (pathFinder == null) {
			pathFinder = GetComponent<PathFinder>();
		}
		
		if (characterAnimation == null) {
			characterAnimation = GetComponent<CharacterAnimation>();
		}
		
		if (characterAttribute == null) {
			characterAttribute = GetComponent<CharacterAttribute>();
		}

		if (skillManager == null) {
			skillManager = GetComponent<SkillManager>();
		}

		if (playerCamera != null) {	//在模型选择中PlayerCamera为null
			// bodyRender must be set whenever playerCamera is; its current shader is saved as the
			// opaque one.
			thirdPersonShader = bodyRender.material.shader;
			transparentShader = Shader.Find(transparentShaderName);
		}

		this.weapons = new List<WeaponBattle>();
		this.currentWeaponIndex = -1;

		// Main weapon first, then secondary; a valid faked main weapon id replaces the real main
		// weapon.
		int[]	equip_weapons = { PlayerInfo.EquipedMainWeapon,
			PlayerInfo.EquipedSecondaryWeapon
		};

		if (PlayerInfo.FakedMainWeapon != G_CONST.INVALID_WEAPON_INSTANCE_ID)
			equip_weapons[0] = PlayerInfo.FakedMainWeapon;

		// Invalid ids are skipped, and a weapon is added only if it loads and PlayerInfo has its
		// data, so the list can hold zero, one or two weapons.
		for (int i = 0; i < equip_weapons.Length; i++) {
			if (equip_weapons[ i ] == G_CONST.INVALID_WEAPON_INSTANCE_ID)
				continue;

			WeaponBattle wpn = WeaponAssembly.LoadWeaponBattle(equip_weapons[i]);
			WeaponData weapon_data = null;

			if (wpn != null && PlayerInfo.GetWeaponData(equip_weapons[i], out weapon_data)) {
				AddWeapon(wpn, -1);
			}
		}
	
		// With currentWeaponIndex at -1 this selects index 0 and skips the attribute reset, which
		// Start performs instead.
		DoChangeWeapon();
	}

	/// <summary>
	/// Parents the weapon to the player at zero local offset and sets its owner. Index -1 or one at
	/// or past Count appends; a smaller index replaces the weapon there.
	/// </summary>
	public void AddWeapon(WeaponBattle weapon, int index)
	{
		if (weapon != null) {
			weapon.transform.parent = this.transform;
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localRotation = Quaternion.identity;
			weapon.ownerPlayer = this;

			if (index == -1) {
				this.weapons.Add(weapon);
			}
			else if (index < this.weapons.Count) {
				WeaponBattle oldWeapon = this.weapons[ index ];
				if (oldWeapon != null) {
					// The replaced weapon's GameObject is destroyed, so no caller may keep using
					// it.
					GameObject.Destroy(oldWeapon.gameObject);
				}

				this.weapons[ index ] = weapon;
			}
			else {
				this.weapons.Add(weapon);
			}
		}
	}
	
	/// <summary>
	/// Cycles to the next weapon, wrapping to 0. Example: two weapons at index 1 gives 1+1 not
	/// below 2 and an index other than 0, so index 0; one weapon at index 0 gives -1, and null
	/// returns with nothing changed.
	/// </summary>
	public WeaponBattle DoChangeWeapon()
	{
		int weapon_index = -1;
		bool isFirstChangePrefab = this.currentWeaponIndex == -1;

		if (this.currentWeaponIndex + 1 < this.weapons.Count) {
			weapon_index = this.currentWeaponIndex + 1;
		}
		else if (this.currentWeaponIndex != 0) {
			weapon_index = 0;
		}

		if (weapon_index == -1)
			return null;
		
		WeaponBattle wpn = this.weapons[ weapon_index ];
			
		if (wpn != null) {
			this.currentWeapon = wpn;
			this.currentWeaponIndex = weapon_index;
				
			// Every other weapon is parked on m_WeaponDummy before the chosen one activates on the
			// third-person dummy; the second argument is true when the character is not standing.
			for (int i = 0; i < this.weapons.Count; i++) {
				if (this.weapons[ i ] != wpn) {
					this.weapons[ i ].DeActiveWeapon(m_WeaponDummy);
				}
			}
				
			wpn.ActiveWeapon(weaponDummyTPS, !characterAnimation.isStand);
		}

		// Attributes are recomputed only on real switches, not on the first pick made from Awake.
		if (!isFirstChangePrefab)
			characterAttribute.ResetPlayerAttrs(this);

		return wpn;
	}

	/// <summary>
	/// Computes the same target index as DoChangeWeapon and puts the faked weapon there, destroying
	/// what it replaces, then switches to it. With one weapon at index 0 the target is -1, so the
	/// weapon is appended and DoChangeWeapon still lands on it at index 1.
	/// </summary>
	public void EquipFakeWeapon()
	{
		int weapon_index = -1;
		if (this.currentWeaponIndex + 1 < this.weapons.Count) {
			weapon_index = this.currentWeaponIndex + 1;
		}
		else if (this.currentWeaponIndex != 0) {
			weapon_index = 0;
		}

		WeaponBattle wpn = WeaponAssembly.LoadWeaponBattle(G_CONST.FAKED_WEAPON_INSTANCE_ID);
		WeaponData weapon_data = null;

		if (wpn != null && PlayerInfo.GetWeaponData(G_CONST.FAKED_WEAPON_INSTANCE_ID, out weapon_data)) {
			AddWeapon(wpn, weapon_index);
		}
		
		// The UI is notified even when the faked weapon failed to load.
		UIMain.m_UIMain.OnEquipFakedWeapon(wpn);
		DoChangeWeapon();
		characterAnimation.Squat(false);
	}

	public void OnInitGame()
	{

	}
	
	public void OnStartGame()
	{

	}
	
	void OnDestroy()
	{
		instance = null;
	}

	void Update()
	{
		// Keeps skill effects on their anchors each frame: slot 0 follows the merc node's position
		// and rotation, slot 1 its position only, and later slots the player's position.
		for (int i = 0; i < this.skillEffectObjs.Count; i++) {
			if (this.skillEffectObjs[ i ] != null) {
				if (i == 1) {
					this.skillEffectObjs[ i ].transform.position = mercSkillEffectNode.transform.position;	//非常变态的代码，但找不到合适的代码做替代。
				}
				else if(i == 0){
					this.skillEffectObjs[ i ].transform.position = mercSkillEffectNode.transform.position;
                    this.skillEffectObjs[i].transform.rotation = mercSkillEffectNode.transform.rotation;
				}else {
					this.skillEffectObjs[ i ].transform.position = transform.position;
				}
			}
		}
	}

	public override void OnMoveArrived(bool isBorn, PathPointHole hole)	//一定会调到
	{
		UIMain.m_UIMain.UpdatePathPointBtnVisible();
		characterAnimation.Squat(false);

		SoundManager.StopSFX( ); // 종료시 효과음을 멈춘다.

		// Only on birth does the camera re-aim along the arrival hole's forward direction.
		if (isBorn) {
			playerCamera.SetupReferForward(hole.transform.forward, 0.03f);
		}
	}
	
	public override int GetEntityType()
	{
		return 1;
	}

	public override void Move(int path_point_a, int path_point_b, bool is_user_action)
	{
		// Any move starts the move animation and ends Stealth if that skill component exists; the
		// path point arguments are not used here.
		characterAnimation.Move(is_user_action);

		Stealth stealthSkillComponent = this.skillManager.GetSkillComponent("Stealth") as Stealth;
		if (stealthSkillComponent != null)
			stealthSkillComponent.RelieveSkill();
	}
	
	//剧情动画期间不许操作
	public override void EnterStoryMode()
	{
		// Shooting and skills are stopped before the Story bit is set, so no action stays in
		// progress while input is blocked.
		characterAnimation.ShootEnd();
		skillManager.InterruptSkill();
		this.nDisableUserInput |= (int)DisableUserInput.Story;
	}

	public override void LeaveStoryMode()
	{
		// Clears only the Story bit; other blocking reasons stay in force.
		this.nDisableUserInput &= (~(int)DisableUserInput.Story);
	}

	public void EnterSyncEnterGameMode()
	{
		this.nDisableUserInput |= (int)DisableUserInput.SyncEnterGame;
	}

	public void LeaveSyncEnterGameMode()
	{
		this.nDisableUserInput &= (~(int)DisableUserInput.SyncEnterGame);
	}

	public void EnterLevelAnimation()
	{
		characterAnimation.ShootEnd();
		skillManager.InterruptSkill();
		// Same sequence as EnterStoryMode, but under its own bit so the two can overlap and be
		// lifted separately.
		this.nDisableUserInput |= (int)DisableUserInput.LevelAnimation;
	}

	public void LeaveLevelAnimation()
	{
		this.nDisableUserInput &= (~(int)DisableUserInput.LevelAnimation);
	}

	public bool IsAlive {
		get { return this.alive_state == 1; }
	}

	public bool IsDead {
		get { return this.alive_state == -1; }
	}

	/// <summary>
	/// Respawns at pathPoint keeping the occupied hole, marks the player alive, notifies the UI,
	/// restores attributes using aliveCount, and resets the shield to full and switched off.
	/// </summary>
	public void RevivePVE(int pathPoint, int aliveCount)
	{
		this.pathFinder.Born(pathPoint, pathFinder.occupyHoleID);
		alive_state = 1;
		UIMain.m_UIMain.OnRevive();
		this.characterAttribute.Revive(aliveCount);
		characterAnimation.Squat(true);
		this.shieldController.OnRevive();
	}

	public void RevivePVP(int pathPoint, int maxHp)
	{
		this.pathFinder.Born(pathPoint, pathFinder.occupyHoleID);
		alive_state = 1;
		UIMain.m_UIMain.OnRevive();
		// PVP restores attributes up to the given maxHp rather than by alive count.
		this.characterAttribute.Revive(true, maxHp);
		characterAnimation.Squat(true);
		this.shieldController.OnRevive();
	}

	public void Die(bool frozen)
	{
		// Acts once per life: any call while alive_state is not 1 does nothing. PVP deaths go to
		// the downed state -1, PVE deaths to 0.
		if (this.characterAnimation != null && alive_state == 1) {
			// Health is forced just below zero.
			this.characterAttribute.healPoint = -0.1f;
			if (GameMode.IsPVP) {
				alive_state = -1;
			}
			else {
				alive_state = 0;
			}
			dead_count += 1;
			characterAnimation.Die(frozen);
			skillManager.InterruptSkill();
			this.shieldController.OnDie();
			UIMain.m_UIMain.OnDie();
		}
	}

	public void Dead()
	{
		// Moves to -1, the only state IsDead reports.
		alive_state = -1;
	}

	/// <summary>
	/// An alpha of about 1 restores the saved opaque shader and skips _Alpha; any other value uses
	/// the transparent shader and writes _Alpha. The shader is reassigned only when it differs.
	/// </summary>
	public void SetThirdPersonTranparency(float fAlpha)
	{
		Shader currentShader = this.bodyRender.material.shader;
		
		Shader targetShader = null;
		bool bNeedSetAlpha = true;
		
		if (!Mathf.Approximately(fAlpha, 1.0f)) {
			targetShader = transparentShader;
		}
		else {
			bNeedSetAlpha = false;
			targetShader = thirdPersonShader;
		}
		
		if (currentShader != targetShader) {
			this.bodyRender.material.shader = targetShader;
		}
		
		if (bNeedSetAlpha) {
			this.bodyRender.material.SetFloat("_Alpha", fAlpha);
		}
	}

	public void SetCurrentWeaponTransparency(float fAlpha)
	{
		this.currentWeapon.SetWeaponTransparency(fAlpha);
	}

	/// <summary>
	/// Bit mask of active hide reasons; the player shows only while it is zero.
	/// </summary>
	int nHidePlayerReason;
	public void SetVisible(bool visible, HidePlayerReason reason)
	{
		// The enum hash code serves as the reason's bit, which for an int-backed enum equals its
		// value. Example: hiding for reasons 1 and 2 gives 3; showing reason 1 leaves 2, so the
		// player stays hidden.
		if (visible)
			nHidePlayerReason &= ~reason.GetHashCode();
		else
			nHidePlayerReason |= reason.GetHashCode();

		bool _visible = (nHidePlayerReason == 0);

		for (int i = 0; i < weapons.Count; i++) {
			weapons[ i ].SetWeaponVisible(_visible);
		}

		bodyRender.enabled = _visible;
	}

	void Start ()
	{
		// Runs after Awake. It recomputes attributes, registers every child collider with
		// GameManager under this object, spawns the armor shield effect, and finds the force field
		// and shield controller.
		this.characterAttribute.ResetPlayerAttrs(this);

		var collliders = this.transform.GetComponentsInChildren<Collider>();
		foreach (Collider c in collliders)
			GameManager.Instance.RegisterEnemy(c, this.gameObject);

		// Four empty entries so that Update and TurnOffHealingEffect can index slots 0 to 3.
		this.skillEffectObjs.Add(null);
		this.skillEffectObjs.Add(null);
		this.skillEffectObjs.Add(null);
		this.skillEffectObjs.Add(null);

		this.armorShieldEffectObj = GameObject.Instantiate( this.armorShieldEffectPrefab, this.armorShieldEffectNode.transform.position , Quaternion.identity ) as GameObject;
		this.armorShieldEffectObj.transform.rotation = this.armorShieldEffectNode.transform.rotation;
		this.armorShieldEffectObj.SetActive(true);

		// A force field assigned in the inspector is kept; otherwise it comes from the spawned
		// effect and is hidden until DisplayArmorShield.
		if (forceField == null) {
			forceField = this.armorShieldEffectObj.GetComponentInChildren<Forcefield_Mobile>();
			forceField.gameObject.SetActive(false);
		}
		
		// shieldController is set only here, so damage, death and revive paths that use it depend
		// on Start having run.
		shieldController = this.gameObject.GetComponent<ShieldController>();
	}

    IEnumerator TurnOffHealingEffect( float waitTime )
    {
        // WaitForSeconds counts scaled time, so a paused time scale delays hiding slot 3.
        yield return new WaitForSeconds(waitTime);
        skillEffectObjs[3].SetActive(false);
    }

	[HideInInspector]
	public ShieldController shieldController;
	
	public GameObject armorShieldObj;
	public Forcefield_Mobile forceField;
	/// <summary>
	/// Each Enter/Leave pair sets or clears only its own DisableUserInput bit here.
	/// </summary>
	private int nDisableUserInput;

	public void ShowMySelf()
	{
		// The AI gets a UnitMove event only when an AI system exists and the player is not
		// stealthing.
		if ((AISystem.Instance != null) && (isStealthing == false)) {
			AISystem.Instance.OnEvent(new AIEvent(AIEventID.UnitMove, this.gameObject));
		}
	}
	
	public void SwitchShieldStatus(bool is_shield_on)
	{
		shieldController.SwitchShieldStatus(is_shield_on);
	}
	
	public float GetCurShieldHp()
	{
		return shieldController.fCurHp;
	}

	public void DisplayArmorShield()
	{
		// ShieldController calls this on every shield hit, so the effect replays each time.
		this.forceField.gameObject.SetActive(true);
		this.forceField.PlayEffectOnce( armorShieldEffectNode );
	}
	
	public void HideArmorShield()
	{
		// Hides the field only in play-once mode and when bStartNextOncePlay is set.
		if (forceField.ePlayMode == Forcefield_Mobile.PlayMode.PlayOnce
		    && forceField.bStartNextOncePlay) {
			forceField.gameObject.SetActive( false );
		}
	}

	[HideInInspector]
    public bool m_IsMaxArmor;
	/// <summary>
	/// Returns whether the action was accepted. Shoot_End, reload and gun change are checked before
	/// story mode, so they work during story mode. Skill actions return true without acting here.
	/// All others are refused in story mode and otherwise need their isResponse flag.
	/// </summary>
	public bool OnUserBattleAction(EUserBattleAction e_action)
	{
		if (e_action == EUserBattleAction.Shoot_End) {
			return characterAnimation.ShootEnd();
		}
		if (e_action == EUserBattleAction.ReloadGun) {
			if (characterAnimation.isResponseReloadGun) {
				// A reload that is refused falls through to the checks below and ends up returning
				// false.
				if (this.currentWeapon.CanReload())
					return characterAnimation.ReloadGun_Begin();
			}
		}
		else if (e_action == EUserBattleAction.ChangeGun) {
			// Switching needs at least two weapons.
			if (this.weapons.Count < 2)
				return false;
			if (characterAnimation.isResponseChangeGun) {
				return characterAnimation.ChangeGun_Begin();
			}
		}else if(e_action == EUserBattleAction.Skill_Heal
		         || e_action == EUserBattleAction.Skill_Invisible
		         || e_action == EUserBattleAction.Skill_SpeedDown
		         || e_action == EUserBattleAction.MaxArmor 
		         || e_action == EUserBattleAction.MaxStrong
		         || e_action == EUserBattleAction.DefensiveArmor
		         || e_action == EUserBattleAction.UAV)
			return true;

		if (isStoryMode)
			return false;
		
		if (e_action == EUserBattleAction.Shoot_Begin) {
			if (characterAnimation.isResponseShoot) {
				return characterAnimation.ShootBegin();
			}
		}
		else if (e_action == EUserBattleAction.Move_Left) {
			if (characterAnimation.isResponseMove) {
				// Uses the static Instance's path finder; false moves left and true moves right.
				return PlayerController.Instance.pathFinder.TryMove(false);
			}
		}
		else if (e_action == EUserBattleAction.Move_Right) {
			if (characterAnimation.isResponseMove) {
				return PlayerController.Instance.pathFinder.TryMove(true);
			}
		}
		else if (e_action == EUserBattleAction.Squat) {
			if (characterAnimation.isResponseSquat) {
				return characterAnimation.Squat(false);
			}
		}
		else if (e_action == EUserBattleAction.Skill_Grenade) {
			if (characterAnimation.isResponseSkillGrenade) {
				return characterAnimation.Grenade_Begin();
			}
		}
		else if (e_action == EUserBattleAction.Throw_Grenade) {
			if (characterAnimation.isResponseThrowGrenade) {
				return characterAnimation.Grenade_Throw();
			}
		}
		else if (e_action == EUserBattleAction.Skill_Rpg) {
			// Unlike the other actions, starting an RPG is not gated by a response flag.
			return characterAnimation.RPG_Begin();
		}
		else if (e_action == EUserBattleAction.Throw_Rpg) {
			if (characterAnimation.isResponseThrowRPG) {
				return characterAnimation.RPG_Throw();
			}
		}

		return false;
	}
}

/// <summary>
/// Collects hits from OnDamage and applies them in Update, so all hits of one frame resolve
/// together; explosions apply immediately.
/// </summary>
[RequireComponent(typeof(CharacterAttribute))]
public class PlayerDemageReceiver : MonoBehaviour
{
	CharacterAttribute characterAttribute;
	PlayerController playerController;

	[HideInInspector]
	public EnergyShield energyShield;

	public Vibroseis closeMonsAttackVibroseis;
	public Vibroseis explosionVibroseis;

	public List<AttackInfo> attackInfos;
	
	public virtual void Awake()
	{
		characterAttribute = GetComponent<CharacterAttribute>();
		energyShield = GetComponent<EnergyShield>();
		playerController = GetComponent<PlayerController>();

		attackInfos = new List<AttackInfo>();
	}

	public void OnDamage(AttackInfo attackInfo)
	{
		// Hits are dropped while the crazy battle skill bar reports a heavy weapon skill;
		// otherwise they are queued.
		if (null != UICrazyBattleSkillBar.C_UICrazyBattleSkillBar) {
			if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsHeavyWeaponSkill) {
				return;
			}
			else {
				attackInfos.Add(attackInfo);
			}
		}
		else {
			attackInfos.Add(attackInfo);
		}
	}
	
	public void OnExplosion(ExplosionInfo explosionInfo)
	{
		// Explosions count only while the mission is progressing and no heavy weapon skill is
		// active.
		if (GameManager.Instance.curMissionState != MissionState.Progressing) {
			return;
		}

		if (null != UICrazyBattleSkillBar.C_UICrazyBattleSkillBar) {
			if (UICrazyBattleSkillBar.C_UICrazyBattleSkillBar.m_IsHeavyWeaponSkill) {
				return;
			}
		}

		if (this.explosionVibroseis != null) {
			Vibroseis vs = GameObject.Instantiate(this.explosionVibroseis) as Vibroseis;
			if (vs != null) {
				vs.transform.position = explosionInfo.damageSource.transform.position;
			}
		}

		if (explosionInfo != null && explosionInfo.damageSource != null) {
			UIHelper.SendMsgToUI("UIMain", "OnPlayerCloseAttacked");
			PlayerController.Instance.playerCamera.StartShakeCamera(1, -1.0f,-1.0f,-1.0f);
		}
		
		ShieldController shieldController = this.playerController.shieldController;
		// Damage hits the armor shield first when it is on. ApplyDamage returns damage minus the
		// shield's previous value, so a negative remainder means full absorption. Example: 30
		// damage on a 50 shield returns -20; 80 returns 30.
		float damage = CharacterAttribute.CalculateDamage(explosionInfo.explosionAttack, 0, this.characterAttribute.defence);
		float remain_damage = damage;
		if (shieldController.bShieldOn) {
			remain_damage = shieldController.ApplyDamage(damage);
			UIHelper.SendMsgToUI("UIMain", "OnRefreshShiedHpBar");
		}
		
		if (remain_damage < 0)
			return;
		
		// A false return from ApplyDamage means health ran out; Die ignores repeat calls.
		if (!this.characterAttribute.ApplyDamage(remain_damage) && playerController != null) {
			playerController.Die(false);
		}

		UIHelper.SendMsgToUI("UIMain", "OnPlayerAttacked", explosionInfo.damageSource.transform.position);
		PlayerController.Instance.playerCamera.StartShakeCamera(1, -1.0f, -1.0f, -1.0f);
	}

	void Update()
	{
		// The queue is not cleared on this early return, so hits wait for the mission to progress.
		if (GameManager.Instance.curMissionState != MissionState.Progressing) {
			return;
		}

		for (int i = 0; i < this.attackInfos.Count; i++) {
			AttackInfo attackInfo = this.attackInfos[ i ];
			// Hits whose damage source is this object are skipped.
			if (attackInfo != null && this.characterAttribute != null && this.gameObject != attackInfo.damageSource) {
                // Final damage is computed against current defence and stored back on the
                // AttackInfo.
                attackInfo.weaponDamage = CharacterAttribute.CalculateDamage(attackInfo, this.characterAttribute.defence);

                float remain_damage = attackInfo.weaponDamage;
				if (energyShield != null) {
					// The energy shield absorbs first and its remainder feeds the armor shield.
					remain_damage = energyShield.ApplyDamage(attackInfo.weaponDamage);
					energyShield.CreateResist(attackInfo);
				}

				ShieldController shieldController = this.playerController.shieldController;
				if (shieldController.bShieldOn) {
					remain_damage = shieldController.ApplyDamage(remain_damage);
					UIHelper.SendMsgToUI("UIMain", "OnRefreshShiedHpBar");
				}
				
				// A negative remainder means the shields took everything: no shake, health loss or
				// UI hit message.
				if (remain_damage < 0) {
					continue;
				}

				PlayerController.Instance.playerCamera.StartShakeCamera(0, -1.0f, -1.0f, -1.0f);

				if (!this.characterAttribute.ApplyDamage(remain_damage) && playerController != null) {
					playerController.Die(false);
				}

				if (attackInfo.closeAttack) {
					UIHelper.SendMsgToUI("UIMain", "OnPlayerCloseAttacked");
				}
				else if(attackInfo.damageSource){
					UIHelper.SendMsgToUI("UIMain", "OnPlayerAttacked", attackInfo.damageSource.transform.position);
				}
			}
		}
		
		// Cleared after processing so each queued hit applies once.
		attackInfos.Clear();
	}
}

/// <summary>
/// Plays one clip at a time on _audio_source; each call replaces whatever clip was set.
/// </summary>
public class PlayerSoundEffects : MonoBehaviour
{

	public List<AudioClip> PVM_Story_BattleStart = new List<AudioClip>();	//进Story战斗相应
	public List<AudioClip> PVM_Story_AdvanceNext = new List<AudioClip>();	//杀死Boss后进到下一level
	public AudioClip RTBattle_Win;
	public AudioClip RTBattle_Lost;
	public AudioSource _audio_source;

    void Start()
    {
		// A battle start clip plays as soon as the object starts.
		On_PVM_Story_BattleStart ();
    }

	public void On_PVM_Story_BattleStart()
	{	
		if (PVM_Story_BattleStart != null && PVM_Story_BattleStart.Count > 0) {
			// Integer Random.Range excludes the maximum, so any index from 0 to Count-1 can be
			// picked.
			int count = UnityEngine.Random.Range (0, PVM_Story_BattleStart.Count);
			_audio_source.clip = PVM_Story_BattleStart [count];
			_audio_source.loop = false;
			_audio_source.Play ();
		}
	}

	public void On_PVM_Story_AdvanceNext()
	{	
		if (PVM_Story_AdvanceNext != null && PVM_Story_AdvanceNext.Count > 0) {
			int count = UnityEngine.Random.Range (0, PVM_Story_AdvanceNext.Count);		
			_audio_source.clip = PVM_Story_AdvanceNext [count];		
			_audio_source.loop = false;		
			_audio_source.Play ();
		}	
	}

	public void On_RTBattle_Win()
	{
		if (RTBattle_Win != null) {

			_audio_source.clip = RTBattle_Win;
			_audio_source.loop = false;
			_audio_source.Play ();
		}
	}

	public void On_RTBattle_Lost ()
	{
		if (RTBattle_Lost != null) {
			
			_audio_source.clip = RTBattle_Lost;
			_audio_source.loop = false;
			_audio_source.Play ();
		}
	}

}
