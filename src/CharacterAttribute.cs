/*
 * Holds a character's health and combat stats, computes damage and critical-hit chance, and
 * reports health changes. An object tagged "Player" gets level-based stats plus armor in Awake and
 * reports HP percentages to GameManager; other objects get SendMessage notifications instead. The
 * RTBattle methods overwrite current and maximum HP with the values they receive. Revive(int)
 * moves stacking damage and max-HP buffs from one tier to the next.
 */
using UnityEngine;
using GameToolsOperator;

public class CharacterAttribute : MonoBehaviour
{
    /// <summary>
    /// 血量
    /// </summary>
    [HideInInspector]
    public float healPoint;

    /// <summary>
    /// Effective maximum is the base times the revive rate. Example: 100 × 1.2 = 120. Changing the
    /// base does not rescale healPoint.
    /// </summary>
    public float maxHealPoint
    {
        get { return maxHealPointOri * _maxHealPointRate; } 
    }

    /// <summary>
    /// 最大血量
    /// </summary>
    [HideInInspector]
    public float maxHealPointOri = 100.0f;

    /// <summary>
    /// Changed only by Revive(int), as is _damageRate.
    /// </summary>
    private float _maxHealPointRate = 1.0f;

    [HideInInspector]
    public int attack;

    [HideInInspector]
    public int penetration;

    [HideInInspector]
    public int criticalHit;

    [HideInInspector]
    public int defence;

    [HideInInspector]
    public float damageRate
    {
        get { return _damageRate; }
    }

    private float _damageRate = 1.0f;
    
    [HideInInspector]
    public bool invincible;

    [HideInInspector]
    public bool allow_die = true;

	/// <summary>
	/// Stays -1 on non-player objects unless set elsewhere; Awake sets it for the player.
	/// </summary>
	public int entity_level = -1;

	public string entitly_name = string.Empty;

	private UIMonsterHeadTopSign topSign;

    protected virtual void Awake()
    {
		topSign = GetComponent<UIMonsterHeadTopSign> ();

        // Armor is added before healPoint is filled, so the player starts at the armored maximum.
        if (this.gameObject.tag == "Player")
        {
			entity_level = PlayerInfo.level;
			EntityAttrData.InitHeroAttr( entity_level, this);

            //角色基础属性加上角色装配装甲的属性
            if (PlayerInfo_Armor.isInit)
            {
                this.defence += PlayerInfo_Armor.armorAddition.defence;
                this.maxHealPointOri += PlayerInfo_Armor.armorAddition.health;
            }

            this.healPoint = this.maxHealPoint;
         
        }
    }

    void Start()
    {
        if (this.gameObject.tag == "Player")
        {
            // Start runs after every Awake, so healPoint is already full when 100% is reported.
            GameManager.Instance.OnHeroHPPercentageChange(100);
        }
    }
    /// <summary>
    /// 通过两个角色的属性算出对方所受的伤害值
    /// </summary>
    /// <param name="info"></param>
    /// <param name="defender_defence"></param>
    /// <returns></returns>
    public static float CalculateDamage(AttackInfo info, int defender_defence)
    {
        // Only the attacker's damageRate scales the result.
        return CalculateDamage(info.char_attr.attack, info.char_attr.penetration, defender_defence) * info.char_attr.damageRate;
    }

    public static float CalculateDamage(int attacker_attack, int attacker_penetration, int defender_defence)
    {
        int defence = defender_defence;
        // Penetration is read in units of 1/100000. Example: attack 500, penetration 20000,
        // defence 400 gives defence (int)(400 × 0.8) = 320 and base damage ceil(50000/320) = 157.
        // Because 500 > 320, the extra term is ceil(180^1.01) = 190, for 347 in all. Penetration
        // of 100000 or more would give 0 or less, which the floor of 1 below keeps from dividing
        // by zero.
        defence = (int)(defence * ( 1 - attacker_penetration / 100000.0f));
        if (defence < 1)
        {
            defence = 1;
        }

        int round_damage = Mathf.CeilToInt(100f * attacker_attack / defence );
        int critical_damage = 0;

        if (attacker_attack > defence)
        {
            critical_damage = Mathf.CeilToInt(Mathf.Pow((attacker_attack - defence), 1.01f)); 
        }
        return round_damage + critical_damage;
    }

