using System.Collections.Generic;
using System.Linq;

namespace LS
{
    /// <summary>
    /// The player's weapons by Oid and the equipped main and secondary weapon, saved with the
    /// other modules. The discount weapon lent for a battle (FakeWeapon, Oid -2) is never saved.
    /// </summary>
    public class LSWeaponModule : LSModuleBase, LSModuleDataBase
    {
        private static LSWeaponModule inst;

        /// <summary>
        /// One module per local server: a new server (a new run) gets a new module bound to its
        /// save.
        /// </summary>
        public static LSWeaponModule Inst
        {
            get
            {
                if (inst == null || inst.server != LocalServer.Inst)
                {
                    inst = new LSWeaponModule();
                }
                return inst;
            }
        }

        /// <summary>
        /// Fight-power weight of each weapon attribute, by weapon subtype (G_CONST.WEAPOM_ATTR_SCORE_RATE).
        /// </summary>
        public static readonly Dictionary<int, Dictionary<int, double>> GunTypePropertyFightPowerFactors =
            G_CONST.WEAPOM_ATTR_SCORE_RATE.ToDictionary(t => t.Key, t => t.Value.ToDictionary(a => a.Key, a => (double)a.Value));

        [System.NonSerialized]
        private LocalServer server;

        public Dictionary<int, WeaponData> Weapons = new Dictionary<int, WeaponData>();
        private int nextOid = 1;
        private int mainOid = G_CONST.INVALID_WEAPON_INSTANCE_ID;
        private int secondaryOid = G_CONST.INVALID_WEAPON_INSTANCE_ID;

        public WeaponData FakeWeapon { get; set; }

        private LSWeaponModule()
        {
            server = LocalServer.Inst;
            server.AddDocData(GetType().FullName, this);
        }

        public void OnInitModule()
        {
        }

        /// <summary>
        /// A new save starts with this weapon (the auto rifle) as its main weapon: the lobby's model
        /// and the battle both need one.
        /// </summary>
        public const int StarterWeaponTemplateID = 1002;

        public void OnInitDocData()
        {
            if (nextOid == 1)
            {
                AddWeapon(StarterWeaponTemplateID);
            }
        }

        public WeaponData MainWeapon
        {
            get { return GetWeapon(mainOid); }
            set { mainOid = value == null ? G_CONST.INVALID_WEAPON_INSTANCE_ID : value.Oid; Changed(); }
        }

        public WeaponData SecondaryWeapon
        {
            get { return GetWeapon(secondaryOid); }
            set { secondaryOid = value == null ? G_CONST.INVALID_WEAPON_INSTANCE_ID : value.Oid; Changed(); }
        }

        /// <summary>
        /// The Oids in the main and secondary slot; an empty slot is -1.
        /// </summary>
        public List<int> Equipped
        {
            get { return new List<int> { mainOid, secondaryOid }; }
        }

        public WeaponData GetWeapon(int oid)
        {
            WeaponData weapon;
            Weapons.TryGetValue(oid, out weapon);
            return weapon;
        }

        /// <summary>
        /// weaponId is the template's linkID.
        /// </summary>
        public bool HasWeapon(int weaponId)
        {
            return Weapons.Values.Any(w => w.weaponID == weaponId);
        }

        public bool HasWeaponByTemplateID(int itemTemplateID)
        {
            return Weapons.Values.Any(w => w.itemTemplateID == itemTemplateID);
        }

        /// <summary>
        /// Each weapon is owned once: a template already owned adds nothing and returns null. The
        /// first weapon goes into the empty main slot, the next into the empty secondary slot.
        /// </summary>
        public WeaponData AddWeapon(int itemTemplateID)
        {
            if (HasWeaponByTemplateID(itemTemplateID))
            {
                return null;
            }
            WeaponData weapon = new WeaponData(nextOid++, itemTemplateID);
            Weapons.Add(weapon.Oid, weapon);
            if (mainOid == G_CONST.INVALID_WEAPON_INSTANCE_ID)
            {
                mainOid = weapon.Oid;
            }
            else if (secondaryOid == G_CONST.INVALID_WEAPON_INSTANCE_ID)
            {
                secondaryOid = weapon.Oid;
            }
            Changed();
            return weapon;
        }

        /// <summary>
        /// Lends the discount weapon at the commodity's levels for the next battle.
        /// </summary>
        public void SetFake(ShopItemData_DiscountWeapon commodity)
        {
            WeaponData weapon = new WeaponData(G_CONST.FAKED_WEAPON_INSTANCE_ID, commodity.itemId);
            weapon.weaponAdvanceLv = (uint)commodity.advanceLevel;
            weapon.weaponStarLv = (uint)commodity.starLevel;
            FakeWeapon = weapon;
        }

        /// <summary>
        /// One star up. currencyType 0 pays the star-up requirements (gold and alloy), 1 pays
        /// StarUpDiamond diamonds. False, with nothing paid, at the top star or when short.
        /// </summary>
        public bool StarUp(int oid, int currencyType)
        {
            return LevelUp(oid, currencyType, true);
        }

