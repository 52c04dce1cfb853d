/*
 * Runs one battle character that either mirrors a real user's actions or acts on its own through a
 * timer-driven AI. Callers such as Move, Squat, Stand, OnDummyDamage and Revive change the
 * animator and curState. When is_real_user is false, Update counts waitTime down and runs the
 * ai_do step named by doWhatNext, and each step picks the next step and its delay, looping squat,
 * rotate, stand, shoot, reload, with move and grenade branches. The static campAttackInfo pair
 * lets each camp's AIs share one target for AI_TIME_CHANGE_ENEMY seconds. InitWeapons must run
 * before any AI step, since shooting, reloading and switching index the weapons list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// DummyAction 不跟随父节点来同步服务器坐标，使用AI来主动同步坐标.
/// </summary>
public class DummyAction : Entity {
	/// <summary>
	/// Target record shared by one camp: when the target was last chosen (realtimeSinceStartup
	/// seconds), its unique id and position, and which dummies belong to the camp.
	/// </summary>
	private class StCampAttackInfo {
		public int camp;
		public float timestamp;
		public Vector3 attack_position;
		public int attack_uniqueid = -1;
		/// <summary>
		/// Indexes into RTData.Instance.dozenPlayers, filled by ResetCampAttackInfo.
		/// </summary>
		public List<int> camp_dummy_index = new List<int>(2);
	}

	/// <summary>
	/// Body state used to pick animation transitions and the AI's reaction chances; Shoot is set
	/// only in ai_doShoot and Die only on fatal damage, and Update does nothing while in Die.
	/// </summary>
	private enum E_Action {
		Squat,
		Stand,
		Move,
		Shoot,
		Die,
		None
	}
	/// <summary>
	/// The AI step Update runs when waitTime crosses zero.
	/// </summary>
	private enum E_DoWhatNext {
		Squat,
		Reload,
		RotateToEnemy,
		Stand,
		ShootEnemy,
		Move,
		Grenade
	}
	/// <summary>
	/// Seconds one doWhatNext value may stay unchanged before Update forces ai_doSquat.
	/// </summary>
	private const float AI_TIME_MAX_SLEEP_TIME = 10;
	private const float AI_TIME_SWITCH_GUN = 0.35f;
	private const float AI_TIME_STAND_MIN = 0.7f;
	private const float AI_TIME_STAND_MAX = 1.3f;
	private const float AI_TIME_SHOOT_SLEEP = 0.1f;
	private const float AI_TIME_ROTATO_TO_ENEMY = 0.3f;
	/// <summary>
	/// Negative on purpose: Update only counts down a positive waitTime, so after ai_doMove the AI
	/// idles until OnMoveArrived sets a new wait or the maxSleepTime countdown expires.
	/// </summary>
	private const float AI_TIME_MOVE_MAX = -1;
	private const float AI_TIME_MOVE_SLEEP = 0.2f;
	private const float AI_TIME_RELOAD_SLEEP = 0.2f;
	private const float AI_TIME_SQUAT_SLEEP = 0.2f;
	private const float AI_TIME_GRENADE = 1f;
	private const float AI_TIME_GRENADE_SLEEP = 0.5f;
	/// <summary>
	/// A small positive delay, so the chosen step runs on the next Update instead of inside the
	/// current call.
	/// </summary>
	private const float AI_TIME_DO_NEXT_FRAME = 0.01f;
	private const float AI_TIME_CHANGE_ENEMY = 10;

	/// <summary>
	/// Percent chances, each checked as r &lt;= value with r = Random.Range(1, 101), which gives 1
	/// to 100; 45 therefore passes for 45 of the 100 outcomes.
	/// </summary>
	private const int SQUAT_MOVE_GAILV = 45;
	private const int SQUAT_GRENADE_GAILV = 45;
	private const int SQUAT_SWITCHGUN_GAILV = 25;
	private const int STAND_HURT_TO_SQUAT_GAILV = 35;
	private const int FIRE_HURT_TO_SQUAT_GAILV = 10;
	private const int SQUAT_HURT_TO_MOVE_GAILV = 25;

	private const int FOUND_GRENDE_ON_STAND_TO_MOVE = 60;
	private const int FOUND_GRENDE_ON_FIRE_TO_MOVE = 50;
	private const int FOUND_GRENDE_ON_SQUAT_TO_MOVE = 20;

	/// <summary>
	/// Percent chance of picking the local player, indexed by the enemy camp's dummy count; with 2
	/// enemy dummies the roll passes for r &lt;= 65.
	/// </summary>
	static int[] ATTACK_PLAYER_GAILV = new int[] { 100, 80, 65, 50 };

	public Animator animator;
	public PathFinder pathFinder;

	public Transform weaponDummyTPS;

	public GameObject bloodParticlePrefab;
	public GameObject projectilePrefab; // may be grenade or fire arrow
	private AICharacterAttribute characterAttribute;

	private List<WeaponBattle> weapons;
	private int currentWeaponIndex;

	[HideInInspector]
	public int bornPathPoint;
	[HideInInspector]
	public string playername;
	[HideInInspector]
	public int main_weapon_id;
	[HideInInspector]
	public int main_weapon_quality;
	[HideInInspector]
	public int second_weapon_id;
	[HideInInspector]
	public int second_weapon_quality;
	[HideInInspector]
	public int pveLevel;
	public AudioClip shield_hitAudio;
	public GameObject shield_syncTo;
	[HideInInspector]
	public float shield_hp;
	[HideInInspector]
	public float shield_hp_max;
	[HideInInspector]
	public float shield_hp_recover;
	[HideInInspector]
	public float shield_recover_time;
	private bool is_shield_on;
	private Forcefield_Mobile forceShield;
	public Transform enemyAimTarget;

	[HideInInspector]
	public int uniqueid;
	[HideInInspector]
	public int camp;
	[HideInInspector]
	public bool is_real_user = true;

	/// <summary>
	/// Static and shared by all instances; ResetCampAttackInfo puts PVE_PLAYER1 in slot 0 and
	/// PVE_ENEMY in slot 1, and must run before any AI rotates toward an enemy.
	/// </summary>
	private static StCampAttackInfo[] campAttackInfo = new StCampAttackInfo[2];

	E_Action curState;
	/// <summary>
	/// Pose a real user takes when movement ends; OnMoveArrived reads it and then resets it to
	/// None.
	/// </summary>
	E_Action deayActionOnArrived = E_Action.None;

	E_DoWhatNext _doWhatNext;
	/// <summary>
	/// Restarts the maxSleepTime countdown only when the step actually changes, so an AI that keeps
	/// scheduling the same step is forced back to squatting after AI_TIME_MAX_SLEEP_TIME.
	/// </summary>
	E_DoWhatNext doWhatNext {
		get { return _doWhatNext; }
		set {
			if (_doWhatNext != value) {
				_doWhatNext = value;
				maxSleepTime = AI_TIME_MAX_SLEEP_TIME;
			}
		}
	}
	
	int move_to_path_point;
	/// <summary>
	/// -1 means no shield recovery is pending; a positive value counts down in Update.
	/// </summary>
	float shield_recover_left_time = -1;
	/// <summary>
	/// -1 means no AI step is scheduled.
	/// </summary>
	float waitTime = -1;
	float maxSleepTime = -1;

	Vector3 attack_position;
	int attack_uniqueid;

	bool is_just_move = false;
	bool is_just_grenade = false;
	int grenade_skill_count = 0;

	/// <summary>
	/// Builds two weapons on weaponDummyTPS: the main one at index 0, left active, and the
	/// secondary one at index 1, hidden. SetUsedNonPlayer receives whether this dummy shares the
	/// local camp, and slot 0 is then activated on RTGame.opp_role_info.
	/// </summary>
	public void InitWeapons() {
		weapons = new List<WeaponBattle>(2);
		currentWeaponIndex = 0;

		WeaponBattle wb;
		wb = WeaponAssembly.LoadFakeWeaponBattle(PlayerInfo.EquipedMainWeapon, main_weapon_id, main_weapon_quality);
		wb.transform.parent = weaponDummyTPS;
		wb.transform.localPosition = Vector3.zero;
		wb.transform.localRotation = Quaternion.identity;
		wb.SetUsedNonPlayer(camp == RTData.Instance.camp);

		weapons.Add(wb);

		wb = WeaponAssembly.LoadFakeWeaponBattle(PlayerInfo.EquipedSecondaryWeapon, second_weapon_id, second_weapon_quality);
		wb.transform.parent = weaponDummyTPS;
		wb.transform.localPosition = Vector3.zero;
		wb.transform.localRotation = Quaternion.identity;
		wb.gameObject.SetActive(false);
		wb.SetUsedNonPlayer(camp == RTData.Instance.camp);

		weapons.Add(wb);
		
		RTBattleRole role = RTGame.opp_role_info;
		role.ActiveWeapon(weapons[currentWeaponIndex]);
	}

	/// <summary>
	/// Moves to the next index and wraps to 0, so with two weapons 0 goes to 1 and 1 goes to 0;
	/// with a single weapon at index 0 it returns with nothing changed. Afterwards only the new
	/// weapon is active, reset to the mount's origin.
	/// </summary>
	private void doChangeGun() {
		int nextIndex = -1;
		if (currentWeaponIndex + 1 < weapons.Count) {
			nextIndex = currentWeaponIndex + 1;
		}
		else if (currentWeaponIndex != 0) {
			nextIndex = 0;
		}

		if (nextIndex == -1) {
			return;
		}

		WeaponBattle next = weapons[nextIndex];
		currentWeaponIndex = nextIndex;

		next.Fire_End();
		
		foreach (WeaponBattle wb in weapons) {
			if (wb != next) {
				wb.gameObject.SetActive(false);
			}
			else {
				wb.transform.localPosition = Vector3.zero;
				wb.transform.localRotation = Quaternion.identity;
				wb.gameObject.SetActive(true);
			}
		}
	}

	void Start() {
		// Registers each child collider together with this GameObject, and caches the attribute
		// component that Heal relies on.
		Collider[] cds = transform.GetComponentsInChildren<Collider>();
		foreach (Collider cd in cds) {
			GameManager.Instance.RegisterEnemy(cd, gameObject);
		}
		characterAttribute = GetComponent<AICharacterAttribute>();
	}

	/// <summary>
	/// -1 for a real user, 2 for an AI-driven dummy.
	/// </summary>
	public override int GetEntityType() {
		if (is_real_user)
			return -1;
		else
			return 2;
	}

	/// <summary>
	/// The path arguments are not used; this only marks the state as Move and plays the run
	/// animation facing pathFinder.runFace.
	/// </summary>
	public override void Move(int path_point_a, int path_point_b, bool is_user_action) {
		curState = E_Action.Move;
		animator.SetInteger("runStage", 1);
		animator.SetInteger("runFace", (int)pathFinder.runFace);
		animator.Play(CharacterAnimation.run_hash);
	}

	public override void EnterStoryMode() {
		//do nothing;
	}
	public override void LeaveStoryMode() {
		//do nothing;
	}

	/// <summary>
	/// Real users take the pending pose. An AI squats after any arrival that isn't its birth and
	/// schedules ai_doSquat after AI_TIME_MOVE_SLEEP, which restarts the loop that ai_doMove left
	/// idle.
	/// </summary>
	public override void OnMoveArrived(bool isBorn, PathPointHole hole) {
		if (is_real_user) {
			if (deayActionOnArrived == E_Action.Squat) {
				Squat();
			}
			else if (deayActionOnArrived == E_Action.Stand) {
				Stand();
			}
			deayActionOnArrived = E_Action.None;
		}
		else {
			if (!isBorn) {
				// move arrived, to squat
				Squat();
				
				doWhatNext = E_DoWhatNext.Squat;
				waitTime = AI_TIME_MOVE_SLEEP;
			}
		}
	}

	/// <summary>
	/// The clip depends on the previous state: from Move it stops the path movement and relies on
	/// the animator parameters, from Die it jumps straight to a squat pose, from any other standing
	/// state it plays the stand-to-squat transition, and when already squatting it plays nothing.
	/// squatFace 1 picks the left-facing clips.
	/// </summary>
	public void Squat() {
		E_Action prev = curState;
		curState = E_Action.Squat;

		animator.SetBool("squat", true);
		animator.SetInteger("runStage", 0);
		animator.SetInteger("currentSquatFace", (int)pathFinder.squatFace);

		if (prev == E_Action.Move) {
			pathFinder.StopMove(false);
		}
		else if (prev == E_Action.Die) {
			if (pathFinder.squatFace == 1) {
				animator.Play(CharacterAnimation.squat_face_left_hash);
			}
			else {
				animator.Play(CharacterAnimation.squat_face_right_hash);
			}
		}
		else if (prev != E_Action.Squat) {
			if (pathFinder.squatFace == 1) {
				animator.Play(CharacterAnimation.stand_squat_face_left_hash);
			}
			else {
				animator.Play(CharacterAnimation.stand_squat_face_right_hash);
			}
		}

		// An AI raises its shield on squatting if it has shield capacity, the shield is down, and
		// no recovery countdown is running; while one is running, Update raises the shield when it
		// ends.
		if (!is_real_user && !is_shield_on && shield_hp_max > 0 && shield_recover_left_time < 0) {
			is_shield_on = true;
			RTGame.opp_role_info.ChangeShieldStatus(true);
		}
	}

	/// <summary>
	/// From Squat it plays the stand-up clip for squatFace; from Move it stops movement and picks
	/// the clip by runFace; from any other state only the squat flag changes.
	/// </summary>
	public void Stand() {
		E_Action prev = curState;
		curState = E_Action.Stand;

		animator.SetBool("squat", false);
		if (prev == E_Action.Squat) {
			if (pathFinder.squatFace == 1) {
				animator.Play(CharacterAnimation.squat_face_left_standup_hash);
			}
			else {
				animator.Play(CharacterAnimation.squat_face_right_standup_hash);
			}
		}
		else if (prev == E_Action.Move) {
			pathFinder.StopMove(false);
			if (pathFinder.runFace == 1) {
				animator.Play(CharacterAnimation.squat_face_left_standup_hash);
			}
			else {
				animator.Play(CharacterAnimation.squat_face_right_standup_hash);
			}
		}
	}

	public void FinalProjectile(Vector3 endPoint) {
		WeaponBattle weapon = weapons[currentWeaponIndex];
		weapon.FinalProjectile(endPoint);
	}

	/// <summary>
	/// The shield state is cleared before Squat so an AI can raise its shield again at once.
	/// Re-enabling the component undoes the disable done on death, and because curState is still
	/// Die, Squat plays the direct squat pose.
	/// </summary>
	public void Revive(int pathPoint, int maxHp) {
		is_shield_on = false;
		shield_recover_left_time = -1;

		gameObject.SetActive(true);
		pathFinder.Born(pathPoint, pathFinder.occupyHoleID);
		enabled = true;
		AICharacterAttribute ai = GetComponent<AICharacterAttribute>();
		ai.Revive(false, maxHp);
		Squat();

		if (!is_real_user) {
			OnStartAI(false);
		}
	}

	/// <summary>
	/// Coroutine: hides the current weapon and plays the throw clip, then after delay loads the
	/// level 1 rocket launcher skill prefab, mounts an instance on weaponDummyTPS and sets its
	/// attack and range. Only an AI calls Launch; if the skill lookup fails just the animation
	/// plays. The weapon is shown again at the end.
	/// </summary>
	IEnumerator GrenadeLaunch(float delay, Vector3 target, float throwAngle) {

		WeaponBattle weapon = weapons[currentWeaponIndex];
		weapon.gameObject.SetActive(false);
		
		if ((int)pathFinder.squatFace == 1) {
			animator.Play(CharacterAnimation.squat_grenade_face_left_hash);
		}
		else {
			animator.Play(CharacterAnimation.squat_grenade_face_right_hash);
		}

		yield return new WaitForSeconds(delay);

		SkillLevelInfo skillInfo;
		if (PlayerInfo_Skill.GetSkillLevelInfo(SKILL_TYPE.ROCKET_LAUNCHER, 1, out skillInfo)) {
			LaunchRocketInfo info = (LaunchRocketInfo)skillInfo;
			string pathFolder = SingletonClass<GameResConfig>.instance.assetFoldList[(int)E_AssetFoldList.ASSET_WEAPON_MODE];
			// Asks for the part of the prefab path that starts just after its last '/', used as
			// the asset name.
			string assetName = GameToolsOperator.GameStringOperator.getSubstringValue(info.rocketLauncherPrefabPath, info.rocketLauncherPrefabPath.LastIndexOf('/') + 1);

			GameObject rocketAsset = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(pathFolder, info.rocketLauncherPrefabPath, assetName);
			GameObject rocketLauncherObj = Instantiate(rocketAsset) as GameObject;
			// The loaded asset is released right after Instantiate has made the copy that this
			// method keeps using.
			SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(info.rocketLauncherPrefabPath, assetName, null, UnloadStyleMode.ForceFalse);

			if (rocketLauncherObj != null) {
				RocketLauncher rocketLauncher = rocketLauncherObj.GetComponent<RocketLauncher>();
				EntityAttrData.GetEntityAttr(AttriType.MAGIC_POWER, G_CONST.MAX_HERO_PVE_LEVEL, out rocketLauncher.attack);
				rocketLauncher.range = info.range;

				rocketLauncher.transform.parent = weaponDummyTPS;
				rocketLauncher.transform.localPosition = Vector3.zero;
				rocketLauncher.transform.localRotation = Quaternion.identity;
				if (!is_real_user) {
					rocketLauncher.Launch(target, weaponDummyTPS.position, throwAngle, uniqueid);
				}
			}
		}
		
		weapon.gameObject.SetActive(true);
	}

	public void Heal(int hp_cur, int hp_max) {
		if (characterAttribute != null) {
			characterAttribute.ApplyHeal_RTBattle(hp_cur, hp_max, false);
		}
	}

	/// <summary>
	/// Creates the force field effect once, at shield_syncTo, and keeps it hidden until a gun hit
	/// shows it; Shield(false) changes nothing here.
	/// </summary>
	public void Shield(bool open) {
		if (open && forceShield == null) {
			GameObject shieldObj = (GameObject)Instantiate(PlayerController.Instance.armorShieldEffectPrefab);
			shieldObj.transform.position = shield_syncTo.transform.position;
			shieldObj.SetActive(true);
			forceShield = shieldObj.GetComponentInChildren<Forcefield_Mobile>();
			forceShield.gameObject.SetActive(false);
		}
	}

	// can be muzzle fire or grenade or fire arrow
	public void OnDummyDamage(float curHp, float maxHp, float shield, bool will_settle, Vector3 hit_position, Vector3 hit_direction, bool is_gun_shoot, bool hit_head, bool isPlayerAttack) {

		// While the shield is up, a hit plays the shield sound and, for gun hits, shows the field
		// turned toward the hit direction; a remaining shield below 1 drops it and starts the
		// recovery countdown. Health below is still taken from curHp.
		if (is_shield_on) {
			SoundManager.PlaySFX(shield_hitAudio, transform.position);
			
			if (forceShield != null && is_gun_shoot) {				
				forceShield.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit_direction);
				forceShield.gameObject.SetActive(true);
				forceShield.PlayEffectOnce(shield_syncTo);
			}
			if (shield < 1) {
				is_shield_on = false;
				shield_recover_left_time = shield_recover_time;
			}
		}

		// Fetched again on every call, so damage works even if it arrives before Start has cached
		// the component.
		characterAttribute = GetComponent<AICharacterAttribute>();

		int oldHP = (int)characterAttribute.healPoint;
		characterAttribute.ApplyDamage_RTBattle((int)curHp, (int)maxHp, false);

		// Death is handled only on the step from positive hp to not alive, so later damage to a
		// dead dummy doesn't repeat it.
		if (oldHP > 0 && !characterAttribute.isAlive) {
			curState = E_Action.Die;
			weapons[currentWeaponIndex].Fire_End();

			// When will_settle is set, the animator and NavMeshAgent are frozen instead of playing
			// the die clip; DieAnimation later plays it and restores speed 1.
			if (!will_settle) {
				animator.Play("Base Layer.die");
			}
			else {
				animator.speed = 0;
				NavMeshAgent nma = GetComponent<NavMeshAgent>();
				if (nma != null) {
					if (nma.enabled)
						nma.Stop();
					nma.speed = 0;
				}
			}
			
			// Disabling stops Update; Revive enables the component again.
			this.enabled = false;
			pathFinder.StopMove(false);

			if (isPlayerAttack) {
				if (hit_head)
					UIHelper.SendMsgToUI("UIMain", "UpdatePartKilledInfo", HitPart.Head);
				else
					UIHelper.SendMsgToUI("UIMain", "UpdatePartKilledInfo", HitPart.Body);
			}

			UIHelper.SendMsgToUI("UIMain", "UpdatePVPKillNumber");
		}

		if (bloodParticlePrefab != null && !will_settle) {
			if (is_gun_shoot) {
				GameObject.Instantiate(bloodParticlePrefab, hit_position, Quaternion.FromToRotation(Vector3.up, -hit_direction));
			}
		}

		// One roll r from 1 to 100 is compared against the threshold for the current state: for
		// example r = 30 makes a standing AI squat on the next frame (30 <= 35) but not a shooting
		// one (needs r <= 10). A squatting AI with r <= 25 moves only if a neighbouring path point
		// exists.
		if (!is_real_user) {
			int r = UnityEngine.Random.Range(1, 101);
			if (curState == E_Action.Stand && r <= STAND_HURT_TO_SQUAT_GAILV
				|| curState == E_Action.Shoot && r <= FIRE_HURT_TO_SQUAT_GAILV) {
				doWhatNext = E_DoWhatNext.Squat;
				waitTime = AI_TIME_DO_NEXT_FRAME;
			}
			else if (curState == E_Action.Squat && r <= SQUAT_HURT_TO_MOVE_GAILV) {
				move_to_path_point = ai_getMoveTargetPathPoint();
				if (move_to_path_point != 0) {
					doWhatNext = E_DoWhatNext.Move;
					waitTime = AI_TIME_DO_NEXT_FRAME;
				}
			}
		}
	}

	public void DieAnimation() {
		animator.Play("Base Layer.die");
		animator.speed = 1;
	}

	/// <summary>
	/// Rebuilds both slots with timestamp 0 so the next ai_updateAttackInfo chooses a fresh target;
	/// any dummy not in PVE_PLAYER1 is put in slot 1.
	/// </summary>
	public static void ResetCampAttackInfo() {
		campAttackInfo[0] = new StCampAttackInfo();
		campAttackInfo[0].camp = (int)E_CAMP_ID.PVE_PLAYER1;
		campAttackInfo[0].timestamp = 0;
		campAttackInfo[1] = new StCampAttackInfo();
		campAttackInfo[1].camp = (int)E_CAMP_ID.PVE_ENEMY;
		campAttackInfo[1].timestamp = 0;

		for (int i = 0; i < RTData.Instance.dozenPlayers.Count; ++i) {
			DummyAction dummy = RTData.Instance.dozenPlayers[i];
			if (dummy.camp == campAttackInfo[0].camp) {
				campAttackInfo[0].camp_dummy_index.Add(i);
			}
			else {
				campAttackInfo[1].camp_dummy_index.Add(i);
			}
		}
	}

	public void AddGrenadeCount() {
		grenade_skill_count++;
	}

	/// <summary>
	/// Starts the AI loop: the first step is a squat after AI_TIME_SWITCH_GUN.
	/// </summary>
	public void OnStartAI(bool is_first) {
		doWhatNext = E_DoWhatNext.Squat;
		waitTime = AI_TIME_SWITCH_GUN;
	}

	public void OnFoundGrenade(Vector3 target) {
		// Squared distance compared with 36, so only grenades within 6 units trigger a roll:
		// standing moves on r <= 60, shooting on r <= 50, squatting on r <= 20.
		float dist = (transform.position - target).sqrMagnitude;
		if (dist < 36) {
			int r = UnityEngine.Random.Range(1, 101);
			if ((curState == E_Action.Stand && r <= FOUND_GRENDE_ON_STAND_TO_MOVE)
				|| (curState == E_Action.Shoot && r <= FOUND_GRENDE_ON_FIRE_TO_MOVE)
				|| (curState == E_Action.Squat && r <= FOUND_GRENDE_ON_SQUAT_TO_MOVE)) {
				move_to_path_point = ai_getMoveTargetPathPoint();
				if (move_to_path_point != 0) {
					doWhatNext = E_DoWhatNext.Move;
					waitTime = AI_TIME_DO_NEXT_FRAME;
				}
			}
		}
	}

	/// <summary>
	/// Path point 0 means no neighbour. With both sides free, r &lt;= 50 picks left and the rest
	/// pick right; with one side free that side is used, and with none 0 is returned.
	/// </summary>
	private int ai_getMoveTargetPathPoint() {
		int left = pathFinder.GetLeftPathPoint();
		int right = pathFinder.GetRightPathPoint();

		if (left != 0 && right != 0) {
			int r = UnityEngine.Random.Range(1, 101);
			if (r <= FOUND_GRENDE_ON_FIRE_TO_MOVE) {
				return left;
			}
			else {
				return right;
			}
		}
		else if (left != 0) {
			return left;
		}
		else if (right != 0) {
			return right;
		}
		else {
			return 0;
		}
	}

	/// <summary>
	/// One roll serves both choices: since 25 is below 45, any roll that switches the gun also
	/// tries to move, unless the AI has just moved. is_just_move blocks two moves in a row. The
	/// maxSleepTime countdown in Update also calls this.
	/// </summary>
	private void ai_doSquat() {
		if (curState != E_Action.Squat) {
			Squat();
		}

		waitTime = AI_TIME_SQUAT_SLEEP;
		int r = UnityEngine.Random.Range(1, 101);
		move_to_path_point = 0;

		if (!is_just_move) {
			if (r <= SQUAT_MOVE_GAILV) {
				move_to_path_point = ai_getMoveTargetPathPoint();
			}
		}
		else {
			is_just_move = false;
		}

		if (r <= SQUAT_SWITCHGUN_GAILV) {
			doChangeGun();
		}

		if (move_to_path_point != 0) {
			doWhatNext = E_DoWhatNext.Move;
			is_just_move = true;
		}
		else {
			doWhatNext = E_DoWhatNext.RotateToEnemy;
		}
	}

	/// <summary>
	/// Uses up one grenade count, throws after 0.72 s at a 45 degree angle, and squats again after
	/// AI_TIME_GRENADE.
	/// </summary>
	private void ai_doGrenade() {
		Squat();
		Vector3 target = ai_updateAttackPosition(true, false);
		StartCoroutine(GrenadeLaunch(0.72f, target, 45));

		grenade_skill_count--;
		waitTime = AI_TIME_GRENADE;
		doWhatNext = E_DoWhatNext.Squat;
	}

	/// <summary>
	/// waitTime goes negative so the loop pauses until OnMoveArrived; Squat is set ahead as the
	/// step after arrival, and the maxSleepTime countdown covers a move that never arrives.
	/// </summary>
	private void ai_doMove() {
		pathFinder.MoveToPathPoint(move_to_path_point, pathFinder.occupyHoleID, transform.position, true);
		waitTime = AI_TIME_MOVE_MAX;
		doWhatNext = E_DoWhatNext.Squat;
	}

	private void ai_doRotateToEnemy() {
		if (curState != E_Action.Squat) {
			Squat();
		}

		ai_updateAttackInfo();

		// The vertical part is dropped so the character only turns around the y axis.
		Vector3 look = transform.position - attack_position;
		look.y = 0;
		transform.rotation = Quaternion.LookRotation(look);

		waitTime = AI_TIME_ROTATO_TO_ENEMY;

		bool is_grenade = false;
		// is_just_grenade blocks two grenades from consecutive rotate steps.
		if (!is_just_grenade) {
			is_grenade = grenade_skill_count > 0 && UnityEngine.Random.Range(1, 101) <= SQUAT_GRENADE_GAILV;
		}
		else {
			is_just_grenade = false;
		}

		if (is_grenade) {
			doWhatNext = E_DoWhatNext.Grenade;
			is_just_grenade = true;
		}
		else {
			doWhatNext = E_DoWhatNext.Stand;
		}
	}

	private void ai_doStand() {
		if (curState != E_Action.Stand) {
			Stand();
		}

		// Stands for a random 0.7 to 1.3 seconds before shooting.
		waitTime = UnityEngine.Random.Range(AI_TIME_STAND_MIN, AI_TIME_STAND_MAX);
		doWhatNext = E_DoWhatNext.ShootEnemy;
	}

	private void ai_doShoot() {
		if (curState != E_Action.Stand) {
			Stand();
		}
		curState = E_Action.Shoot;

		// Shots: 1 for a sniper, 3 for a scatter gun, otherwise 3 to 5, since the integer
		// Random.Range excludes its maximum.
		int shoot_count = 0;
		if (weapons[currentWeaponIndex].isSniperWeapon) {
			shoot_count = 1;
		}
		else if (weapons[currentWeaponIndex].isScatterWeapon) {
			shoot_count = 3;
		}
		else {
			shoot_count = UnityEngine.Random.Range(3, 6);
		}

		// Covers the burst plus one extra interval and AI_TIME_SHOOT_SLEEP: with interval 0.2 and
		// 4 shots, 0.2 * 5 + 0.1 = 1.1 seconds.
		waitTime = weapons[currentWeaponIndex].shoot_interval * (shoot_count + 1) + AI_TIME_SHOOT_SLEEP;

		StartCoroutine(ai_doShootEnemy(shoot_count, weapons[currentWeaponIndex].shoot_interval));
		doWhatNext = E_DoWhatNext.Reload;
	}

	/// <summary>
	/// Fires up to shoot_count shots, and stops early if the state leaves Shoot or Stand (for
	/// example a damage reaction squats) or the battle ends. Fire_End runs before and after the
	/// burst.
	/// </summary>
	private IEnumerator ai_doShootEnemy(int shoot_count, float shoot_interval) {
		weapons[currentWeaponIndex].Fire_End();

		float passed_time = 0;

		int shoot_index = 0;
		while (shoot_index < shoot_count
			&& (curState == E_Action.Shoot || curState == E_Action.Stand)
			&& RTData.Instance.rtgame.battle_on) {
			shoot_index++;

			Vector3 fire_position = weapons[currentWeaponIndex].firePoint.position;
			Vector3 target_position = ai_updateAttackPosition(true, weapons[currentWeaponIndex].isLaserWeapon);

			Vector3 look = transform.position - target_position;
			look.y = 0;
			transform.rotation = Quaternion.LookRotation(look);

			weapons[currentWeaponIndex].Fire_AI(uniqueid, fire_position, target_position);
			if (shoot_index < shoot_count) {
				if (weapons[currentWeaponIndex].isLaserWeapon) {
					// Lasers re-aim every frame at a steady, unjittered target; subtracting
					// shoot_interval keeps the overshoot, so later intervals don't drift longer.
					while (passed_time < shoot_interval) {
						passed_time += Time.unscaledDeltaTime;
						target_position = ai_updateAttackPosition(true, true);
						weapons[currentWeaponIndex].Dummy_FireLaser(target_position, false);
						yield return null;
					}
					passed_time -= shoot_interval;
				}
				else {
					yield return new WaitForSeconds(shoot_interval);
				}
			}
		}

		weapons[currentWeaponIndex].Fire_End();
	}

	/// <summary>
	/// Squats for the weapon's reload time plus AI_TIME_RELOAD_SLEEP, then goes back to the squat
	/// step.
	/// </summary>
	private void ai_doReload() {
		if (curState != E_Action.Squat) {
			Squat();
		}

		waitTime = weapons[currentWeaponIndex].reloadTime + AI_TIME_RELOAD_SLEEP;
		doWhatNext = E_DoWhatNext.Squat;
	}

	/// <summary>
	/// Picks this camp's slot and the opposing slot by camp. Within AI_TIME_CHANGE_ENEMY seconds of
	/// the camp's last choice, it reuses the shared target.
	/// </summary>
	private void ai_updateAttackInfo() {

		StCampAttackInfo me_camp = campAttackInfo[0];
		StCampAttackInfo enemy_camp = campAttackInfo[1];
		if (campAttackInfo[1].camp == camp) {
			me_camp = campAttackInfo[1];
			enemy_camp = campAttackInfo[0];
		}

		if (Time.realtimeSinceStartup < (me_camp.timestamp + AI_TIME_CHANGE_ENEMY)) {
			attack_uniqueid = me_camp.attack_uniqueid;
			attack_position = me_camp.attack_position;
			return;
		}

		int count = enemy_camp.camp_dummy_index.Count;
		DummyAction enemy_cache_dummy = count > 0 ? RTData.Instance.dozenPlayers[enemy_camp.camp_dummy_index[0]] : null;

		// Dummies outside the local camp pick the local player with chance
		// ATTACK_PLAYER_GAILV[count], otherwise the first opposing dummy; dummies in the local
		// camp always pick the first opposing dummy. A count of 0 picks the player without
		// rolling.
		if (camp != RTData.Instance.camp) {
			bool is_attack_opp_dummy = count == 0 || UnityEngine.Random.Range(1, 101) <= ATTACK_PLAYER_GAILV[count];
			if (is_attack_opp_dummy) {
				me_camp.attack_uniqueid = RTData.Instance.playerUniqueId;
				me_camp.attack_position = PlayerController.Instance.enemyAimTarget.position;
			}
			else {
				me_camp.attack_uniqueid = enemy_cache_dummy.uniqueid;
				me_camp.attack_position = enemy_cache_dummy.enemyAimTarget.position;
			}
		} else {
			me_camp.attack_uniqueid = enemy_cache_dummy.uniqueid;
			me_camp.attack_position = enemy_cache_dummy.enemyAimTarget.position;
		}
		// Stamping the time makes every dummy in this camp reuse this target until it expires.
		me_camp.timestamp = Time.realtimeSinceStartup;

		attack_uniqueid = me_camp.attack_uniqueid;
		attack_position = me_camp.attack_position;
	}

	/// <summary>
	/// Reads the target's current position from the local player or the dummy whose uniqueid
	/// matches. Unless is_stable, adds random jitter with radius 0.2 (sniper) or 0.6 for a moving
	/// target and 0.1 or 0.3 for a still one. With no match, the call with re_select_enemy false
	/// returns the last stored attack_position.
	/// </summary>
	private Vector3 ai_updateAttackPosition(bool re_select_enemy, bool is_stable) {

		bool found_attack = false;
		bool is_target_moving = false;

		if (attack_uniqueid == RTData.Instance.playerUniqueId) {
			attack_position = PlayerController.Instance.enemyAimTarget.position;
			found_attack = true;
			is_target_moving = PlayerController.Instance.pathFinder.isMoving;
		}
		else {
			for (int i = 0; i < RTData.Instance.dozenPlayers.Count; ++i) {
				DummyAction tmp = RTData.Instance.dozenPlayers[i];
				if (tmp.uniqueid == attack_uniqueid) {
					attack_position = tmp.enemyAimTarget.position;
					found_attack = true;
					is_target_moving = tmp.pathFinder.isMoving;
					break;
				}
			}
		}

		if (found_attack) {
			if (!is_stable) {
				if (is_target_moving) {
					if (weapons[currentWeaponIndex].isSniperWeapon) {
						attack_position += UnityEngine.Random.insideUnitSphere * 0.2f; 	
					}
					else {
						attack_position += UnityEngine.Random.insideUnitSphere * 0.6f;
					}
				}
				else {
					if (weapons[currentWeaponIndex].isSniperWeapon) {
						attack_position += UnityEngine.Random.insideUnitSphere * 0.1f;
					}
					else {
						attack_position += UnityEngine.Random.insideUnitSphere * 0.3f;
					}
				}
			}
			return attack_position;
		}
		else if (re_select_enemy) {
			return ai_updateAttackPosition(false, is_stable);
		}
		return attack_position;
	}

	/// <summary>
	/// Does nothing while dead or outside a battle. A step runs once, when waitTime crosses zero,
	/// and each step sets its own next wait.
	/// </summary>
	void Update() {
		if (curState == E_Action.Die || !RTData.Instance.rtgame.battle_on) {
			return;
		}

		if (waitTime > 0) {
			waitTime -= Time.deltaTime;
			if (waitTime <= 0) {
				if (doWhatNext == E_DoWhatNext.Squat) {
					ai_doSquat();
				}
				else if (doWhatNext == E_DoWhatNext.RotateToEnemy) {
					ai_doRotateToEnemy();
				}
				else if (doWhatNext == E_DoWhatNext.Stand) {
					ai_doStand();
				}
				else if (doWhatNext == E_DoWhatNext.ShootEnemy) {
					ai_doShoot();
				}
				else if (doWhatNext == E_DoWhatNext.Move) {
					ai_doMove();
				}
				else if (doWhatNext == E_DoWhatNext.Reload) {
					ai_doReload();
				}
				else if (doWhatNext == E_DoWhatNext.Grenade) {
					ai_doGrenade();
				}
			}
		}

		// When one step has been scheduled for too long, this forces a squat step, which chooses a
		// new next step.
		if (maxSleepTime > 0) {
			maxSleepTime -= Time.deltaTime;
			if (maxSleepTime <= 0) {
				ai_doSquat();
			}
		}

		// Keeps the visible shield effect on shield_syncTo as the character moves.
		if (forceShield != null && forceShield.gameObject.activeSelf) {
			forceShield.transform.position = shield_syncTo.transform.position;
		}
		// Counts in unscaled time, so the recovery ignores the time scale; when it ends, the
		// shield goes up again.
		if (shield_recover_left_time > 0) {
			shield_recover_left_time -= Time.unscaledDeltaTime;
			if (shield_recover_left_time <= 0 ) {
				is_shield_on = true;
				RTGame.opp_role_info.ChangeShieldStatus(true);
			}
		}
	}
}
