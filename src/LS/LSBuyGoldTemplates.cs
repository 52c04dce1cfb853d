/*
 * Loads the gold-purchase tiers from the BuyGold config into a list of BuyGoldTemplate records and
 * picks the tier that applies to a purchase count and VIP level. OnInitDocData must run before
 * GetBuyGoldTemplate, because the picker indexes into the list that OnInitDocData fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace LS
{
    //买金币的模板__挂点数据
    public class BuyGoldTemplate
    {
        public int Id;

        public int Gold;			//奖励多少金币

        public int Coefficient;

        public int MiniNum;
        /// <summary>
        /// Filled from the config's Crit list. Each entry there is a two-element list, read as key
        /// at position 0 and value at position 1, and a repeated key makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<int, int> Crit = new Dictionary<int, int>();
        public int CritUpperLimit;

        public int Cost;

        public int VipLimit;
    }

    public class LSShoppingMallModuleData : LSModuleDataBase
    {
        ///买金币的基础数据
        public List<BuyGoldTemplate> BuyGoldTemplates = new List<BuyGoldTemplate>();
        public LSShoppingMallModuleData()
        { }


        public void OnInitDocData()
        {
            //买金币的基础数据
            ArrayList BuyGoldArray = (ArrayList)PlayerSync.LoadConfig("Data/BuyGold", "BuyGold", true);
            if (BuyGoldArray == null)
            {
                return;
            }
            // Every config value is unboxed with an int cast, so each field must be stored as an
            // int or the cast throws.
            foreach (Hashtable item in BuyGoldArray)
            {
                BuyGoldTemplate subTemplate = new BuyGoldTemplate();
                subTemplate.Id = (int)item["Id"];
                subTemplate.Gold = (int)item["Gold"];
                subTemplate.Coefficient = (int)item["Coefficient"];
                subTemplate.MiniNum = (int)item["Mininum"];
                ArrayList Crit = (ArrayList)item["Crit"];
                foreach (ArrayList crit in Crit)
                {
                    subTemplate.Crit.Add((int)crit[0], (int)crit[1]);
                }
                subTemplate.CritUpperLimit = (int)item["CritUpperLimit"];
                subTemplate.Cost = (int)item["Cost"];
                subTemplate.VipLimit = (int)item["VipLimit"];
                BuyGoldTemplates.Add(subTemplate);
            }
        }


        /// <summary>
        /// Treats BuyCount as an index into the tiers. Past the end it returns the last tier.
        /// Otherwise it returns the tier at BuyCount if VipLv reaches its VipLimit, else the tier
        /// before it, with index 0 staying 0; that fallback tier's own VipLimit is not checked.
        /// With three tiers, BuyCount 5 gives index 2, and BuyCount 1 with VipLv below tier 1's
        /// limit gives index 0.
        /// </summary>
        public BuyGoldTemplate GetBuyGoldTemplate(int BuyCount, int VipLv)
        {
            if (BuyCount >= BuyGoldTemplates.Count)
            {
                return BuyGoldTemplates[BuyGoldTemplates.Count - 1];
            }
            else
            {
                if (VipLv >= BuyGoldTemplates[BuyCount].VipLimit)
                {
                    return BuyGoldTemplates[BuyCount];
                }
                else
                {
                    return BuyGoldTemplates[BuyCount > 0 ? BuyCount - 1 : BuyCount];
                }
            }
        }
    }
}
