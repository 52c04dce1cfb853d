/*
 * Drives a player-held weapon that fires exploding projectiles, and handles aim feedback, sight
 * spread and model visibility. Init must be given the weapon model to find the fire point and
 * renderers, and OnEnable builds the shared layer mask. While aiming, Update casts a ray from the
 * screen centre to report enemy range to the UI and show blood bars. Fire_Player is rate-limited
 * in real time; it casts a ray along the view and launches a SimpleBullet aimed at the hit point.
 */
using System;
using UnityEngine;

public class RPGBattle : MonoBehaviour
{
	private const float DEFAULT_MUST_RELOAD_DELAY = 0.2f;

	private const float SNIPER_MUST_RELOAD_DELAY = 0.5f;

	private const string ENEMY_HEAD_NAME = "Bip01 Head";

	private const float MAX_FIRE_RANGE = 300f;

	/// <summary>
	/// Crosshair states sent to the UI: an enemy beyond fireRange (-1), no enemy (0), or an enemy
	/// within fireRange (1).
	/// </summary>
	public const int AIM_ENEMY_STATE_FAR = -1;

	public const int AIM_ENEMY_STATE_NONE = 0;

	public const int AIM_ENEMY_STATE_GET = 1;

	/// <summary>
	/// These static layer indices are shared by all instances; -1 means they have not been looked
	/// up yet.
	/// </summary>
	private static int ENEMY_LAYER_INDEX = -1;

	private static int PLAYER_LAYER_INDEX = -1;

	public string iconName;

	[HideInInspector]
	public PlayerController ownerPlayer;

	[HideInInspector]
	public int m_Attack;

	[HideInInspector]
	public float m_Range;

	public int shootSpeed
	{
		get
		{
			return shoot_speed;
		}
	}

	/// <summary>
	/// Reach of the firing ray and the in-range limit for an aimed enemy; it also scales the sight
	/// offset.
	/// </summary>
	public float fireRange = 100f;

	public float timeOnShown = 0.2f;

	public float fovOnShown = 35f;

	public float advanceOnShown = 1.4f;

	public UnityEngine.GameObject prefab_UIMain_RPG;

	[HideInInspector]
	public UIMain_Rpg_Base m_UIMain_Rpg_Base;

	private int shoot_speed;

	[HideInInspector]
	public int weapon_instance_id = -1;

	public UnityEngine.GameObject projectilePrefab;

	[HideInInspector]
	public Transform firePoint;

	[HideInInspector]
	public Renderer[] weaponRenderers;

	private string mTransparentShderName = "SM/Transparent/Diffuse";

	private Shader[] mOriginalShader;

	private Shader mTransparentShder;

	public float ShootSightDeflect_Base = 0.2f;

	public float ShootSightDeflect_OneShootAcc = 0.4f;

	public float ShootSightDeflect_Limit = 3f;

	[HideInInspector]
	public float ShootSightDeflect_Dynamic = 0f;

	public float ShootSightDeflect_RecoverRate = 0.3f;

	public float ShootSightDeflect_UI_Logic_Rate = 40f;

	private float ShootSightDeflect_ReboundBegin;

	private float ShootSightDeflect_ReboundTime;

	public float ShootSightDeflect_Offset
	{
		get
		{
			// Converts the spread angle to a sideways offset at fireRange; with 0.2° and fireRange
			// 100, tan(0.2°) × 100 ≈ 0.35 units.
			return Mathf.Tan((ShootSightDeflect_Base + ShootSightDeflect_Dynamic) * (float)Math.PI / 180f) * fireRange;
		}
	}

	public float ShootSightDeflect_Offset_UI
	{
		get
		{
			// For example, 0.35 × 40 ≈ 14 UI units.
			return ShootSightDeflect_Offset * ShootSightDeflect_UI_Logic_Rate;
		}
	}

	[HideInInspector]
	public bool aiming = false;

	private int hitLayer = -1;

	private int aim_enemy_state;

	[HideInInspector]
	public float shoot_interval = 1f;

	/// <summary>
	/// With -1, the first call passes the check once real time exceeds 0 with the default interval
	/// of 1.
	/// </summary>
	private float last_shoot_time = -1f;