    /// <summary>
    /// 是否已致命一击
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public virtual bool IsCriticalHitToMonster(AttackInfo info)
    {
        // The chance starts at 10 and is clamped to 10–50. Random.Range(0, 100) returns 0–99 and
        // the test is <=, so val 25 (criticalHit 15000) succeeds for 26 of 100 values.
        float val = 10 + info.char_attr.criticalHit / 1000.0f;
        val = Mathf.Clamp(val, 10f, 50f);
        return (Random.Range(0, 100) <= (int)val);
    }

    /// <summary>
    /// 受到伤害，返回是否存活
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public virtual bool ApplyDamage(float damage)
    {
        // Negative damage and invincible targets leave HP unchanged, but the notifications below
        // are still sent. HP never goes below 0.
        if (damage >= 0 && !this.invincible)
        {
            this.healPoint = (this.healPoint > damage ? (this.healPoint - damage) : 0);
        }
        
        if (this.gameObject.tag == "Player")
        {
            GameManager.Instance.OnHeroHPPercentageChange((int)(100 * this.healPoint / this.maxHealPoint));
        }
        else
        {
            this.gameObject.SendMessage("OnBeAttacked", SendMessageOptions.DontRequireReceiver);
        }

        // A character that may not die is put back to 1 HP, so the method returns true.
        if (this.allow_die == false && this.isAlive == false)
        {
            this.healPoint = 1;
        }

        return (this.healPoint > 0);
    }

    public bool isMaxHealthPoint
    {
        get
        {
            return this.healPoint >= this.maxHealPoint;
        }
    }

    public bool isAlive
    {
        get
        {
            return this.healPoint > 0;
        }
    }