        /// <summary>
        /// One advance rank up. currencyType 0 pays AdvanceUpRequirements, 1 pays AdvanceUpDiamond
        /// diamonds. False, with nothing paid, at the top rank or when short.
        /// </summary>
        public bool AdvanceUp(int oid, int currencyType)
        {
            return LevelUp(oid, currencyType, false);
        }

        private bool LevelUp(int oid, int currencyType, bool star)
        {
            WeaponData weapon = GetWeapon(oid);
            if (weapon == null || (star ? weapon.weaponStarLv >= weapon.MaxStarLv : weapon.weaponAdvanceLv >= weapon.MaxAdvanceRank))
            {
                return false;
            }
            Dictionary<int, int> costs = currencyType == 1 ? Diamonds(star ? weapon.StarUpDiamond : weapon.AdvanceUpDiamond)
                : star ? weapon.StarUpRequrirements : weapon.AdvanceUpRequirements;
            if (!Pay(costs, star ? G_CONST.LogReason.weaponStarUp : G_CONST.LogReason.weaponAdvanceUp))
            {
                return false;
            }
            if (star)
            {
                weapon.weaponStarLv++;
            }
            else
            {
                weapon.weaponAdvanceLv++;
            }
            Changed();
            return true;
        }

        /// <summary>
        /// Several advance ranks at once, up to targetLevel: currency_type 1 pays the diamonds for
        /// the whole step, otherwise the requirements of every rank passed are added up.
        /// </summary>
        public bool AdvanceUpTargetLevel(int oid, int targetLevel, int currency_type, int currency_param)
        {
            WeaponData weapon = GetWeapon(oid);
            if (weapon == null || targetLevel <= weapon.weaponAdvanceLv || targetLevel > weapon.MaxAdvanceRank)
            {
                return false;
            }
            int level = (int)weapon.weaponAdvanceLv;
            Dictionary<int, int> costs;
            if (currency_type == 1)
            {
                costs = Diamonds(Item.GetAdvanceUp_Diamonds(weapon.itemTemplate, level, targetLevel));
            }
            else
            {
                costs = new Dictionary<int, int>();
                for (int lv = level; lv < targetLevel; lv++)
                {
                    foreach (var cost in Item.GetAdvanceUpRequirements(weapon.itemTemplate, lv))
                    {
                        int sum;
                        costs.TryGetValue(cost.Key, out sum);
                        costs[cost.Key] = sum + cost.Value;
                    }
                }
            }
            if (!Pay(costs, G_CONST.LogReason.weaponQuickAdvanceUp))
            {
                return false;
            }
            weapon.weaponAdvanceLv = (uint)targetLevel;
            Changed();
            return true;
        }

        /// <summary>
        /// Swaps the main and secondary weapon; false when the secondary slot is empty.
        /// </summary>
        public bool SwitchHand()
        {
            if (secondaryOid == G_CONST.INVALID_WEAPON_INSTANCE_ID)
            {
                return false;
            }
            int oid = mainOid;
            mainOid = secondaryOid;
            secondaryOid = oid;
            Changed();
            return true;
        }

        /// <summary>
        /// target 0 is the main slot, 1 the secondary. A weapon already in the other slot swaps
        /// places with this slot's weapon.
        /// </summary>
        public void SetEquippedWeapon(int target, WeaponData weapon)
        {
            if (target == 0)
            {
                if (secondaryOid == weapon.Oid)
                {
                    secondaryOid = mainOid;
                }
                mainOid = weapon.Oid;
            }
            else
            {
                if (mainOid == weapon.Oid)
                {
                    mainOid = secondaryOid;
                }
                secondaryOid = weapon.Oid;
            }
            Changed();
        }

        /// <summary>
        /// The paid one-key upgrade: top advance rank and top star at once, nothing more to pay.
        /// </summary>
        public void FullUpgrade(int oid, object recept)
        {
            WeaponData weapon = GetWeapon(oid);
            weapon.weaponAdvanceLv = (uint)weapon.MaxAdvanceRank;
            weapon.weaponStarLv = (uint)weapon.MaxStarLv;
            Changed();
        }

        private static Dictionary<int, int> Diamonds(int number)
        {
            return new Dictionary<int, int> { { G_CONST.ITEM_TEMPLATE_ID_DIALMOND, number } };
        }

        private static bool Pay(Dictionary<int, int> costs, G_CONST.LogReason reason)
        {
            LSItemModuleData itemData = LSItemModule.Inst.GetItemData();
            if (!itemData.CheckItems(costs))
            {
                return false;
            }
            itemData.SubDirect(costs, reason);
            return true;
        }

        /// <summary>
        /// Equipment and levels feed the account's fighting power; the next frame saves.
        /// </summary>
        private void Changed()
        {
            LSAccountModule.Inst.GetAccountData().UpdateFighting();
            server.TriggerDataChange();
        }
    }
}