	public AudioClip[] audioClips;

	[HideInInspector]
	public bool isSquatAim = true;

	protected Coroutine m_coroutineReload;

	public float basicStabilization = 200f;

	public float bulletDash = 3000f;

	public float ricochetSoundRange = 20f;

	public float weaponStabilization
	{
		get
		{
			return basicStabilization;
		}
	}

	public void Init(UnityEngine.GameObject weapon_model)
	{
		// Falls back to this object's transform when the model has no child named fire_point, so
		// firing and sounds still have a position.
		firePoint = UIHelper.GetChildTransformByChildName(weapon_model.transform, "fire_point");
		if (firePoint == null)
		{
			firePoint = base.transform;
		}
		weaponRenderers = weapon_model.GetComponentsInChildren<Renderer>();
		// Records the shaders before any transparency change so SetWeaponTransparency can restore
		// them; index i matches weaponRenderers[i].
		SaveMatOriginalShaderName();
		mTransparentShder = Shader.Find(mTransparentShderName);
	}

	private void OnDestroy()
	{
	}

	private void SaveMatOriginalShaderName()
	{
		if (weaponRenderers != null && weaponRenderers.Length > 0)
		{
			mOriginalShader = new Shader[weaponRenderers.Length];
			int i = 0;
			int count = weaponRenderers.Length;
			while (i < count)
			{
				Renderer renderer = weaponRenderers[i];
				if (renderer != null)
				{
					// Reading renderer.material gives this renderer its own material instance, so
					// later shader swaps do not touch shared materials.
					mOriginalShader[i] = renderer.material.shader;
				}
				i++;
			}
		}
	}

	private void Awake()
	{
		ownerPlayer = PlayerController.Instance;
	}