    public void ApplyHeal_ByRate(int hp_rate)
    {
        // Example: max 200 and rate 25 add 50 HP, capped at the maximum.
        float val = this.maxHealPoint * hp_rate / 100.0f;
        this.healPoint = (this.healPoint + val < this.maxHealPoint ? this.healPoint + val : this.maxHealPoint);

        if (this.gameObject.tag == "Player")
        {
            GameManager.Instance.OnHeroHPPercentageChange((int)(100 * this.healPoint / this.maxHealPoint));
            UIHelper.SendMsgToUI("UIMain", "RefreshBloodStripe");
        }
        else
        {
            this.gameObject.SendMessage("OnHeal", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 大乱斗加血操作
    /// </summary>
    /// <param name="hp_cur"></param>
    /// <param name="hp_max"></param>
    public void ApplyHeal_RTBattle(int hp_cur, int hp_max, bool is_player)
    {
        // The base maximum is overwritten, but the effective maximum still includes the revive
        // rate.
        this.healPoint = hp_cur;
        this.maxHealPointOri = hp_max;

        //如果装备了急救包
        SkillLevelInfo info;
        // The heal effect appears only when GetSkillLevelInfo finds an entry for these skill ids;
        // the info is then treated as FirstAidKitInfo.
        if (PlayerInfo_Skill.GetSkillLevelInfo(2,1,out info))
        {
            //加血特效
            FirstAidKitInfo info_baofubi = (FirstAidKitInfo)info;
            // The name passed to the asset loader starts just past the last '/' of the prefab
            // path.
            string fileNameParticleNoWithMaoHao = GameStringOperator.getSubstringValue(info_baofubi.effectPrefabPath, info_baofubi.effectPrefabPath.LastIndexOf("/") + 1);
            GameObject obj = AssetUpdateManager<GameObject>.instance.StartLoadAsset(GameResConfig.instance.assetFoldList[3], info_baofubi.effectPrefabPath,
                fileNameParticleNoWithMaoHao);
            
            // The prefab asset is unloaded right after instantiation. The copy is attached at this
            // object's origin and destroyed after 2 seconds.
            GameObject gameObjDroped = Instantiate(obj) as GameObject;
            
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(info_baofubi.effectPrefabPath, fileNameParticleNoWithMaoHao, null, UnloadStyleMode.ForceFalse);



            if (gameObjDroped != null)
            {
                gameObjDroped.transform.parent = this.transform;
                gameObjDroped.transform.localPosition = Vector3.zero;
                Destroy(gameObjDroped, 2f);
            }
        }
        
        if (is_player)
        {
            GameManager.Instance.OnHeroHPPercentageChange((int)(100 * this.healPoint / this.maxHealPoint));
            UIHelper.SendMsgToUI("UIMain", "RefreshBloodStripe");
        }
        else
        {
            this.gameObject.SendMessage("OnHeal", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// 大乱斗减血操作
    /// </summary>
    /// <param name="hp_cur"></param>
    /// <param name="hp_max"></param>
    /// <returns></returns>
    public bool ApplyDamage_RTBattle(int hp_cur, int hp_max, bool is_player)
    {
        this.healPoint = hp_cur;
        this.maxHealPointOri = hp_max;
        
        // Unlike healing, the player case only refreshes the blood stripe and does not report a
        // percentage.
        if (is_player)
        {
            UIHelper.SendMsgToUI("UIMain", "RefreshBloodStripe");
        }
        else
        {
            this.gameObject.SendMessage("OnBeAttacked", SendMessageOptions.DontRequireReceiver);
        }
        return (this.healPoint > 0);
    }

    public void ResetPlayerAttrs(PlayerController player)
    {
        // Attack, penetration and critical-hit values come from the current weapon's data,
        // truncated to int; defence is left unchanged.
        WeaponBattle currentWeapon = player.currentWeapon;
        WeaponData wdata;
        PlayerInfo.GetWeaponData(currentWeapon.weapon_instance_id, out wdata);
        this.attack = (int)(wdata.firePower);
        this.penetration = (int)(wdata.penetration);
        this.criticalHit = (int)(wdata.criticalHit);
    }

    /// <summary>
    /// 复活
    /// </summary>
    /// <param name="is_player">是否玩家角色</param>
    public void Revive(bool is_player, float maxHp)
    {
        // The effective maximum still includes the revive rate, so HP is filled to base times
        // rate.
        this.maxHealPointOri = maxHp;
        this.healPoint = maxHealPoint;
		if (is_player) {
			GameManager.Instance.OnHeroHPPercentageChange(100);
			UIHelper.SendMsgToUI ("UIMain", "RefreshBloodStripe");
		} else {
			gameObject.SendMessage ("OnRevive", SendMessageOptions.DontRequireReceiver);
		}
    }

    /// <summary>
    /// 复活（修正buff）
    /// </summary>
    /// <param name="aliveCount"></param>
    public void Revive(int aliveCount)
    {
        // The previous tier (count minus 1) is removed and the current tier added, so the rates
        // hold one tier only when counts rise by one per call. Example: a 10% tier 1 and a 25%
        // tier 2 give 1.10 after count 1, then 1.10 − 0.10 + 0.25 = 1.25 after count 2. The UI is
        // always updated as the player's.
        var lastAliveCount = aliveCount;
        var curAliveCount = aliveCount;
        //处理之前的buff
        var lastAliveInfo = lastAliveCount > 1 ? BattleAliveConfig.GetBattleAliveInfo(lastAliveCount - 1) : null;
        var curAliveInfo = BattleAliveConfig.GetBattleAliveInfo(curAliveCount);
        if (lastAliveInfo != null)
        {
            _damageRate -= lastAliveInfo.damage_up_percent / 100.0f; 
            _maxHealPointRate -= lastAliveInfo.hp_up_percent / 100.0f;
        }
        //处理当前的buff
        _damageRate += curAliveInfo.damage_up_percent / 100.0f;
        _maxHealPointRate += curAliveInfo.hp_up_percent / 100.0f;
        this.healPoint = maxHealPoint;
        GameManager.Instance.OnHeroHPPercentageChange(100);
        UIHelper.SendMsgToUI("UIMain", "RefreshBloodStripe");
    }
}
