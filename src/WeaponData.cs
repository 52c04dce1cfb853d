/*
 * Represents one owned weapon. Oid and the template id identify it, and the advance and star
 * levels are its changeable progress. Stats are looked up each time from the item template through
 * Item, so nothing is cached here. GetAttr adds the base, advance and star contributions for one
 * attribute. GetAttrsForUI collects the eight combat attributes through it, and weaponScore
 * weights that set by the factors for the weapon's subtype. Clone gives a memberwise copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LS;

//这是武器base和当前强化战力的数据结构（跟服务器数据结构必须保证一致）
[Serializable]
public class WeaponData : ICloneable
{
    //背包中的数据
    public readonly int Oid;
    public readonly int itemTemplateID;
    public UInt32 weaponAdvanceLv;
    public UInt32 weaponStarLv;

    protected WeaponData()
    {

    }


	public WeaponData(int oid, int templateid)
	{
		weaponAdvanceLv = 0;
		weaponStarLv = 0;
        Oid = oid;
        itemTemplateID = templateid;
    }

    //取武器品质
    public int weaponQualityLv { get { return itemTemplate.quality; } }
    //取武器子类型
    public int subtype { get { return itemTemplate.subType; } }
    /// <summary>
    /// Returns -1 when the module's Equipped collection holds this Oid, otherwise 0.
    /// </summary>
    public int heroid { get { return LSWeaponModule.Inst.Equipped.Contains(Oid) ? -1 : 0; } }
    public int weaponID { get { return itemTemplate.linkID; } }
    public ItemTemplate itemTemplate { get { return Item.GetItemTemplate(itemTemplateID); } }

    /// <summary>
    /// 武器评分 = 各个属性*系数后相加
    /// </summary>
    public UInt32 weaponScore
    {
        get
        {
            // Throws KeyNotFoundException if the subtype has no factor table, or if that table
            // lacks any of the eight attribute keys used below.
            Dictionary<int, double> factors = LSWeaponModule.GunTypePropertyFightPowerFactors[subtype];
            double power = GetAttrsForUI().Select(prop=>
            {
                if (prop.Key == (int)EffectConfig.TYPE.reloadSpeed)
                {
                    return prop.Value * factors[prop.Key];
                }
                else
                {
                    //其它类型:属性*战力系数
                    return prop.Value * factors[prop.Key];
                }
            }).Sum();

            // The cast drops the fraction, so a weighted sum of 123.9 becomes 123.
            return (uint)power;
        }
    }


    //以下属性内部取值
    public int firePower { get { return GetAttr((int)EffectConfig.TYPE.powerR); } } //当前枪械火力   
    public int criticalHit { get { return GetAttr((int)EffectConfig.TYPE.critical); } } //当前枪械暴击 
    public int fireSpeed { get { return GetAttr((int)EffectConfig.TYPE.bulletSpeed); } } //当前枪械火速  
    public int clipCapacity { get { return GetAttr((int)EffectConfig.TYPE.ammoCount); } } //当前枪械弹夹   
    public int penetration { get { return GetAttr((int)EffectConfig.TYPE.pierce); } }//当前枪械穿透 
    public int reload_time { get { return GetAttr((int)EffectConfig.TYPE.reloadSpeed); } }   //当前装弹速度
    public int accurate { get { return GetAttr((int)EffectConfig.TYPE.firePrecise); } }       //当前枪械精准 
    public int recoil { get { return GetAttr((int)EffectConfig.TYPE.recoil); } }              //当前枪械后坐力

    /// <summary>
    /// 下一级的升星需求
    /// </summary>
    public Dictionary<int, int> StarUpRequrirements
    {
        get
        {
			int weaponDust;
			int weaponCount;

			// The star requirement is read from the current star level and describes the next step
			// up.
			Item.GetStarUp_Config(itemTemplate, (int)weaponStarLv, out weaponDust, out weaponCount);

			Dictionary<int, int> StarUpRequrirements = new Dictionary<int, int>();
			// The dust amount is stored under the Golds key and the copy count under the Weapon
			// key, so callers read each cost by those reward types.
			StarUpRequrirements.Add((int)CItemReward.EType.Golds, weaponDust);
			StarUpRequrirements.Add((int)CItemReward.EType.Weapon, weaponCount);

			return StarUpRequrirements;
        }
    }

    /// <summary>
    /// Like StarUpRequrirements, this is keyed by the current advance level and builds a new lookup
    /// on every access.
    /// </summary>
    public Dictionary<int, int> AdvanceUpRequirements { get { return Item.GetAdvanceUpRequirements(itemTemplate, (int)weaponAdvanceLv); } }
    public bool CanAdvanceUp { get { return PlayerInfo_Weapon.CanAdvanceUp(this); } }
    public bool CanStarUp { get { return PlayerInfo_Weapon.CanStarUp(this); } }
    public int MaxAdvanceRank { get { return Item.MaxAdvanceLevel(itemTemplate.advanceup); } }
    public int MaxStarLv { get { return Item.MaxStarLevel(itemTemplate.starup); } }

    /// <summary>
    /// 下一级进阶的钻石消耗数
    /// </summary>
    public int AdvanceUpDiamond { get { return Item.GetAdvanceUp_Diamonds(itemTemplate, (int)weaponAdvanceLv, (int)weaponAdvanceLv + 1); } }

    /// <summary>
    /// 下一级升星消耗的钻石数
    /// </summary>
    public int StarUpDiamond { get { return Item.GetStarUpDiamonds(itemTemplate, (int)weaponStarLv + 1); } }

    public Dictionary<int, int> GetAttrsForUI()
    {
        // The capacity of 8 matches the eight attributes written below.
        Dictionary<int, int> attrValues = new Dictionary<int, int>(8);
        attrValues[(int)EffectConfig.TYPE.powerR] = firePower;
        attrValues[(int)EffectConfig.TYPE.critical] = criticalHit;
        attrValues[(int)EffectConfig.TYPE.bulletSpeed] = fireSpeed;
        attrValues[(int)EffectConfig.TYPE.ammoCount] = clipCapacity;
        attrValues[(int)EffectConfig.TYPE.pierce] = penetration;
        attrValues[(int)EffectConfig.TYPE.reloadSpeed] = reload_time;
        attrValues[(int)EffectConfig.TYPE.firePrecise] = accurate;
        attrValues[(int)EffectConfig.TYPE.recoil] = recoil;
        return attrValues;
    }


	/// <summary>
	/// 武器当前的基本属性，进阶和升星后的属性
	/// </summary>
	public int GetAttr(int attrType, int? advance = null, int? star = null)
	{
		// A null argument falls back to the weapon's own level. This lets a caller preview a stat
		// at another level, for example star: (int)weaponStarLv + 1, without changing the weapon.
		int advance_level = advance ?? (int)weaponAdvanceLv;
		int star_level = star ?? (int)weaponStarLv;

		ItemTemplate itemT;
		Item.GetItemTemplate(itemTemplateID, out itemT);

		//基础属性
		int base_value = itemT.AttrValue(attrType);

		//进阶属性
		Hashtable adv_attr = Item.GetAdvanceUp_Attrs(itemT, advance_level);

		// An attribute missing from the advance table adds 0. The stored value is unboxed as int,
		// so a value of any other boxed type throws InvalidCastException.
		int adv_value = adv_attr.ContainsKey(attrType) ? (int)adv_attr[attrType] : 0;

		//升星属性
		Hashtable star_attr = Item.GetStarUp_Attr(itemT, star_level);

		int star_value = star_attr.ContainsKey(attrType) ? (int)star_attr[attrType] : 0;

		// For example, base 100 plus advance 20 plus star 15 returns 135.
		return base_value + adv_value + star_value;
	}

	public object Clone()
	{
		// Every field is a value type, so the copy's levels can change without touching the
		// original.
		return MemberwiseClone();
	}
}
