/*
 * Gives the player a damage-absorbing shield with a fixed energy pool, plus pooled hit-flash
 * objects. ApplySkillInfo loads the resist, activation and break prefabs and remembers each one's
 * asset path. CastSkill spends a use, refills the pool and registers the component on the player's
 * damage receiver. From then on, ApplyDamage absorbs incoming damage and CreateResist shows a
 * flash at each hit position. Update counts down each resist's lifetime and then returns it to a
 * bounded cache or destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using GameToolsOperator;

public class EnergyShield : SkillComponent
{
    private int resistCacheSize;
    private GameObject resistPrefab;
    private GameObject shiledActivePrefab;
    private GameObject shiledBreakPrefab;
    private float energy;
    private float remainEnergy;
    /// <summary>
    /// Keyed by loaded prefab, so each Instantiate can rebuild the asset name from the stored path
    /// and release the load with UnLoad.
    /// </summary>
    private Dictionary<GameObject, string> assetNamePairs = new Dictionary<GameObject, string>(); // store load asset name pairs

    private PlayerDemageReceiver damageReceiver;

    /// <summary>
    /// Inactive resist objects kept for reuse, at most resistCacheSize of them; entries are taken
    /// from and added to the end of the list.
    /// </summary>
    List<ShieldResist> shieldResistCache;
    /// <summary>
    /// Resists currently shown, each counting down its own lifeTimeAccum in Update.
    /// </summary>
    List<ShieldResist> activeShieldResist;

    void Awake()
    {
        shieldResistCache = new List<ShieldResist>();
        activeShieldResist = new List<ShieldResist>();

        // If this is null, CastSkill spends the use but never arms the shield.
        damageReceiver = GetComponent<PlayerDemageReceiver>();
    }

    // The icon needs skillData, which SkillManager sets after Awake.
    protected override void Start()
    {
        UIHelper.SendMsgToUI("UIMain", "AddSkillIcon", this);
        base.Start();
    }

    public override void ApplySkillInfo(SkillLevelInfo skillInfo)
    {
        EnergyShieldInfo generic = (EnergyShieldInfo)skillInfo;
        resistCacheSize = generic.resistCacheSize;
        energy = generic.energy;
        remainEnergy = energy;
        if (!string.IsNullOrEmpty(generic.resistPrefabPath))
        {
            // getSubstringValue is given the index just past the last '/', so the asset name comes
            // from the path's final segment.
            string assetName = GameStringOperator.getSubstringValue(generic.resistPrefabPath, generic.resistPrefabPath.LastIndexOf("/") + 1);
            resistPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(
                SingletonClass<GameResConfig>.instance.assetFoldList[(int)LoadingGamePanel.E_LoadStep.effect],
                generic.resistPrefabPath, assetName);
            // A failed load returns at once, so the activation and break prefabs after it are not
            // loaded either.
            if (resistPrefab == null)
            {
                SingletonClass<LogDebugManager>.instance.LogListShowError(GameStringOperator.getFormatStringValue("File is None<{0}>", assetName));
                return;
            }

            assetNamePairs[resistPrefab] = generic.resistPrefabPath;
        }
        if (!string.IsNullOrEmpty(generic.activeEffectPrefabPath))
        {
            string assetName = GameStringOperator.getSubstringValue(generic.activeEffectPrefabPath, generic.activeEffectPrefabPath.LastIndexOf("/") + 1);
            shiledActivePrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(
                SingletonClass<GameResConfig>.instance.assetFoldList[(int)LoadingGamePanel.E_LoadStep.effect],
                generic.activeEffectPrefabPath, assetName);
            if (shiledActivePrefab == null)
            {
                SingletonClass<LogDebugManager>.instance.LogListShowError(GameStringOperator.getFormatStringValue("File is None<{0}>", assetName));
                return;
            }

            assetNamePairs[shiledActivePrefab] = generic.activeEffectPrefabPath;
        }

        if (!string.IsNullOrEmpty(generic.breakEffectPrefabPath))
        {
            string assetName = GameStringOperator.getSubstringValue(generic.breakEffectPrefabPath, generic.breakEffectPrefabPath.LastIndexOf("/") + 1);
            shiledBreakPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(
                SingletonClass<GameResConfig>.instance.assetFoldList[(int)LoadingGamePanel.E_LoadStep.effect],
                generic.breakEffectPrefabPath, assetName);
            if (shiledBreakPrefab == null)
            {
                SingletonClass<LogDebugManager>.instance.LogListShowError(GameStringOperator.getFormatStringValue("File is None<{0}>", assetName));
                return;
            }

            assetNamePairs[shiledBreakPrefab] = generic.breakEffectPrefabPath;
        }
    }

    public override bool CastSkill(int phase)
    {
        if (skillData != null)
        {
            // With no uses left nothing changes, yet the method still returns true because
            // skillData is set.
            if (GameManager.Instance.GetSkillLeftUseCount(skillData) > 0)
            {
                GameManager.Instance.AddSkillUsedCount(skillData.skillID);
                RefreshSkillIcon(1);

                if (damageReceiver != null)
                {
                    // The activation effect is parented to the player and destroyed after 2
                    // seconds.
                    CreateShieldEffect(shiledActivePrefab, 2);
                    damageReceiver.energyShield = this;
                    // Each cast refills the pool to full rather than adding to what remains.
                    remainEnergy = energy;
                    // updateIcon
                    if (icon != null && skillData != null)
                    {
                        icon.UpdateSkillValue(remainEnergy / energy);
                    }
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the part of the damage the shield does not absorb. For example, with 30 energy, 50
    /// damage returns 20 and empties the pool, while 10 damage returns 0 and leaves 20. Once the
    /// pool is empty, the full damage passes through.
    /// </summary>
    public float ApplyDamage(float damage)
    {
        if (remainEnergy > 0)
        {
            float ret = damage > remainEnergy ? (damage - remainEnergy) : 0;
            remainEnergy = remainEnergy > damage ? (remainEnergy - damage) : 0;
            // The break effect spawns only on the hit that empties the pool, since later calls
            // skip this block.
            if (remainEnergy <= 0)
            {
                CreateShieldEffect(shiledBreakPrefab, 2);
            }

            // updateIcon
            if (icon != null && skillData != null)
            {
                // SendMessage with DontRequireReceiver does nothing if the icon has no
                // UpdateSkillValue receiver.
                icon.SendMessage("UpdateSkillValue", remainEnergy / energy, SendMessageOptions.DontRequireReceiver);
            }
            return ret;
        }

        return damage;
    }

    void Update()
    {
        if (!GameManager.isPause)
        {
            // Iterating backward keeps RemoveAt from shifting entries not yet visited.
            for (int i = activeShieldResist.Count - 1; i >= 0; i--)
            {
                var resist = activeShieldResist[i];
                if (resist != null)
                {
                    resist.lifeTimeAccum -= Time.deltaTime;
                    if (resist.lifeTimeAccum < 0)
                    {
                        resist.gameObject.SetActive(false);
                        activeShieldResist.RemoveAt(i);
                        // Resists beyond resistCacheSize are destroyed, so the cache never exceeds
                        // that size.
                        if (shieldResistCache.Count < resistCacheSize)
                            shieldResistCache.Add(resist);
                        else
                            Destroy(resist.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing once the energy is spent. Reuses the last cached resist if there is one,
    /// otherwise instantiates a new one. Either way it is placed 2 units back along the hit
    /// direction and turned so its forward axis matches that direction.
    /// </summary>
    public void CreateResist(AttackInfo attackInfo)
    {
        if (remainEnergy > 0)
        {
            if (shieldResistCache.Count > 0)
            {
                var resist = shieldResistCache[shieldResistCache.Count - 1];
                if (resist != null)
                {
                    resist.gameObject.SetActive(true);
                    // Reused resists are parented to the player; freshly instantiated ones are
                    // left unparented.
                    resist.transform.parent = transform;
                    resist.transform.position = attackInfo.hitPosition - attackInfo.hitDirection * 2.0f;
                    resist.transform.rotation = Quaternion.FromToRotation(Vector3.forward, attackInfo.hitDirection);

                    activeShieldResist.Add(resist);
                    shieldResistCache.RemoveAt(shieldResistCache.Count - 1);
                }
            }
            else
            {
                if (resistPrefab != null)
                {
                    GameObject obj = Instantiate(resistPrefab, attackInfo.hitPosition - attackInfo.hitDirection * 2.0f, Quaternion.FromToRotation(Vector3.forward, attackInfo.hitDirection)) as GameObject;

                    // This lookup relies on ApplySkillInfo having stored the prefab's path; the
                    // load is released right after each instantiation.
                    string assetPathName = assetNamePairs[resistPrefab];
                    string assetName = GameStringOperator.getSubstringValue(assetPathName,assetPathName.LastIndexOf("/") + 1); 
                    SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(assetPathName, assetName, null, UnloadStyleMode.ForceFalse);

                    if (obj != null)
                    {
                        ShieldResist resist = obj.GetComponent<ShieldResist>();
                        if (resist != null)
                            activeShieldResist.Add(resist);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns a prefab as a child at the player's origin and destroys it after destroyTime seconds;
    /// a null prefab is ignored.
    /// </summary>
    void CreateShieldEffect(GameObject prefab, float destroyTime)
    {
        if (prefab != null)
        {
            GameObject obj = Instantiate(prefab) as GameObject;
            string assetPathName = assetNamePairs[prefab];
            string assetName = GameStringOperator.getSubstringValue(assetPathName,assetPathName.LastIndexOf("/") + 1); 
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(assetPathName, assetName, null, UnloadStyleMode.ForceFalse);

            if (obj != null)
            {
                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                Destroy(obj, destroyTime);
            }
        }
    }
}
