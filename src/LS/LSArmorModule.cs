/*
 * Keeps the level of each armor piece and exposes their summed defence and health, which the
 * account's combat score reads. The single static instance registers itself with LocalServer as
 * saved data when it is built. UpgradeArmor charges items, raises one piece a level, refreshes the
 * combat score, flags a data change and uploads a log.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LS
{
    public class LSArmorModule: LSModuleBase, LSModuleDataBase, ISaveData
    {
        public readonly Dictionary<int, ArmorLevelData> Armors = new Dictionary<int, ArmorLevelData>();

        private LSArmorModule()
        {
            LocalServer.Inst.AddDocData(GetType().FullName, this);
        }
        public static readonly LSArmorModule Instance = new LSArmorModule();
        public void SetupData()
        {
            // Seeds armor ids 1 to 5 at level 1; a second call throws, because Add rejects keys
            // that already exist.
            for (int i=1;i<= 5; i++)
            {
                Armors.Add(i, new ArmorLevelData {tid = i, level = 1});
            }
        }

        /// <summary>
        /// With currencyType -1, the normal requirements are paid after PlayerInfo_Armor allows the
        /// upgrade. With 1, item 2 is paid using LevelUpDiamonds, or 0 when the next level is 60 or
        /// above. Any other value throws NotSupportedException, and an unknown tid throws from the
        /// dictionary lookup. Returns false without changes at max level or when items are short.
        /// </summary>
        public bool UpgradeArmor(int tid, int currencyType = -1)
        {
            var armor = Armors[tid];
            if (armor.level >= armor.MaxLevel)
            {
                return false;
            }

            Dictionary<int, int> costs;
            LSItemModuleData itemData;
            switch (currencyType)
            {
                case -1:
                    if (!PlayerInfo_Armor.IsArmorCanLevelUp(tid))
                    {
                        return false;
                    }
                    costs = armor.UpgradeRequirements;
                    break;
                case 1:
                    costs = new Dictionary<int, int>()
                    {
                        {2, armor.level + 1 < 60 ? armor.NextLevelInfo.LevelUpDiamonds : 0}
                    };
                    break;
                default:
                    throw new NotSupportedException();
            }

            itemData = LSItemModule.Inst.GetItemData();
            if (!itemData.CheckItems(costs))
            {
                return false;
            }
            LSItemModule.Inst.GetItemData().SubDirect(costs, G_CONST.LogReason.armorUpgrade);

            armor.level ++;
            // Must come after the level change, because the combat score reads defence and health.
            LSAccountModule.Inst.GetAccountData().UpdateFighting();
            LocalServer.Inst.TriggerDataChange();

            WebServer.Inst.Upload(
                ZaldeZo.EReqType.game_upgrade_armor,
                new Dictionary<string, string>(){
                    { "armor_id", tid.ToString()},
                    { "armor_level", armor.level.ToString()},
                    { "reason", G_CONST.LogReason.armorUpgrade.ToString()}
                });

            return true;
        }

        public void OnInitModule()
        {
        }

        public void OnInitDocData()
        {
        }

        public int defence
        {
            get
            {
                return Armors.Values.Sum(a=>a.defence);
            }
        }

        public int health
        {
            get
            {
                return Armors.Values.Sum(a => a.health);
            }
        }

        /// <summary>
        /// Sets every piece to its max level at no cost and without an upload, then refreshes the
        /// combat score.
        /// </summary>
        public void OneKeyUpgrade(object recept)
        {
            foreach (var a in Armors.Values)
            {
                a.level = a.MaxLevel;
            }
            LocalServer.Inst.TriggerDataChange();
            LSAccountModule.Inst.GetAccountData().UpdateFighting();
        }
    }
}
