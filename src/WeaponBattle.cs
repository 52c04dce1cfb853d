/*
 * Runs one gun for the player, for AI or for remote shooters. Init loads clip, reload, fire rate,
 * accuracy and recoil from weapon data or an item template, and adopts the model. While enabled,
 * Update casts a screen-centre ray each frame to set the look-at point, steer the laser beam,
 * shrink the crosshair and report aim state. Fire_Player spends ammo and traces rays by sub_type
 * through CheckRaycastHit_Normal, or in PVP through CheckRaycastHit_RTBattle; each traced ray
 * spawns a tracer and calls OnPlayerFire to step the two-phase recoil table. Reloading runs as a
 * coroutine, and ActiveWeapon, ShownWeapon, HidenWeapon and DeActiveWeapon reset recoil, crosshair
 * and camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponBattle : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance and resolved once from the layer names on the first OnEnable; -1
    /// means it has not been looked up yet.
    /// </summary>
    public static int ENEMY_LAYER_INDEX = -1;
    /// <summary>
    /// Filled in together with ENEMY_LAYER_INDEX; SetUsedNonPlayer builds an enemy-held weapon's
    /// hit mask from it.
    /// </summary>
    public static int PLAYER_LAYER_INDEX = -1;
    
    //换弹时间
    const float DEFAULT_MUST_RELOAD_DELAY = 0.2f;
    /// <summary>
    /// After the last shot empties a sniper's clip, CanFireState keeps returning 1 (wait) for this
    /// long before it reports -1 (must reload); other types use the 0.2 s default.
    /// </summary>
    const float SNIPER_MUST_RELOAD_DELAY = 0.5f;

    //敌人头部名称
    const string ENEMY_HEAD_NAME = "Bip01 Head";

    /// <summary>
    /// Bit mask of the layers that every shot ray and the per-frame crosshair ray test. OnEnable
    /// sets it to enemy, cover and Default, and SetUsedNonPlayer swaps the enemy bit for the player
    /// bit.
    /// </summary>
    int hitLayer = -1;						                        //武器射线信息
    /// <summary>
    /// Length of the per-frame crosshair ray in Update only. Actual shots stop at fireRange, so a
    /// target can show under the crosshair yet be out of shot range (aim state -1).
    /// </summary>
    const float MAX_FIRE_RANGE = 300;

    [HideInInspector]
    public int weapon_instance_id = -1;							//武器实例编号
    /// <summary>
    /// Floored to 1 in Init; CanReload and MustReload compare clip_count against it.
    /// </summary>
    private int clip_capacity = 1;								//弹匣容量
    /// <summary>
    /// Lowered once per Fire_Player shot unless m_IsMaxArmor is set, and reset to clip_capacity by
    /// Init and by Reload_Complete.
    /// </summary>
    private int clip_count = 1;                                   //弹匣里当前子弹数
    [HideInInspector]
    public float shoot_interval = 1;							//攻击间隔（秒）
    /// <summary>
    /// Measured with RealTime, not Time.time. The initial -1 lets the first shot pass the interval
    /// check at once.
    /// </summary>
    private float last_shoot_time = -1;						    //上一次射击的时间
    /// <summary>
    /// Seconds, converted from milliseconds in Init; doReload reads it through reloadTime.
    /// </summary>
    private float reload_time = 1;                              //换弹时间
    public float ShotGunMs = 0.7f;                              //霰弹枪装填速度

    /// <summary>
    /// Update computes one of these three values each frame and passes it through OnCrossEnemy
    /// whenever it changes.
    /// </summary>
    public const int AIM_ENEMY_STATE_FAR = -1;                  //离准心最近的目标远于有效射程
    public const int AIM_ENEMY_STATE_NONE = 0;                  //没有目标在准心范围内
    public const int AIM_ENEMY_STATE_GET = 1;                   //准心上有可射击目标
    public string iconName;

    [HideInInspector]
    public bool m_IsMaxArmor;
    [HideInInspector]
    public bool m_IsMaxStrong;
    [HideInInspector]
    public float m_Proceed;

    [HideInInspector]
    public PlayerController ownerPlayer;                        //是谁的武器

    [HideInInspector]
    public int sub_type;                                        //0 狙击枪 1 自动武器 2 霰弹枪 3重型武器 4激光
    /// <summary>
    /// Init looks this shader up by name, and SetWeaponTransparency applies it for any alpha other
    /// than 1.
    /// </summary>
    const string weapon_transparent_shader_name = "SM/Transparent/Diffuse";

    /// <summary>
    /// Maximum shot ray length. It is also where the aim point sits when the crosshair ray misses,
    /// the far end of damage falloff, and the reach given to the laser beam.
    /// </summary>
    public float fireRange = 100.0f;						//攻击距离
    /// <summary>
    /// Hits up to this distance get the full damage factor of 1.0 in CheckRaycastHit_Normal; beyond
    /// it the factor falls linearly.
    /// </summary>
    public float effectiveFireRange = 10.0f;					//有效攻击距离
    /// <summary>
    /// ShownWeapon passes these three values to the camera as advance, FOV and transition time.
    /// </summary>
    public float timeOnShown = 0.2f;							//瞄准时视角过度时间
    public float fovOnShown = 35;								//相对于FOV的大小
    public float advanceOnShown = 1.4f;							//向武器方向移动的距离

    /// <summary>
    /// Resting crosshair size. Each shot raises _ui_aim_range_now above it, and Update eases it
    /// back down.
    /// </summary>
    public float ui_aim_range_base = 10;						//默认的UI瞄准镜大小（是以屏幕高比例表示的大小）单位：百分比
    /// <summary>
    /// Crosshair size at the moment of the last shot; the recovery interpolates from here down to
    /// the base.
    /// </summary>
    float ui_aim_range_shrink_from = 1;							//射击导致UI瞄准镜扩大后会逐渐恢复原态，这个变量表述开始复原时瞄准镜的位置（还是以百分比表示）
    /// <summary>
    /// Recovery length. It is also the divisor in Update's interpolation, which only runs while
    /// time_left is positive.
    /// </summary>
    float ui_aim_range_shrink_time_total = 1;					//这个变量为瞄准镜复原需要的时间
    /// <summary>
    /// Positive while the crosshair is recovering, -1 when idle. ShownWeapon only resets recoil and
    /// crosshair when this is not positive.
    /// </summary>
    float ui_aim_range_shrink_time_left = -1;					//这个变量为当前瞄准镜复原的倒计时
    /// <summary>
    /// Current crosshair size, exposed as ui_aim_range_now. Whenever Update changes it during
    /// recovery, the UI is told through OnSightChanged.
    /// </summary>
    float _ui_aim_range_now = 1;

    /// <summary>
    /// Last aim state reported to the UI; Update sends OnCrossEnemy only when the newly computed
    /// state differs from it.
    /// </summary>
    private int aim_enemy_state;

    //武器后座力描述
    [System.Serializable]
    public class C_ShootRecoil
    {
        /// <summary>
        /// Camera-local offset added to the aim point fireRange away, after being scaled by 1 -
        /// attr_recoil. For example, (0, 2, 0) with fireRange 100 and a unit-scale camera moves the
        /// shot about 1.1 degrees up.
        /// </summary>
        public Vector3 shoot_at_offset = Vector3.zero;				//射击导致准心抖动位置，这里是以准镜中心为原点的表达方式（屏幕宽高各为1，这里按宽和高的比例尺度转换）
        public float pitch_up_time = 0;								//抬枪耗时
        public Vector3 pitch_up_offset = Vector3.zero;				//抬枪参数，一个Vector3，以屏幕中心为原点，表达一个调整后枪口位置相对于准心的差值，所以实现为摄像机的俯仰，左右摇二个大小
        /// <summary>
        /// Radius of the random sphere around the aim point that bullets scatter over, scaled by 1
        /// - attr_accurate. Fire_AI's shotgun uses only the first phase-1 entry's value.
        /// </summary>
        public float shoot_at_random_range = 0;						//随机子弹范围
        /// <summary>
        /// Passed together with pitch_up_offset and pitch_up_time to the camera's AddPitch, each
        /// scaled by 1 - attr_recoil.
        /// </summary>
        public float pitch_down_time = -1;							//抬枪复位耗时
        /// <summary>
        /// OnPlayerFire starts a camera shake only when this is above 0, so the default of -1 means
        /// no shake.
        /// </summary>
        public float shake_back_distance = -1;						//武器震动后作幅度
        public float shake_back_time = 0.05f;						//武器震动后作时间
        public float shake_back_restore_time = 0.05f;				//武器震动后恢复时间
        /// <summary>
        /// Percentage points added to ui_aim_range_base per shot, scaled by 1 - attr_accurate.
        /// </summary>
        public float ui_aim_range_expand = 0;						//射击导致UI瞄准镜扩大多少百分比
        public float ui_aim_expand_recover_time = 0;				//射击导致UI瞄准镜扩大后多久恢复原态
    }
    /// <summary>
    /// Played once, in order, from the first shot; after its last entry OnPlayerFire moves on to
    /// recoil_phase2. If this list is empty, phase 2 is never reached and no pitch recoil is
    /// applied.
    /// </summary>
    public List<C_ShootRecoil> recoil_phase1 = new List<C_ShootRecoil>();			//这个后座力表描述的是武器节奏变化动作的配置表
    /// <summary>
    /// Played after phase 1 and then repeated as a back-and-forth sweep; the wrap rule is in
    /// OnPlayerFire.
    /// </summary>
    public List<C_ShootRecoil> recoil_phase2 = new List<C_ShootRecoil>();			//这个后座力表描述的是武器节奏变化动作的配置表

    /// <summary>
    /// Counts shots since the last Fire_End, which reports whether it was above zero and then
    /// clears it.
    /// </summary>
    private int m_fire_count_on_this_turn = 0;
    private int recoil_phase = 1;								//武器进入持续开火节奏后，开始第二套节奏描述
    /// <summary>
    /// Can be negative in phase 2; a value of -k selects entry k, so the sequence runs backwards
    /// until it reaches 0.
    /// </summary>
    private int recoil_index = 0;								//作用于哪一个节奏描述
    private int shoot_speed;									//攻速
    /// <summary>
    /// Fractions set in Init as the raw value divided by 100000; 1 - attr_accurate scales the
    /// spread and the crosshair growth.
    /// </summary>
    private float attr_accurate = 0;							//修改准确度提升量
    /// <summary>
    /// 1 - attr_recoil scales pitch, shake and shoot_at_offset. For example, a raw 30000 gives 0.3,
    /// which leaves 70% of the configured recoil.
    /// </summary>
    private float attr_recoil = 0;								//修改后坐力减少  

    [HideInInspector]
    public GameObject projectilePrefab;                         //虚拟子弹预制体
    /// <summary>
    /// Spawned at firePoint for each player shot, each laser dummy shot and each dummy bullet.
    /// </summary>
    public GameObject fireEffectPrefab;
    [HideInInspector]
    public Transform firePoint;

    public GameObject prefab_UIMain_Gun;
    [HideInInspector]
    public UIMain_Gun_Base m_UIMain_Gun_Base;

    public GameObject m_LaserBeams;
    public GameObject m_LBEndPoint;

    /// <summary>
    /// Set by a laser shot in Fire_Player or Dummy_FireLaser and cleared by Fire_End. While it is
    /// true, Update keeps the beam pointed at camera_lookat_point.
    /// </summary>
    bool m_CanLaser = false;
    /// <summary>
    /// Created under firePoint the first time a laser is drawn.
    /// </summary>
    LaserBeamsSystem m_LBSystem;

    [HideInInspector]
    public Renderer[] weaponRenderers;                          //武器模型的渲染器数组
    [HideInInspector]
    public Vector3 camera_lookat_point = Vector3.zero;
    /// <summary>
    /// Parallel to weaponRenderers: entry i is the shader renderer i had at Init, used to undo
    /// SetWeaponTransparency.
    /// </summary>
    private Shader[] mOriginalShader = null;
    Shader mTransparentShder;

    public float bulletDash = 3000.0f;
    public float basicStabilization = 200.0f;

    /// <summary>
    /// Init replaces this prefab reference with one inactive instance held by the weapon. The final
    /// blow reuses that instance, and OnDestroy destroys it.
    /// </summary>
    public GameObject finalProjectilePrefab = null;

    //武器的声音资源
    public AudioClip[] audioClips;
    /// <summary>
    /// Radius passed to AISystem.OnRangeEvent for the ricochet event raised on non-character hits
    /// and on misses.
    /// </summary>
    public float ricochetSoundRange = 20;						//撞墙子弹声发声时的声音影响范围（该声音会被AI听到，但播放方用一个不可察觉的远距离发声点）
    
    /// <summary>
    /// Handle of the reload coroutine started by Reload_Start; it is set to null when a reload is
    /// stopped or restarted.
    /// </summary>
    protected Coroutine m_coroutineReload;

    public int clipCapacity { get { return clip_capacity; } }
    public int clipCount { get { return clip_count; } }
    public int shootSpeed { get { return shoot_speed; } }
    public float reloadTime { get { return reload_time; } }
    /// <summary>
    /// Reads the current beam target, so it needs the laser beam to have been created first; before
    /// that m_LBSystem is null.
    /// </summary>
    public Vector3 vecLaserEndPos
    {
        get
        {
            return m_LBSystem.CurTarget;
        }
    }
    public float ui_aim_range_now { get { return _ui_aim_range_now; } }    //获得当前武器的瞄准镜状态下的中心圆圈大小
    public float weaponStabilization { get { return basicStabilization; } } //获得当前武器稳定性

    //武器是否是狙击枪
    public bool isSniperWeapon { get { return sub_type == 0; } }
    //武器是否是自动步枪
    public bool isAutoWeapon { get { return sub_type == 1; } }
    //武器是否是霰弹枪
    public bool isScatterWeapon { get { return sub_type == 2; } }
    //武器是否是重型武器
    public bool isHeavyWeapon { get { return sub_type == 3; } }
    //武器是否是激光武器
    public bool isLaserWeapon { get { return sub_type == 4; } }

    /// <summary>
    /// True only between a laser shot and the Fire_End that clears m_CanLaser.
    /// </summary>
    public bool isLaserWeapon_Shooting { get { return sub_type == 4 && m_CanLaser == true; } }
    
    //对武器进行初始化
    public void Init(ItemTemplate item_template, GameObject weapon_model, WeaponData weapon_data, int weaponQualityLevel)
    {
        // weapon_data takes priority when present; otherwise the same stats come from the
        // template's attribute table. For example, a reload_time of 2000 gives 2 s, and an armor
        // reloadTimeDec of 0.25 turns that into 1.5 s. The armor reduction is applied only on this
        // branch.
        if (weapon_data != null)
        {
            reload_time = (float)weapon_data.reload_time / 1000;
            clip_capacity = weapon_data.clipCapacity;
            shoot_speed = weapon_data.fireSpeed;
            if (PlayerInfo_Armor.isInit)
            {
                reload_time = reload_time * (1.0f - PlayerInfo_Armor.armorAddition.reloadTimeDec);
            }
            attr_accurate = (float)weapon_data.accurate / 100000f;		//转化为小数，逻辑中不需要除
            attr_recoil = (float)weapon_data.recoil / 100000f;			//同上
        }
        else
        {
            reload_time = (float)item_template.AttrValue((int)ItemTemplate.AttributeType.reload_time) / 1000;
            clip_capacity = item_template.AttrValue((int)ItemTemplate.AttributeType.clip);
            shoot_speed = item_template.AttrValue((int)ItemTemplate.AttributeType.fire_speed);
            
            attr_accurate = (float)item_template.AttrValue((int)ItemTemplate.AttributeType.accurate) / 100000f;	    //转化为小数，逻辑中不需要除
            attr_recoil = (float)item_template.AttrValue((int)ItemTemplate.AttributeType.recoil) / 100000f;		    //同上
        }
        sub_type = item_template.subType;

        // A 0 or negative clip would make MustReload true straight after Init, so the clip is
        // raised to at least one round.
        if (clip_capacity < 1)                                  //武器至少也应该有一颗子弹
        {
            clip_capacity = 1;
        }
        // A freshly initialised weapon starts with a full clip.
        clip_count = clip_capacity;

        //根据攻速计算射击间隔
        if (shoot_speed > 0)
        {
            // For example, a shoot_speed of 5000 gives 1 / 5 = 0.2 s between shots, and 500 gives
            // 2 s. Zero or negative speeds fall back to 1 s, which also avoids dividing by zero.
            shoot_interval = 1f / ((float)shoot_speed / 1000f);
        }
        else
        {
            shoot_interval = 1f;
        }
        
        //将武器模型转为玩家在通过武器点挂载的“武器模型基础结构”的子节点，初始化相应信息
        weapon_model.transform.parent = transform;
        // Resetting the local transform lines the model up exactly with this weapon root.
        weapon_model.transform.localPosition = Vector3.zero;
        weapon_model.transform.localRotation = Quaternion.identity;
        weapon_model.transform.localScale = Vector3.one;

        // Muzzle effects, tracers, sounds and the laser beam all start at fire_point; if the model
        // has no such child, the weapon root is used instead.
        firePoint = UIHelper.GetChildTransformByChildName(weapon_model.transform, "fire_point", true);

        if (firePoint == null)
        {
            firePoint = transform;
        }

        weaponRenderers = weapon_model.GetComponentsInChildren<Renderer>();

        // Must run after weaponRenderers is filled, so that the saved shaders line up index for
        // index with the renderers.
        SaveMatOriginalShaderName();
        mTransparentShder = Shader.Find(weapon_transparent_shader_name);

        if (finalProjectilePrefab != null)
        {
            // From here on the field holds this scene instance rather than the prefab asset, and
            // it is this copy that the final blow moves and OnDestroy removes.
            finalProjectilePrefab = (GameObject)Instantiate(finalProjectilePrefab);
            finalProjectilePrefab.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (finalProjectilePrefab != null)
        {
            Destroy(finalProjectilePrefab);
        }
    }

    /// <summary>
    /// Renderer.material gives each renderer its own material instance, so later shader swaps
    /// affect only this weapon.
    /// </summary>
    void SaveMatOriginalShaderName()
    {
        if (weaponRenderers != null && weaponRenderers.Length > 0)
        {
            mOriginalShader = new Shader[weaponRenderers.Length];
            for (int i = 0, imax = weaponRenderers.Length; i < imax; ++i)
            {
                Renderer tIt = weaponRenderers[i];
                // A null renderer leaves a null entry, which SetWeaponTransparency skips.
                if (tIt != null)
                {
                    mOriginalShader[i] = tIt.material.shader;
                }
            }
        }
    }

    //当武器启用时，初始化自己所需要的信息（音频闲置的播放等等）
    void OnEnable()
    {
        // The layer lookups happen once for all weapons; later enables reuse the cached static
        // values.
        if(ENEMY_LAYER_INDEX == -1)
        {
            ENEMY_LAYER_INDEX = LayerMask.NameToLayer("Enemy");
            PLAYER_LAYER_INDEX = LayerMask.NameToLayer("Player");
        }
        // Rebuilt on every enable, so enabling a weapon again, for example through ActiveWeapon,
        // restores the enemy-targeting mask even after SetUsedNonPlayer changed it. The deploy
        // sound below is skipped until Init has set firePoint.
        hitLayer = (1 << ENEMY_LAYER_INDEX) | (1 << LayerMask.NameToLayer("cover")) | (1 << LayerMask.NameToLayer("Default"));
        //武器开启换上枪后，需要进行的音频的播放
        PlayWeaponSound(WeaponAudioIndex.WEAPON_AUDIO_DEPLOY);
    }

    //玩家控制射击的函数
    void Update()
    {       
        // Runs only while the component is enabled (ActiveWeapon turns it on; DeActiveWeapon and
        // SetUsedNonPlayer turn it off), and it needs ownerPlayer's camera.
        bool raycast_tested = false;
        RaycastHit hit;
        
        //从屏幕中心发起一个射线并进行检测，修改了camera_lookat_point这个变量以供射击时（瞄准镜）匹配瞄准的点
        Ray ray = ownerPlayer.playerCamera.ScreenCenterRay();
        // The look-at ray reaches MAX_FIRE_RANGE, usually further than fireRange, so hit.distance
        // later decides between in range and too far.
        if (Physics.Raycast(ray.origin, ray.direction, out hit, MAX_FIRE_RANGE, hitLayer))
        {
            camera_lookat_point = hit.point;
            raycast_tested = true;
        }
        else
        {
            // On a miss, the look-at point is placed fireRange along the ray, and that is where
            // the laser beam then aims.
            camera_lookat_point = ray.origin + ray.direction * fireRange;
        }

        //判断武器类型，若是激光武器会对激光进行呈现
        if (m_CanLaser)
        {
            // The first laser frame creates the beam under firePoint; later frames only show it
            // again. After Fire_End destroys firePoint's children, Unity's == null reports the
            // destroyed beam as null, so it is created again.
            if (m_LBSystem == null)
            {
                GameObject laserBeams = Instantiate(m_LaserBeams) as GameObject;
                laserBeams.transform.parent = firePoint;
                laserBeams.transform.localPosition = Vector3.zero;
                laserBeams.transform.localScale = Vector3.one;

                m_LBSystem = laserBeams.GetComponent<LaserBeamsSystem>();
                m_LBSystem.StarPoint = firePoint;
                m_LBSystem.fireRange = fireRange;
            }
            else
            {
                UIHelper.SetVisible(m_LBSystem.gameObject, true);
            }
            m_LBSystem.ShotLaserBeams(camera_lookat_point);
        }
        else
        {
            if (m_LBSystem != null)
            {
                UIHelper.SetVisible(m_LBSystem.gameObject, false);
            }
        }

        //处理界面准心大小的变化
        if (ui_aim_range_shrink_time_left > 0)
        {
            // Unscaled time keeps the crosshair recovering at real speed while the game time scale
            // is slowed.
            ui_aim_range_shrink_time_left -= Time.unscaledDeltaTime;
            // At or below zero the crosshair snaps to base and the countdown goes idle; otherwise
            // it is interpolated linearly. For example, base 10, from 16, total 1 s and 0.25 s
            // left give 6 * 0.25 / 1 + 10 = 11.5.
            if (ui_aim_range_shrink_time_left <= 0)
            {
                ui_aim_range_shrink_time_left = -1f;
                _ui_aim_range_now = ui_aim_range_base;
            }
            else
            {
                //线性插值
                _ui_aim_range_now = (ui_aim_range_shrink_from - ui_aim_range_base) * ui_aim_range_shrink_time_left / ui_aim_range_shrink_time_total + ui_aim_range_base;
            }

            if (m_UIMain_Gun_Base != null)
            {
                m_UIMain_Gun_Base.OnSightChanged();
            }
        }

        //判断目标是否在有效范围内
        int aim_state = 0;
        // 1 when an enemy-layer collider under the crosshair is within fireRange, -1 when it is
        // further (up to 300), and 0 when the ray misses or hits cover or Default.
        if (raycast_tested && hit.collider.gameObject.layer == ENEMY_LAYER_INDEX)
        {
            if (fireRange > hit.distance)
            {
                aim_state = 1;
            }
            else
            {
                aim_state = -1;
            }
        }
        else
        {
            aim_state = 0;
        }

        // Only changes are broadcast, both to the gun UI and through SendMsgToUI to the main UI.
        if (aim_state != aim_enemy_state)
        {
            aim_enemy_state = aim_state;
            if (m_UIMain_Gun_Base != null)
            {
                m_UIMain_Gun_Base.OnCrossEnemy(this, aim_enemy_state);
            }
            UIHelper.SendMsgToUI("UIMain", "OnCrossEnemy", aim_enemy_state);
        }

        // On a miss hit keeps its default value, so its collider is null and this block is
        // skipped.
        if (hit.collider)
        {
            GameObject targettedEnemy = null;

            // Outside PVP the collider is mapped to its owning enemy object. In PVP an enemy-layer
            // collider is walked up to its scene root, and any other collider's object is messaged
            // directly.
            if (!GameMode.IsPVP)
            {
                targettedEnemy = GameManager.Instance.GetEnemyByCollider(hit.collider);
            }
            else
            {
                bool isEnemy = false;
                targettedEnemy = hit.collider.gameObject;
                if (hit.collider.gameObject.layer == ENEMY_LAYER_INDEX)
                {
                    isEnemy = true;
                }
                if (isEnemy)
                {
                    Transform tran = targettedEnemy.transform;
                    while (tran.parent != null)
                    {
                        tran = tran.parent;
                    }
                    targettedEnemy = tran.gameObject;
                }
            }

            if (targettedEnemy)
            {
                // DontRequireReceiver lets objects without a ShowBloodBar handler ignore the
                // message.
                targettedEnemy.SendMessage("ShowBloodBar", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    #region AI武器接口
    //设置武器是否是用于敌人的武器
    public void SetUsedNonPlayer(bool isPlayerFriend)
    {
        // Disabling stops Update, so an AI-held weapon never runs the player's crosshair ray or
        // its UI updates.
        this.enabled = false;

        // Enemy-held weapons target the player layer instead of the enemy layer; friendly ones
        // keep the mask set in OnEnable.
        if(isPlayerFriend==false)
           hitLayer = (1 << PLAYER_LAYER_INDEX) | (1 << LayerMask.NameToLayer("cover")) | (1 << LayerMask.NameToLayer("Default"));
    }

    //进行伤害计算，根据数据发起射线
    public void CheckRaycastHit_RTBattle(int uniqueid, Vector3 fire_origin, Vector3 fire_direction)
    {
        // Shot trace used for PVP and AI shots. It resolves the hit, spawns a tracer and applies
        // recoil only for the local player's own shots, and it always reports the shot to
        // RTData.DoDamageShootWeapon instead of applying damage here.
        RaycastHit hit;

        bool draw_bullet_line = false;
        GameObject last_line_end_hit_object = null;
        Vector3 hit_point = Vector3.zero;
        Vector3 line_end_hit_normal = Vector3.zero;
        GameObject targetedObj = null;
        HitPart hitPart = HitPart.Body;

        draw_bullet_line = true;

        if (Physics.Raycast(fire_origin, fire_direction, out hit, fireRange, hitLayer))
        {
            hit_point = hit.point;

            bool hitCharater = false;
            HitPart hitP = HitPart.Body;
            last_line_end_hit_object = hit.collider.gameObject;
            // Both character layers count, because the shooter may be an enemy or the player; a
            // collider named as the head marks a headshot.
            if (hit.collider.gameObject.layer == ENEMY_LAYER_INDEX || hit.collider.gameObject.layer == PLAYER_LAYER_INDEX)
            {
                hitCharater = true;
                if (hit.collider.gameObject.name == ENEMY_HEAD_NAME)
                {
                    hitP = HitPart.Head;
                }

                // If the collider does not map to a known character, the hit is treated as a wall
                // hit, and last_line_end_hit_object is left null.
                last_line_end_hit_object = GameManager.Instance.GetEnemyByCollider(hit.collider);
                if (last_line_end_hit_object == null)
                {
                    hitCharater = false;
                }
            }

            // A character hit points the impact normal back toward the shooter; a wall hit uses
            // the surface normal.
            if (hitCharater)
            {
                hitPart = hitP;
                targetedObj = GameManager.Instance.GetEnemyByCollider(hit.collider);
                //有角色命中弹道
                line_end_hit_normal = -fire_direction;
            }
            //没有角色命中，而是打在了墙上弹道
            else
            {
                line_end_hit_normal = hit.normal;
            }
        }
        else
        {
            // A miss ends the tracer at full fireRange, with targetedObj still null and hitPart
            // still Body.
            hit_point = fire_origin + fire_direction * fireRange;
        }

        // Tracers and camera recoil come only from the local player's shots; rays from other
        // shooters are still reported for damage below.
        if (uniqueid == RTData.Instance.playerUniqueId)
        {
            if (draw_bullet_line && projectilePrefab != null)
            {
                Vector3 dv = hit_point - firePoint.position;
                // The tracer starts at the muzzle and aims at the end point of a ray cast from
                // fire_origin, so it converges on where that ray landed.
                GameObject vBullet = Instantiate(projectilePrefab, firePoint.position, Quaternion.LookRotation(dv.normalized)) as GameObject;

                SimpleBullet vBulletScript = vBullet.GetComponent<SimpleBullet>();
                vBulletScript.distance = dv.magnitude - DEFAULT_MUST_RELOAD_DELAY;
                vBulletScript.hitObject = last_line_end_hit_object;
                vBulletScript.hitPoint = hit_point;
                vBulletScript.hitNormal = line_end_hit_normal;
                // bomb_from is the local hero's id in PVP and 1 otherwise.
                vBulletScript.bomb_from = GameMode.IsPVP ? RTGame.hero_role_info.uniqueid : 1;
            }
            OnPlayerFire();
        }

        // The report uses the muzzle as the start point and passes whether a final projectile
        // instance exists.
        RTData.Instance.DoDamageShootWeapon(uniqueid, targetedObj, hitPart, firePoint.position, hit_point, finalProjectilePrefab != null ? true : false);
    }

    //经典战斗平台---------
    void CheckRaycastHit_Normal(Vector3 fire_origin, Vector3 fire_direction)
    {
        // Single-player shot trace: it applies damage directly through SendMessage, handles the
        // mission's final blow, triggers explosives and ricochet events, spawns the tracer and
        // then steps the recoil.
        RaycastHit hit;

        GameObject immuneDamgeObj = null;
        // The owner is passed as the ricochet event's source, or null while the owner is
        // stealthing.
        if (!ownerPlayer.isStealthing)
        {
            immuneDamgeObj = ownerPlayer.gameObject; //伤害飘字免疫
        }

        bool draw_bullet_line = false;
        GameObject last_line_end_hit_object = null;
        Vector3 hit_point = Vector3.zero;
        Vector3 line_end_hit_normal = Vector3.zero;
        if (Physics.Raycast(fire_origin, fire_direction, out hit, fireRange, hitLayer))
        {
            float hit_force;//命中屏幕时攻击力的加成（这在狙击枪的效果中描述）
            // The damage factor is 1.0 up to effectiveFireRange, then 0.2 + 0.55 * (fireRange - d)
            // / (fireRange - effectiveFireRange). With 100 and 10, a hit at 55 gives 0.2 + 0.55 *
            // 45 / 90 = 0.475, and just past the effective range the factor steps from 1.0 to
            // 0.75.
            if (hit.distance <= effectiveFireRange)
            {
                hit_force = 1.0f;
            }
            else
            {
                hit_force = DEFAULT_MUST_RELOAD_DELAY + 0.55f * (fireRange - hit.distance) / (fireRange - effectiveFireRange);
            }

            hit_point = hit.point;

            bool hitCharater = false;
            HitPart hitPart = HitPart.Body;

            // Only the enemy layer counts as a character here; cover and Default hits fall to the
            // else branch.
            if (hit.collider.gameObject.layer == ENEMY_LAYER_INDEX)
            {
                hitCharater = true;
                if (m_UIMain_Gun_Base != null)
                {
                    m_UIMain_Gun_Base.OnHitEnemy();
                }

                //记录击中的身体部位
                if (hit.collider.gameObject.name == ENEMY_HEAD_NAME)  
                {
                    hitPart = HitPart.Head;
                }

                //取得命中物体
                last_line_end_hit_object = GameManager.Instance.GetEnemyByCollider(hit.collider);
                //如果发生了异常，那么调整状态为没有角色命中
                if (last_line_end_hit_object == null)
                {
                    hitCharater = false;
                }
            }
            else
            {
                // Non-character hits keep the raw collider object for the explosive check and for
                // the tracer's impact.
                last_line_end_hit_object = hit.collider.gameObject;
            }

            //若角色被命中，发起攻击
            if (hitCharater)
            {
                //计算出角色伤害的属性
                AttackInfo ai = null;
                ai = AttackInfo.BuildAttackInfo_PlayerAttack(ownerPlayer.characterAttribute, hit, hitPart, last_line_end_hit_object, fire_direction, hit_force);

                //伤害天赋计算
                if (m_IsMaxStrong)
                {
                    // The talent flags are written onto the target's receiver before OnDamage is
                    // sent, with AIDamageReceiver preferred and AIDamageReceiverSmart as the
                    // fallback. The else branch clears them, so a flag left by an earlier talent
                    // shot does not carry over.
                    AIDamageReceiver ai_dr = null;
                    AIDamageReceiverSmart ai_dr_smart = null;

                    ai_dr = last_line_end_hit_object.GetComponent<AIDamageReceiver>();
                    if (ai_dr != null)
                    {
                        ai_dr.m_IsMaxStrong = true;
                        ai_dr.m_Proceed = m_Proceed;
                    }
                    else
                    {
                        ai_dr_smart = last_line_end_hit_object.GetComponent<AIDamageReceiverSmart>();

                        if (ai_dr_smart != null)
                        {
                            ai_dr_smart.m_IsMaxStrong = true;
                            ai_dr_smart.m_Proceed = m_Proceed;
                        }
                    }
                }
                else
                {
                    AIDamageReceiver ai_dr = null;
                    AIDamageReceiverSmart ai_dr_smart = null;

                    ai_dr = last_line_end_hit_object.GetComponent<AIDamageReceiver>();
                    if (ai_dr != null)
                    {
                        ai_dr.m_IsMaxStrong = false;
                        ai_dr.m_Proceed = 0.0f;
                    }
                    else
                    {
                        ai_dr_smart = last_line_end_hit_object.GetComponent<AIDamageReceiverSmart>();

                        if (ai_dr_smart != null)
                        {
                            ai_dr_smart.m_IsMaxStrong = false;
                            ai_dr_smart.m_Proceed = 0.0f;
                        }
                    }
                }

                // OnDamage goes to the resolved enemy first. If the mission is NearlyCompleted,
                // this hit becomes the final blow: AI is frozen, no tracer is drawn, and OnHit is
                // delivered either by the final projectile or at once. Otherwise OnHit is sent
                // straight away in the else branch.
                last_line_end_hit_object.SendMessage("OnDamage", ai, SendMessageOptions.DontRequireReceiver);

                //对“最后一击”进行判断
                if (GameManager.Instance.curMissionState == MissionState.NearlyCompleted)
                {
                    //对敌人进行冻结
                    AISystem.Instance.FreezeAllStart(true);
                    //加载导弹，让摄像机跟踪导弹
                    if (finalProjectilePrefab != null)
                    {
                        // The pooled projectile is placed one unit in front of the muzzle, facing
                        // the hit point. It is given the remaining distance and the attack info,
                        // and the camera then follows it.
                        finalProjectilePrefab.SetActive(true);
                        finalProjectilePrefab.transform.rotation = Quaternion.LookRotation(hit.point - firePoint.position);
                        finalProjectilePrefab.transform.position = firePoint.position + finalProjectilePrefab.transform.forward;
                        FinalProjectile fp = finalProjectilePrefab.GetComponent<FinalProjectile>();
                        fp.distance = (hit.point - finalProjectilePrefab.transform.position).magnitude;
                        fp.attackInfo = ai;

                        ownerPlayer.playerCamera.FollowFinalProjectile(fp);
                    }
                    //立即完成关卡
                    else
                    {
                        // Without a final projectile the level ends at once: AI is unfrozen, the
                        // hit is delivered, and unless the mode is CrazyBattle the first mission
                        // task is finished and the state set to Completed.
                        AISystem.Instance.FreezeAllEnd();
                        //此处覆盖偏老的死亡伤害处理（使得死亡音效可以被播放和得分统计准确运行），
                        ai.hitTarget.SendMessage("OnHit", ai, SendMessageOptions.DontRequireReceiver);
                        GameMode.IsBulletPlayingEffect = false;
                        //完成关卡，标记任务关卡完成
                        if (GameMode.CurGameMode != eGameMode.CrazyBattle)
                        {
                            MissionSystem.Instance.allMissions[0].FinishTask();
                            GameManager.Instance.curMissionState = MissionState.Completed;
                        }
                        //播放胜利音效
                        UIMain.m_UIMain.OnVictory();

                        //恢复游戏速度
                        GameManager.RecoverGameSpeed();
                    }                   
                    //停止射击
                    ownerPlayer.characterAnimation.ShootEnd();
                }
                //若非最后一击，则正常处理各角色的血量情况
                else
                {
                    draw_bullet_line = true;
                    hit_point = hit.point;
                    line_end_hit_normal = -fire_direction;
                    // Ordinary hit: the tracer ends on the enemy, facing back toward the shooter,
                    // and OnHit is sent to the attack's target.
                    ai.hitTarget.SendMessage("OnHit", ai, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (last_line_end_hit_object != null)
            {
                // Wall or prop hit: the tracer runs to the surface, AI within ricochetSoundRange
                // gets a ricochet event, and then the object is checked for explosives.
                draw_bullet_line = true;
                line_end_hit_normal = hit.normal;
                AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.RicochetSound, immuneDamgeObj), hit.point, ricochetSoundRange, null);
                //发生撞击，后再进功击对象的爆炸物计算
                tryAttackExplosionObject(hit, hitPart, last_line_end_hit_object, fire_direction);
            }
        }
        else
        {
            // A miss draws the tracer to full range and still raises the ricochet event.
            hit_point = fire_origin + fire_direction * fireRange;
            draw_bullet_line = true;
            line_end_hit_normal = -fire_direction;
            AISystem.Instance.OnRangeEvent(new AIEvent(AIEventID.RicochetSound, immuneDamgeObj), hit.point, ricochetSoundRange, null);
        }

        // projectilePrefab is only a visual tracer; any damage was applied above.
        if (draw_bullet_line && projectilePrefab != null)
        {
            Vector3 dv = hit_point - firePoint.position;
            GameObject vBullet = Instantiate(projectilePrefab, firePoint.position, Quaternion.LookRotation(dv.normalized)) as GameObject;

            SimpleBullet vBulletScript = vBullet.GetComponent<SimpleBullet>();
            vBulletScript.distance = dv.magnitude - DEFAULT_MUST_RELOAD_DELAY;
            vBulletScript.hitObject = last_line_end_hit_object;
            vBulletScript.hitPoint = hit_point;
            vBulletScript.hitNormal = line_end_hit_normal;
            vBulletScript.bomb_from = GameMode.IsPVP ? RTGame.hero_role_info.uniqueid : 1;
        }

        //处理射击后摄像机的调整
        OnPlayerFire();
    }
    #endregion

    //处理射击时当次后座力的调整
    C_ShootRecoil GetRecoilConfig()
    {
        // Returns the recoil entry for the next shot without advancing the index. A negative
        // phase-2 index maps to its mirrored entry, and an out-of-range index gives the shared
        // default entry, which has no offset, spread or shake.
        if (recoil_phase == 1)
        {
            if (recoil_index < recoil_phase1.Count)
                return recoil_phase1[recoil_index];    
        }
        else if (recoil_phase == 2)
        {
            if (recoil_index < recoil_phase2.Count)
            {
                if (recoil_index >= 0)
                    return recoil_phase2[recoil_index];
                else
                    return recoil_phase2[-recoil_index];
            }
        }
        return const_zero_recoil_config;
    }
    static C_ShootRecoil const_zero_recoil_config = new C_ShootRecoil();
    void OnPlayerFire()
    {
        // Steps the recoil sequence by one entry. It runs once per traced ray, so a shotgun volley
        // of seven rays steps it seven times.
        float rate_accurate = 1 - attr_recoil;//后坐力减少时，缩短后座力操作时间
        C_ShootRecoil recoil_config = GetRecoilConfig();//得到当次后座力配置
        // The shake reads the same entry as the pitch step below, including the mirroring of
        // negative phase-2 indices.
        if (recoil_config.shake_back_distance > 0)//有震动作用，让摄像机震动后再开始后座力操作
        {
            ownerPlayer.playerCamera.StartRecoil(recoil_config.shake_back_distance * rate_accurate, recoil_config.shake_back_time * rate_accurate, recoil_config.shake_back_restore_time * rate_accurate);
        }

        if (recoil_phase == 1)//第一阶段
        {
            if (recoil_index < recoil_phase1.Count)//还有做后坐力动作
            {
                ownerPlayer.playerCamera.AddPitch(recoil_phase1[recoil_index].pitch_up_offset * rate_accurate, recoil_phase1[recoil_index].pitch_up_time * rate_accurate, recoil_phase1[recoil_index].pitch_down_time * rate_accurate);
                recoil_index += 1;

                // Phase 1 plays once. For example, with 3 entries, shots 1 to 3 use entries 0, 1
                // and 2, and shot 4 starts phase 2.
                if (recoil_index >= recoil_phase1.Count)//如果后坐力动作完成
                {
                    recoil_phase = 2;
                    recoil_index = 0;
                }
            }
        }
        else if (recoil_phase == 2)
        {
            if (recoil_index < recoil_phase2.Count)//还有做后坐力动作
            {
                if (recoil_index >= 0)//做正值后坐力动作
                {
                    ownerPlayer.playerCamera.AddPitch(recoil_phase2[recoil_index].pitch_up_offset * rate_accurate, recoil_phase2[recoil_index].pitch_up_time * rate_accurate, recoil_phase2[recoil_index].pitch_down_time * rate_accurate);
                }
                else//做反值后坐力动作
                {
                    ownerPlayer.playerCamera.AddPitch(recoil_phase2[-recoil_index].pitch_up_offset * rate_accurate, recoil_phase2[-recoil_index].pitch_up_time * rate_accurate, recoil_phase2[-recoil_index].pitch_down_time * rate_accurate);
                }
                recoil_index += 1;

                // Wrap rule: with 5 entries the index becomes 2 - 5 = -3, so the following shots
                // use entries 3, 2, 1, 0, 1, 2, 3, 4 and then wrap again, sweeping back and forth.
                // With 2 or fewer entries it restarts at 0.
                if (recoil_index >= recoil_phase2.Count)//如果后坐力动作完成，第二阶段是连续动作循环上一阶段最后两次的动作
                {
                    if (recoil_phase2.Count > 2)
                    {
                        recoil_index = 2 - recoil_phase2.Count;
                    }
                    else
                    {
                        recoil_index = 0;
                    }
                }
            }
        }
    }

    //处理射击声音
    public void PlayWeaponSound(WeaponAudioIndex soundIndex)
    {
        //只有枪上有该声音资源，且这时武器确实装备挂载在玩家身上时，播放相应的音频
        if ((int)soundIndex < audioClips.Length && firePoint != null)
        {
            // Plays only when a clip exists at that index and firePoint has been set by Init; the
            // sound plays at the muzzle position.
            SoundManager.PlaySFX(audioClips[(int)soundIndex], firePoint.position);
        }
    }

    #region 视野相关（射击时，瞄准镜状态下对视野的处理，切换不同武器时武器的显现与隐藏）
    /// <summary>
    /// Turns rendering of every model renderer on or off without touching shaders or alpha.
    /// </summary>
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
    /// An alpha not approximately 1 swaps each renderer to the transparent shader and sets _Alpha.
    /// An alpha of 1 restores the shader saved at Init and leaves _Alpha alone. Renderers without a
    /// saved shader are skipped.
    /// </summary>
    public void SetWeaponTransparency(float fAlpha)
    {
        if (weaponRenderers == null || weaponRenderers.Length == 0)
        {
            return;
        }

        for (int i = 0, imax = weaponRenderers.Length; i < imax; ++i)
        {
            Renderer tIt = weaponRenderers[i];
            if (tIt == null || mOriginalShader[i] == null)
            {
                continue;
            }
            Shader cur = tIt.material.shader;
            Shader next = null;
            bool tIsSetFloat = true;
            if (!Mathf.Approximately(fAlpha, 1.0f))
            {
                next = mTransparentShder;
            }
            else
            {
                tIsSetFloat = false;
                next = mOriginalShader[i];
            }
            // The shader is assigned only when it changes, so repeated calls with a new alpha just
            // update _Alpha.
            if (cur != next)
            {
                tIt.material.shader = next;
            }
            if (tIsSetFloat)
            {
                tIt.material.SetFloat("_Alpha", fAlpha);
            }
        }
    }
    #endregion

    //获得当前时间
    float RealTime()
    {
        //使用此方法代替Time.time方法，该方法不用受技能冻结时影响，始终以系统自启动后流逝的时间作为当前时间
        return Time.realtimeSinceStartup; 
    }

    //攻击爆炸物体
    int tryAttackExplosionObject(RaycastHit rayCastHit, HitPart hit_part, GameObject hit_object, Vector3 hit_direction)
    {
        // Outside PVP it damages an ExplosionSource on the hit object, or else every
        // ExplosionSource under it, then triggers Explode on an ExplosiveObject and returns 0. In
        // PVP it only returns the uniqueID of a source on the object, or of its only child source.
        if (!GameMode.IsPVP)
        {
            ExplosionSource explosionSource = null;
            // rayCastHit.transform is the attached Rigidbody's transform when there is one, so the
            // lookup can start above the collider's own object.
            explosionSource = rayCastHit.transform.gameObject.GetComponent<ExplosionSource>();
            if (explosionSource != null)
            {
                AttackInfo ai = null;
                ai = AttackInfo.BuildAttackInfo_PlayerAttack(ownerPlayer.characterAttribute, rayCastHit, hit_part, hit_object, hit_direction, 1.0f);

                //伤害天赋计算
                if (m_IsMaxStrong)
                {
                    AIDamageReceiver ai_dr = null;
                    AIDamageReceiverSmart ai_dr_smart = null;

                    ai_dr = hit_object.GetComponent<AIDamageReceiver>();
                    if (ai_dr != null)
                    {
                        ai_dr.m_IsMaxStrong = true;
                        ai_dr.m_Proceed = m_Proceed;
                    }
                    else
                    {
                        ai_dr_smart = hit_object.GetComponent<AIDamageReceiverSmart>();

                        if (ai_dr_smart != null)
                        {
                            ai_dr_smart.m_IsMaxStrong = true;
                            ai_dr_smart.m_Proceed = m_Proceed;
                        }
                    }
                }
                else
                {
                    AIDamageReceiver ai_dr = null;
                    AIDamageReceiverSmart ai_dr_smart = null;

                    ai_dr = hit_object.GetComponent<AIDamageReceiver>();
                    if (ai_dr != null)
                    {
                        ai_dr.m_IsMaxStrong = false;
                        ai_dr.m_Proceed = 0.0f;
                    }
                    else
                    {
                        ai_dr_smart = hit_object.GetComponent<AIDamageReceiverSmart>();

                        if (ai_dr_smart != null)
                        {
                            ai_dr_smart.m_IsMaxStrong = false;
                            ai_dr_smart.m_Proceed = 0.0f;
                        }
                    }
                }
                // With RequireReceiver, Unity logs an error if the explosive has no OnDamage
                // handler.
                rayCastHit.transform.gameObject.SendMessage("OnDamage", ai, SendMessageOptions.RequireReceiver);
            }
            else
            {
                ExplosionSource[] explosionSources = null;
                // GetComponentsInChildren returns an empty array rather than null when nothing
                // matches, so this branch still builds the attack info and then sends nothing.
                explosionSources = rayCastHit.transform.gameObject.GetComponentsInChildren<ExplosionSource>();
                if (explosionSources != null)
                {
                    AttackInfo ai = null;
                    ai = AttackInfo.BuildAttackInfo_PlayerAttack(ownerPlayer.characterAttribute, rayCastHit, hit_part, hit_object, hit_direction, 1.0f);

                    //伤害天赋计算
                    if (m_IsMaxStrong)
                    {
                        AIDamageReceiver ai_dr = null;
                        AIDamageReceiverSmart ai_dr_smart = null;

                        ai_dr = hit_object.GetComponent<AIDamageReceiver>();
                        if (ai_dr != null)
                        {
                            ai_dr.m_IsMaxStrong = true;
                            ai_dr.m_Proceed = m_Proceed;
                        }
                        else
                        {
                            ai_dr_smart = hit_object.GetComponent<AIDamageReceiverSmart>();

                            if (ai_dr_smart != null)
                            {
                                ai_dr_smart.m_IsMaxStrong = true;
                                ai_dr_smart.m_Proceed = m_Proceed;
                            }
                        }
                    }
                    else
                    {
                        AIDamageReceiver ai_dr = null;
                        AIDamageReceiverSmart ai_dr_smart = null;

                        ai_dr = hit_object.GetComponent<AIDamageReceiver>();
                        if (ai_dr != null)
                        {
                            ai_dr.m_IsMaxStrong = false;
                            ai_dr.m_Proceed = 0.0f;
                        }
                        else
                        {
                            ai_dr_smart = hit_object.GetComponent<AIDamageReceiverSmart>();

                            if (ai_dr_smart != null)
                            {
                                ai_dr_smart.m_IsMaxStrong = false;
                                ai_dr_smart.m_Proceed = 0.0f;
                            }
                        }
                    }
                    // Every child explosive receives the same AttackInfo.
                    for (int i = 0; i < explosionSources.Length; i++)
                    {
                        explosionSources[i].transform.gameObject.SendMessage("OnDamage", ai, SendMessageOptions.RequireReceiver);
                    }
                }
            }
        }
        else 
        {
            ExplosionSource explosionSource = null;
            explosionSource = rayCastHit.transform.gameObject.GetComponent<ExplosionSource>();
            if (explosionSource != null)
            {
                return explosionSource.uniqueID;
            }
            else 
            {
                ExplosionSource[] explosionSources = null;
                explosionSources = rayCastHit.transform.gameObject.GetComponentsInChildren<ExplosionSource>();
                // Only a single child source is reported; with several, the method falls through
                // to the ExplosiveObject check.
                if (explosionSources != null && explosionSources.Length == 1)
                {
                    return explosionSources[0].uniqueID;
                }
            }
        }

        // Reached after the non-PVP explosion handling, and in PVP when no source id was returned.
        ExplosiveObject explosiveObject = hit_object.GetComponent<ExplosiveObject>();
        if (explosiveObject != null)
        {
            hit_object.SendMessage("Explode", null, SendMessageOptions.DontRequireReceiver);
        }
        return 0;
    }

    #region 换弹相关
    //是否可以换弹
    public bool CanReload()
    {
        // False when the clip is already full, which includes right after Init.
        return clip_count < clip_capacity;
    }

    //是否必须换弹
    public bool MustReload()
    {
        // Only an exactly empty clip counts. Fire_Player itself does not look at clip_count;
        // CanFireState reports the empty case.
        return clip_count == 0;
    }

    //开始换弹
    public void Reload_Start()
    {
        //若已有换弹协程，先停止并置空，再开始换弹
        if (m_coroutineReload != null)
        {
            // A restart cancels any running reload, so the progress reports and the final refill
            // come from a single coroutine.
            StopCoroutine(m_coroutineReload);
            m_coroutineReload = null;
        }
        m_coroutineReload = StartCoroutine(doReload());
    }

    //换弹完成
    public void Reload_Complete()
    {
        // Refills the clip to capacity in one step, then ends the reload animation as successful.
        clip_count = clip_capacity;
        ownerPlayer.characterAnimation.ReloadGun_End(true);
        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnReload_Complete();
        }
    }

    //换弹中断
    public void Reload_Interrupt()
    {
        // Does nothing when no reload is tracked. Otherwise it ends the animation as failed, tells
        // the UI and stops the coroutine before it can refill the clip.
        if (m_coroutineReload != null)
        {
            ownerPlayer.characterAnimation.ReloadGun_End(false);
            if (m_UIMain_Gun_Base != null)
            {
                m_UIMain_Gun_Base.OnReload_Interrupt();
            }
            StopCoroutine(m_coroutineReload);
            m_coroutineReload = null;
        }
    }

    //换弹协程
    IEnumerator doReload()
    {
        //换弹时间
        float fTotalTime = reloadTime;
        // The UI gets the total time first; progress is then reported every frame.
        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnReload_Start(fTotalTime);
        }

        // Waiting one frame before counting puts the first progress report on the next frame.
        yield return null;

        float passedTime = 0.0f;//换弹过程中，已换弹的时间
        while (passedTime < fTotalTime)
        {
            // Unscaled time keeps the reload at real speed while the game is slowed. For example,
            // 1.5 s at 60 fps finishes after about 90 frames.
            passedTime += Time.unscaledDeltaTime;
            if (m_UIMain_Gun_Base != null)
            {
                m_UIMain_Gun_Base.OnReload_LeftTime(fTotalTime, passedTime);
            }

            yield return null;
        }

        if (m_UIMain_Gun_Base != null)
        {
            // A final report with elapsed time equal to the total lets the UI show completion even
            // if the last frame overshot.
            m_UIMain_Gun_Base.OnReload_LeftTime(fTotalTime, fTotalTime);
        }

        yield return null;
        // The refill happens one frame after the full-progress report.
        Reload_Complete();
    }
    #endregion

    //武器的失活，绑定的点变更，回到默认位置，然后失活，中断换弹，执行失活方法，当前武器不现实
    public void DeActiveWeapon(Transform bind_to)
    {
        // Parks the weapon: it reattaches it to bind_to, disables Update, cancels any reload,
        // tells the UI and then runs HidenWeapon to reset recoil, crosshair and camera.
        this.transform.parent = bind_to;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.identity;

        this.enabled = false;

        Reload_Interrupt();
        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnDeActive();
        }

        HidenWeapon(false);
    }

    //武器的激活方法，绑定的点变更，回到默认位置，然后激活，执行激活方法
    public void ActiveWeapon(Transform bind_to, bool show_squat_aim_center)
    {
        // Enabling triggers OnEnable, which rebuilds the enemy hit mask and plays the deploy
        // sound; scale is left unchanged.
        this.transform.parent = bind_to;
        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.identity;
       
        this.enabled = true;
        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnActive(show_squat_aim_center);
        }      
    }

    //武器进入隐藏状态，重置参数，UI中准心部分恢复原始状态，玩家设置Visible属性
    public void HidenWeapon(bool show_squat_aim_center)
    {
        // Hiding drops the recoil sequence and the crosshair expansion, so the next aim starts
        // fresh.
        recoil_phase = 1;
        recoil_index = 0;

        ui_aim_range_shrink_from = ui_aim_range_base;
        _ui_aim_range_now = ui_aim_range_base;
        ui_aim_range_shrink_time_total = 0;
        ui_aim_range_shrink_time_left = -1;

        ownerPlayer.playerCamera.ResetWeaponCameraParam();

        // Undoes the player-hide that ShownWeapon applies to sniper weapons.
        if (isSniperWeapon)
        {
            ownerPlayer.SetVisible(true, HidePlayerReason.SniperAim);
        }
        ownerPlayer.characterAnimation.ShootEnd();
        
        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnHiden(show_squat_aim_center);
        }
    }

    //武器进入平常使用状态
    public void ShownWeapon()
    {
        // Resets only when the crosshair is not recovering, so aiming again right after firing
        // continues the recoil sequence and keeps the expanded crosshair.
        if (ui_aim_range_shrink_time_left <= 0)//枪械还没开火，还原准备数据
        {
            recoil_phase = 1;
            recoil_index = 0;
            ui_aim_range_shrink_from = ui_aim_range_base;
            _ui_aim_range_now = ui_aim_range_base;
            ui_aim_range_shrink_time_total = 0;
            ui_aim_range_shrink_time_left = -1;
        }

        // The aim state is forced to none and announced below, so Update's next change check
        // starts from a known value.
        aim_enemy_state = AIM_ENEMY_STATE_NONE;
       
        // Sniper weapons use the sniper camera speed cap; every other type uses the automatic one.
        if (isSniperWeapon)
        {
            //狙击枪的瞄准镜状态下调整摄像机速度
            ownerPlayer.playerCamera.SetMaxSpeed(PlayerCamera.maxSniperSpeed);
        }
        else
        {
            //瞄准镜状态下调整摄像机速度
            ownerPlayer.playerCamera.SetMaxSpeed(PlayerCamera.maxAutoSpeed);
        }

        //调整摄像机，移动武器位置以及调整FOV
        ownerPlayer.playerCamera.SetWeaponCameraParam(advanceOnShown, fovOnShown, timeOnShown);

        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnCrossEnemy(this, WeaponBattle.AIM_ENEMY_STATE_NONE);
            m_UIMain_Gun_Base.OnSightChanged();
        }
        UIHelper.SendMsgToUI("UIMain", "OnCrossEnemy", WeaponBattle.AIM_ENEMY_STATE_NONE);

        if (isSniperWeapon)
        {
            // The owner's model is hidden while a sniper weapon is shown; HidenWeapon shows it
            // again.
            ownerPlayer.SetVisible(false, HidePlayerReason.SniperAim);
        }   

        if (m_UIMain_Gun_Base != null)
        {
            m_UIMain_Gun_Base.OnShown();
        }      
    }

    //1.表示不可射击因为射击过快末到时间
    //0.表示可以射击
    //-1.表示必须换弹
    #region 武器射击相关逻辑
    public int CanFireState()
    {
        // Return codes: 1 means wait, 0 means the weapon can fire, -1 means it must reload. An
        // empty clip first waits out a short delay after the last shot. For example, a sniper
        // emptied at t = 10 s reports 1 until 10.5 s and -1 after that.
        if (clip_count == 0)//弹匣打空了
        {
            float mustReloadDelay = DEFAULT_MUST_RELOAD_DELAY;
            if(isSniperWeapon)
                mustReloadDelay = SNIPER_MUST_RELOAD_DELAY;
            if (RealTime() < last_shoot_time + mustReloadDelay)
                return 1;
            return -1;
        }
        // With rounds left only the fire interval matters: with shoot_interval 0.2 and the last
        // shot at 10 s, this returns 1 until 10.2 s and 0 after that.
        if (RealTime() < last_shoot_time + shoot_interval)//机枪，射击间隔时间
        {
            return 1;
        }
        return 0;
    }

    //AI射击相关逻辑
    public void Fire_AI(int uniqueid, Vector3 fire_position, Vector3 target_position)
    {
        // AI shots change neither clip_count nor last_shoot_time; only the turn counter read by
        // Fire_End goes up.
        m_fire_count_on_this_turn++;

        // Shotgun: one ray goes straight at the target, plus six rays aimed at random points on a
        // sphere around the spot fireRange away. For example, radius 10 at fireRange 100 tilts
        // each pellet about 5.7 degrees. The radius defaults to 10 when phase 1 is empty.
        if (sub_type == 2)//霰弹枪射击模式
        {
            Vector3 first_raycast_direction = (target_position - fire_position).normalized;
            CheckRaycastHit_RTBattle(uniqueid, fire_position, first_raycast_direction);//射击射击射线
            float shot_gun_shoot_random_range = 10f;
            if (recoil_phase1.Count > 0)
            {
                shot_gun_shoot_random_range = recoil_phase1[0].shoot_at_random_range * (1f - attr_accurate);
            }
            Vector3 shot_gun_target_position = fire_position + first_raycast_direction * fireRange;
            for (int i = 0; i < 6; ++i)
            {
                Vector3 shot_gun_shoot_position = shot_gun_target_position + UnityEngine.Random.onUnitSphere * shot_gun_shoot_random_range;
                Vector3 shot_gun_raycast_direction = (shot_gun_shoot_position - fire_position).normalized;
                CheckRaycastHit_RTBattle(uniqueid, fire_position, shot_gun_raycast_direction);
            }
        }
        else
        {
            CheckRaycastHit_RTBattle(uniqueid, fire_position, (target_position - fire_position).normalized);
        }
        PlayWeaponSound(WeaponAudioIndex.WEAPON_AUDIO_FIRE);
    }

    //玩家射击相关逻辑
    public void Fire_Player()
    {
        // The check uses strict greater-than. A call inside the interval fires no shot, but still
        // notifies the UI through OnFire below.
        if (RealTime() > last_shoot_time + shoot_interval)
        {
            last_shoot_time = RealTime();
            m_fire_count_on_this_turn++;

            if (m_IsMaxArmor == false)
            {
                // One round per call, however many rays the shot traces.
                clip_count = clip_count - 1;
            }

            //当次后座力配置
            C_ShootRecoil recoil_config = GetRecoilConfig();
            //射击导致准心抖动一小段随机的值
            float rate_accurate = 1f - attr_recoil;
            // The entry is read before tracing. The rays below step recoil_index through
            // OnPlayerFire, so the next shot reads the next entry.
            Vector3 shoot_at_offset = ownerPlayer.playerCamera.transform.TransformVector(recoil_config.shoot_at_offset * rate_accurate);

            //计算调整后的分散量
            float randomSpreadRange = 1.0f - attr_accurate;
            //瞄准镜的抖动
            ui_aim_range_shrink_from = ui_aim_range_base + recoil_config.ui_aim_range_expand * randomSpreadRange;
            // The crosshair jumps to base + expand * (1 - attr_accurate), and Update shrinks it
            // back over recover_time * (1 - attr_accurate). For example, base 10, expand 6 and
            // accurate 0.5 give 13. A recover time of 0 leaves the countdown idle, so the value
            // stays until a hide or show resets it.
            _ui_aim_range_now = ui_aim_range_shrink_from;
            ui_aim_range_shrink_time_total = recoil_config.ui_aim_expand_recover_time * randomSpreadRange;
            ui_aim_range_shrink_time_left = ui_aim_range_shrink_time_total;
            
            Ray ray = ownerPlayer.playerCamera.ScreenCenterRay();
            // Every branch aims from the camera through the screen centre, shifted by
            // shoot_at_offset at fireRange. Automatic, shotgun and heavy weapons add random
            // spread, and the laser also turns on its beam.
            if (sub_type == 1)//自动步枪
            {
                //获取摄像机位置与屏幕中心射线方向
                Vector3 camera_pos = ray.origin;
                Vector3 target_pos = camera_pos + ray.direction * fireRange + shoot_at_offset;
                Vector3 raycast_direction = (target_pos - camera_pos).normalized;
                
                //若射击目标范围是有偏移的，则进行该计算
                if (recoil_config.shoot_at_random_range > 0)
                {
                    // onUnitSphere returns a point on the sphere's surface, so each bullet moves
                    // by exactly the scaled radius, in a random direction.
                    Vector3 bullet_target_pos = target_pos + UnityEngine.Random.onUnitSphere * recoil_config.shoot_at_random_range * randomSpreadRange;
                    raycast_direction = (bullet_target_pos - camera_pos).normalized;
                }

                if (!GameMode.IsPVP)
                {
                    CheckRaycastHit_Normal(camera_pos, raycast_direction);
                }
                else
                {
                    CheckRaycastHit_RTBattle(RTData.Instance.playerUniqueId, camera_pos, raycast_direction);
                }
            }
            else if (sub_type == 0)//狙击枪
            {
                //获取摄像机位置与屏幕中心射线方向
                Vector3 camera_pos = ray.origin;
                Vector3 target_pos = camera_pos + ray.direction * fireRange + shoot_at_offset;
                Vector3 raycast_direction = (target_pos - camera_pos).normalized;

                // Sniper shots get no random spread, only the recoil offset.
                if (!GameMode.IsPVP)
                {
                    CheckRaycastHit_Normal(camera_pos, raycast_direction);
                }
                else
                {
                    CheckRaycastHit_RTBattle(RTData.Instance.playerUniqueId, camera_pos, raycast_direction);
                }
            }
            else if (sub_type == 2)//霰弹枪
            {
                //获取摄像机位置与屏幕中心射线方向
                Vector3 camera_pos = ray.origin;
                Vector3 target_pos = camera_pos + ray.direction * fireRange + shoot_at_offset;
                Vector3 raycast_direction = (target_pos - camera_pos).normalized;

                if (!GameMode.IsPVP)
                {
                    CheckRaycastHit_Normal(camera_pos, raycast_direction);
                }
                else
                {
                    CheckRaycastHit_RTBattle(RTData.Instance.playerUniqueId, camera_pos, raycast_direction);
                }

                //射击6个射线，并处理
                for (int i = 0; i < 6; ++i)
                {
                    // With no configured spread, the six extra rays reuse the centre direction.
                    if (recoil_config.shoot_at_random_range > 0)
                    {
                        Vector3 shot_gun_shoot_position = target_pos + UnityEngine.Random.onUnitSphere * recoil_config.shoot_at_random_range * randomSpreadRange;
                        raycast_direction = (shot_gun_shoot_position - camera_pos).normalized;
                    }
                    if (!GameMode.IsPVP)
                    {
                        CheckRaycastHit_Normal(camera_pos, raycast_direction);
                    }
                    else
                    {
                        CheckRaycastHit_RTBattle(RTData.Instance.playerUniqueId, camera_pos, raycast_direction);
                    }
                }
            }
            else if (sub_type == 3)//重型武器
            {
                //获取摄像机位置与屏幕中心射线方向
                Vector3 camera_pos = ray.origin;
                Vector3 target_pos = camera_pos + ray.direction * fireRange + shoot_at_offset;
                Vector3 raycast_direction = (target_pos - camera_pos).normalized;

                //其他情况，射击准心有偏差，则射击射线有点偏移
                if (recoil_config.shoot_at_random_range > 0)
                {
                    Vector3 bullet_target_pos = target_pos + UnityEngine.Random.onUnitSphere * recoil_config.shoot_at_random_range * randomSpreadRange;
                    raycast_direction = (bullet_target_pos - camera_pos).normalized;
                }

                //射击射线
                if (!GameMode.IsPVP)
                {
                    CheckRaycastHit_Normal(camera_pos, raycast_direction);
                }
                else
                {
                    CheckRaycastHit_RTBattle(RTData.Instance.playerUniqueId, camera_pos, raycast_direction);
                }
            }
            else if (sub_type == 4)
            {
                // Turns on the beam that Update redraws each frame until Fire_End.
                m_CanLaser = true;

                //获取摄像机位置与屏幕中心射线方向
                Vector3 camera_pos = ray.origin;
                Vector3 target_pos = camera_pos + ray.direction * fireRange + shoot_at_offset;
                Vector3 raycast_direction = (target_pos - camera_pos).normalized;

                if (!GameMode.IsPVP)
                {
                    CheckRaycastHit_Normal(camera_pos, raycast_direction);
                }
                else
                {
                    CheckRaycastHit_RTBattle(RTData.Instance.playerUniqueId, camera_pos, raycast_direction);
                }
            }
            //音频处理
            PlayWeaponSound(WeaponAudioIndex.WEAPON_AUDIO_FIRE);

            //开火特效处理
            if (fireEffectPrefab != null)
            {
                // The muzzle effect is parented to firePoint and then given a world rotation
                // facing opposite to firePoint.forward.
                GameObject vEffect = Instantiate(fireEffectPrefab) as GameObject;
                vEffect.transform.parent = firePoint;
                vEffect.transform.localPosition = Vector3.zero;
                vEffect.transform.localScale = Vector3.one;
                vEffect.transform.localRotation = Quaternion.identity;
                vEffect.transform.rotation = Quaternion.LookRotation(-firePoint.forward);
            }
        }

        // OnFire reaches the UI on every call, including calls that the interval check turned
        // away.
        if (m_UIMain_Gun_Base != null)
	    {
            m_UIMain_Gun_Base.OnFire();
	    }
    }

    public bool Fire_End()
    {
        // Reports whether any shot happened since the previous call, then resets the count.
        bool bRet = m_fire_count_on_this_turn > 0;
        if (isLaserWeapon)
        {
            if (m_LBSystem != null)
            {
                UIHelper.SetVisible(m_LBSystem.gameObject, false);
            }

            // Destroys every child of firePoint, which removes the laser beam object and any
            // muzzle effects still attached there; the beam is created again on the next laser
            // shot.
            for (int i = firePoint.childCount - 1; i >= 0; --i)
            {
                Destroy(firePoint.GetChild(i).gameObject);
            }
            m_CanLaser = false;
        }

        m_fire_count_on_this_turn = 0;
        return bRet;
    }

    //Dummy射击
    public void Dummy_FireBullet(Vector3 endPoint, float fireRange, bool beHitPlayer)
    {
        // Visual and sound only: a muzzle effect and the fire sound, with no ray and no damage.
        if (fireEffectPrefab != null)
        {
            GameObject vEffect = Instantiate(fireEffectPrefab) as GameObject;
            vEffect.transform.parent = firePoint;
            vEffect.transform.localPosition = Vector3.zero;
            vEffect.transform.localScale = Vector3.one;
            vEffect.transform.localRotation = Quaternion.identity;
            vEffect.transform.rotation = Quaternion.LookRotation(-firePoint.forward);
        }
        PlayWeaponSound(WeaponAudioIndex.WEAPON_AUDIO_FIRE);
     }

    //Dummy终结射击
    public void FinalProjectile(Vector3 endPoint)
    {
        // Same launch as the single-player final blow, but flagged is_pvp and followed by the
        // camera of PlayerController.Instance rather than of ownerPlayer.
        if (finalProjectilePrefab != null)
        {
            finalProjectilePrefab.SetActive(true);
            finalProjectilePrefab.transform.rotation = Quaternion.LookRotation(endPoint - firePoint.position);
            finalProjectilePrefab.transform.position = firePoint.position + finalProjectilePrefab.transform.forward;
            FinalProjectile fp = finalProjectilePrefab.GetComponent<FinalProjectile>();
            fp.distance = (endPoint - finalProjectilePrefab.transform.position).magnitude;
            fp.is_pvp = true;

            PlayerController.Instance.playerCamera.FollowFinalProjectile(fp);
        }
    }

    //Dummy射击激光
    public void Dummy_FireLaser(Vector3 endPoint, bool is_need_transition)
    {
        // Non-laser weapons ignore this call entirely.
        if (isLaserWeapon == false)
            return;

        if (fireEffectPrefab != null)
        {
            GameObject vEffect = Instantiate(fireEffectPrefab) as GameObject;
            vEffect.transform.parent = firePoint;
            vEffect.transform.localPosition = Vector3.zero;
            vEffect.transform.localScale = Vector3.one;
            vEffect.transform.localRotation = Quaternion.identity;
            vEffect.transform.rotation = Quaternion.LookRotation(-firePoint.forward);
        }

        m_CanLaser = true;
        //射击激光图像进行处理 
        if (m_LBSystem == null)
        {
            // Creates the beam on first use in the same way as Update does, and the next step
            // always makes it visible.
            GameObject laserBeams = Instantiate(m_LaserBeams) as GameObject;
            laserBeams.transform.parent = firePoint;
            laserBeams.transform.localPosition = Vector3.zero;
            laserBeams.transform.localScale = Vector3.one;

            m_LBSystem = laserBeams.GetComponent<LaserBeamsSystem>();
            m_LBSystem.StarPoint = firePoint;
            m_LBSystem.fireRange = fireRange;
        }
        UIHelper.SetVisible(m_LBSystem.gameObject, true);

        // is_need_transition selects the beam's transition call instead of the direct one.
        if (is_need_transition)
        {
            m_LBSystem.ShotLaserBeams_Transition(endPoint);
        }
        else
        {
            m_LBSystem.ShotLaserBeams(endPoint);
        }

        PlayWeaponSound(WeaponAudioIndex.WEAPON_AUDIO_FIRE);
    }
    #endregion
}