	private void OnEnable()
	{
		aiming = false;
		if (ENEMY_LAYER_INDEX == -1 || hitLayer == -1)
		{
			ENEMY_LAYER_INDEX = LayerMask.NameToLayer("Enemy");
			PLAYER_LAYER_INDEX = LayerMask.NameToLayer("Player");
			// The mask covers Enemy, cover, Default and Scene; Player is not in it, so these rays
			// ignore the player.
			hitLayer = (1 << ENEMY_LAYER_INDEX | 1 << LayerMask.NameToLayer("cover") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Scene"));
		}
		PlayRpgSound(RPGAudioIndex.RPG_AUDIO_DEPLOY);
	}

	private void Update()
	{
		// Over RecoverRate × ReboundBegin seconds of real time, Dynamic falls linearly from
		// ReboundBegin to 0; e.g. ReboundBegin 2 and rate 0.3 give 0.6 s, with Dynamic 1 at 0.3 s.
		if (ShootSightDeflect_ReboundBegin > 0f)
		{
			ShootSightDeflect_ReboundTime += Time.unscaledDeltaTime;
			if (ShootSightDeflect_ReboundTime < ShootSightDeflect_RecoverRate * ShootSightDeflect_ReboundBegin)
			{
				float reboundProgress = ShootSightDeflect_ReboundTime / (ShootSightDeflect_RecoverRate * ShootSightDeflect_ReboundBegin);
				ShootSightDeflect_Dynamic = ShootSightDeflect_ReboundBegin * (1f - reboundProgress);
			}
			else
			{
				ShootSightDeflect_Dynamic = 0f;
				ShootSightDeflect_ReboundBegin = 0f;
			}
			if (m_UIMain_Rpg_Base != null)
			{
				m_UIMain_Rpg_Base.OnSightChanged();
			}
		}
		// isSquatAim starts true, so this block runs even when not aiming until that flag is
		// cleared.
		if (aiming || isSquatAim)
		{
			int enemyAimState = AIM_ENEMY_STATE_NONE;
			Ray screenCenterRay = ownerPlayer.playerCamera.ScreenCenterRay();
			RaycastHit hitInfo;
			if (Physics.Raycast(screenCenterRay.origin, screenCenterRay.direction, out hitInfo, MAX_FIRE_RANGE, hitLayer) && hitInfo.collider.gameObject.layer == ENEMY_LAYER_INDEX)
			{
				// An enemy closer than fireRange is GET; one at or past fireRange but within
				// MAX_FIRE_RANGE (300) is FAR.
				enemyAimState = ((!(fireRange > hitInfo.distance)) ? AIM_ENEMY_STATE_FAR : AIM_ENEMY_STATE_GET);
			}
			else
			{
				enemyAimState = AIM_ENEMY_STATE_NONE;
			}
			// The UI is told only when the state changes, not every frame.
			if (enemyAimState != aim_enemy_state)
			{
				aim_enemy_state = enemyAimState;
				if (m_UIMain_Rpg_Base != null)
				{
					m_UIMain_Rpg_Base.OnCrossEnemy(this, aim_enemy_state);
				}
				UIHelper.SendMsgToUI("UIMain", "OnCrossEnemy", aim_enemy_state);
			}
			// In PvE the game manager maps the collider to an enemy; in PvP the collider's object
			// is used, climbing to its hierarchy root when it is on the enemy layer.
			if ((bool)hitInfo.collider)
			{
				GameObject target = null;
				if (!GameMode.IsPVP)
				{
					target = GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
				}
				else
				{
					bool onEnemyLayer = false;
					target = hitInfo.collider.gameObject;
					if (hitInfo.collider.gameObject.layer == ENEMY_LAYER_INDEX)
					{
						onEnemyLayer = true;
					}
					if (onEnemyLayer)
					{
						Transform root = target.transform;
						while (root.parent != null)
						{
							root = root.parent;
						}
						target = root.gameObject;
					}
				}
				if ((bool)target)
				{
					target.SendMessage("ShowBloodBar", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Resolves one shot: finds the first hit within fireRange, picks the hit point and normal for
	/// the effect, and raises noise and explosive-object handling for non-enemy hits. It then
	/// launches a projectile that carries the result.
	/// </summary>
	private void CheckRaycastHit_Normal(Vector3 fire_origin, Vector3 fire_direction)
	{
		RaycastHit hitInfo;
		GameObject attakerObj = null;
		// A stealthing player is not named as the source of the ricochet noise.
		if (!ownerPlayer.isStealthing)
		{
			attakerObj = ownerPlayer.gameObject;
		}
		GameObject enemy = null;
		HitPart hit_part = HitPart.Body;
		Vector3 hitPoint = Vector3.zero;
		Vector3 hitNormal = Vector3.zero;
		if (Physics.Raycast(fire_origin, fire_direction, out hitInfo, fireRange, hitLayer))
		{
			hitPoint = hitInfo.point;
			bool hitEnemy = false;
			hit_part = HitPart.Body;
			if (hitInfo.collider.gameObject.layer == ENEMY_LAYER_INDEX)
			{
				hitEnemy = true;
				if (m_UIMain_Rpg_Base != null)
				{
					m_UIMain_Rpg_Base.OnHitEnemy();
				}
				if (hitInfo.collider.gameObject.name == "Bip01 Head")
				{
					hit_part = HitPart.Head;
				}
				enemy = GameManager.Instance.GetEnemyByCollider(hitInfo.collider);
				// If no enemy is found for the collider, neither branch below runs and hitNormal
				// stays zero.
				if (enemy == null)
				{
					hitEnemy = false;
				}
			}
			else
			{
				// Any non-enemy collider becomes the hit object, which sends it through the
				// ricochet and explosive-object branch.
				enemy = hitInfo.collider.gameObject;
			}
			if (hitEnemy)
			{
				hitPoint = hitInfo.point;
				hitNormal = -fire_direction;
			}
			else if (enemy != null)
			{
				hitNormal = hitInfo.normal;
				AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.RicochetSound, attakerObj), hitInfo.point, ricochetSoundRange);
				tryAttackExplosionObject(hitInfo, hit_part, enemy, fire_direction);
			}
		}
		else
		{
			// On a miss, the projectile still flies to the far end of fireRange.
			hitPoint = fire_origin + fire_direction * fireRange;
			hitNormal = -fire_direction;
			AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.RicochetSound, attakerObj), hitInfo.point, ricochetSoundRange);
		}
		if (projectilePrefab != null)
		{
			AttackInfo attackInfo = AttackInfo.BuildAttackInfo_PlayerAttack(ownerPlayer.characterAttribute, hitInfo, HitPart.Body, enemy, fire_direction);
			Vector3 toHitPoint = hitPoint - firePoint.position;
			GameObject bulletObject = UnityEngine.Object.Instantiate(projectilePrefab, firePoint.position, Quaternion.LookRotation(toHitPoint.normalized)) as GameObject;
			SimpleBullet bullet = bulletObject.GetComponent<SimpleBullet>();
			bullet.attack = m_Attack;
			bullet.range = m_Range;
			bullet.attackInfo = attackInfo;
			// The projectile stops 0.2 units short of the hit point; e.g. a target 50 units away
			// gives 49.8.
			bullet.distance = toHitPoint.magnitude - 0.2f;
			bullet.hitObject = enemy;
			bullet.hitPoint = hitPoint;
			bullet.hitNormal = hitNormal;
			// bomb_from is 1 in PvE and the hero's unique id in PvP.
			bullet.bomb_from = ((!GameMode.IsPVP) ? 1 : RTGame.hero_role_info.uniqueid);
		}
	}

	public void PlayRpgSound(RPGAudioIndex soundIndex)
	{
		int index = (int)soundIndex;
		// Does nothing for an index past the clip array, or before Init has set firePoint.
		if (index < audioClips.Length && firePoint != null)
		{
			SoundManager.PlaySFX(audioClips[index], firePoint.position);
		}
	}

	public void SetWeaponVisible(bool visible)
	{
		if (weaponRenderers != null && weaponRenderers.Length > 0)
		{
			foreach (Renderer renderer in weaponRenderers)
			{
				renderer.enabled = visible;
			}
		}
	}

	/// <summary>
	/// An alpha other than 1 switches each renderer to the transparent shader and sets _Alpha. An
	/// alpha of 1 restores the shader saved by Init and leaves _Alpha alone. Renderers with no
	/// saved shader are skipped.
	/// </summary>
	public void SetWeaponTransparency(float fAlpha)
	{
		if (weaponRenderers == null || weaponRenderers.Length == 0)
		{
			return;
		}
		int i = 0;
		int count = weaponRenderers.Length;
		while (i < count)
		{
			Renderer renderer = weaponRenderers[i];
			if (!(renderer == null) && !(mOriginalShader[i] == null))
			{
				Shader shader = renderer.material.shader;
				Shader wantedShader = null;
				bool setAlpha = true;
				if (!Mathf.Approximately(fAlpha, 1f))
				{
					wantedShader = mTransparentShder;
				}
				else
				{
					setAlpha = false;
					wantedShader = mOriginalShader[i];
				}
				// The shader is reassigned only when it differs, so repeated calls at the same
				// alpha only update _Alpha.
				if (shader != wantedShader)
				{
					renderer.material.shader = wantedShader;
				}
				if (setAlpha)
				{
					renderer.material.SetFloat("_Alpha", fAlpha);
				}
			}
			i++;
		}
	}

	private float RealTime()
	{
		return Time.realtimeSinceStartup;
	}

	/// <summary>
	/// In PvE, sends OnDamage to an ExplosionSource on the hit transform, or else to each source
	/// among its children. In PvP nothing is damaged, and it returns the uniqueID of the source on
	/// the transform or of a single child source. Otherwise the hit object is told to Explode if it
	/// has an ExplosiveObject, and 0 is returned.
	/// </summary>
	private int tryAttackExplosionObject(RaycastHit rayCastHit, HitPart hit_part, GameObject hit_object, Vector3 hit_direction)
	{
		if (!GameMode.IsPVP)
		{
			ExplosionSource explosionSource = rayCastHit.transform.gameObject.GetComponent<ExplosionSource>();
			if (explosionSource != null)
			{
				AttackInfo attackInfo = AttackInfo.BuildAttackInfo_PlayerAttack(ownerPlayer.characterAttribute, rayCastHit, hit_part, hit_object, hit_direction);
				rayCastHit.transform.gameObject.SendMessage("OnDamage", attackInfo, SendMessageOptions.RequireReceiver);
			}
			else
			{
				ExplosionSource[] explosionSources = rayCastHit.transform.gameObject.GetComponentsInChildren<ExplosionSource>();
				if (explosionSources != null)
				{
					AttackInfo attackInfo = AttackInfo.BuildAttackInfo_PlayerAttack(ownerPlayer.characterAttribute, rayCastHit, hit_part, hit_object, hit_direction);
					for (int i = 0; i < explosionSources.Length; i++)
					{
						explosionSources[i].gameObject.SendMessage("OnDamage", attackInfo, SendMessageOptions.RequireReceiver);
					}
				}
			}
		}
		else
		{
			ExplosionSource explosionSource = rayCastHit.transform.gameObject.GetComponent<ExplosionSource>();
			if (explosionSource != null)
			{
				return explosionSource.uniqueID;
			}
			ExplosionSource[] explosionSources = rayCastHit.transform.gameObject.GetComponentsInChildren<ExplosionSource>();
			if (explosionSources != null && explosionSources.Length == 1)
			{
				return explosionSources[0].uniqueID;
			}
		}
		ExplosiveObject explosiveObject = hit_object.GetComponent<ExplosiveObject>();
		if (explosiveObject != null)
		{
			hit_object.SendMessage("Explode", null, SendMessageOptions.DontRequireReceiver);
		}
		return 0;
	}

	/// <summary>
	/// If the component was disabled, re-enabling it triggers OnEnable, which does the layer setup
	/// and plays the deploy sound.
	/// </summary>
	public void ActiveWeapon(Transform bind_to)
	{
		base.transform.parent = bind_to;
		base.transform.localPosition = Vector3.zero;
		base.transform.localRotation = Quaternion.identity;
		base.enabled = true;
		if (m_UIMain_Rpg_Base != null)
		{
			m_UIMain_Rpg_Base.OnActive();
		}
	}

	public void HidenWeapon(bool show_squat_aim_center)
	{
		aiming = false;
		ownerPlayer.characterAnimation.ShootEnd();
		if (m_UIMain_Rpg_Base != null)
		{
			m_UIMain_Rpg_Base.OnHiden(show_squat_aim_center);
		}
		ownerPlayer.playerCamera.ResetWeaponCameraParam();
	}

	public void ShownWeapon()
	{
		aiming = true;
		// Resets the aim state and pushes it to both UI paths, so the next Update reports only
		// real changes.
		aim_enemy_state = AIM_ENEMY_STATE_NONE;
		if (m_UIMain_Rpg_Base != null)
		{
			m_UIMain_Rpg_Base.OnCrossEnemy(this, aim_enemy_state);
			m_UIMain_Rpg_Base.OnSightChanged();
		}
		UIHelper.SendMsgToUI("UIMain", "OnCrossEnemy", aim_enemy_state);
		if (m_UIMain_Rpg_Base != null)
		{
			m_UIMain_Rpg_Base.OnShown();
		}
		ownerPlayer.playerCamera.SetMaxSpeed(PlayerCamera.maxAutoSpeed);
		ownerPlayer.playerCamera.SetWeaponCameraParam(advanceOnShown, fovOnShown, timeOnShown);
	}

	public void Fire_Player()
	{
		// The limit uses real time, so game time scaling does not change the fire rate; the UI
		// OnFire call below runs whether or not a shot fired.
		if (this.RealTime() > last_shoot_time + shoot_interval)
		{
			last_shoot_time = this.RealTime();
			Ray screenCenterRay = ownerPlayer.playerCamera.ScreenCenterRay();
			Vector3 origin = screenCenterRay.origin;
			Vector3 point = origin + screenCenterRay.direction * fireRange;
			Vector3 fire_direction = (point - origin).normalized;
			CheckRaycastHit_Normal(origin, fire_direction);
			PlayRpgSound(RPGAudioIndex.RPG_AUDIO_FIRE);
		}
		if (m_UIMain_Rpg_Base != null)
		{
			m_UIMain_Rpg_Base.OnFire();
		}
	}
}
