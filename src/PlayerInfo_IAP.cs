/*
 * Builds the in-app purchase product list. ReadFile loads the raw recharge rows and the platform
 * price table. InitRechageStore then turns each row whose iapId has a price entry into a
 * C_IAPProductDetail, marks daily and lifetime purchase state from the server's buy records, and
 * records the ids of special products by their where tag. OnBuyRechageProduct updates a product
 * after a purchase, raises a UI event and shows its rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LS;
using UnityEngine;

//Product config
public class C_IAPProductDetail
{
    //分为 1、充值档   2、体力购买     3、付费档  4、福利档 
    public int productId;
    public int iapId;
    public int welfareId;

    public int buyLimit; // 0 = unlimited, 1 = once, 2 = daily
    public int preBuy;// 预购买id。 0 = 没有预购买功能。
    public bool recommend;

    public bool open;
    public string where;

    public string strAwardItems;
    private List<ItemData> _awardItems;     // {Id,Num}
    public string picon;
    public string price;

    public string productName;
    public string tipMain;
    public string tipSub;

    public bool dayBought;
    public bool soldOut;        // 达到购买次数上限，不可再买

    public string str_end_time;

    

    public List<ItemData> awardItems
    {
        get
        {
            // Parsed once from ';'-separated "id,num" pairs and then cached. A null or empty
            // string yields an empty list, and later edits to strAwardItems are not seen.
            if (_awardItems == null)
            {
                _awardItems = new List<ItemData>(1);
                if ( !string.IsNullOrEmpty( strAwardItems) )
                {
                    foreach (string add in strAwardItems.Split(';'))
                    {
                        var arr = add.Split(',');
                        var item = new ItemData();
                        item.id = int.Parse(arr[0]);
                        item.number = int.Parse(arr[1]);
                        _awardItems.Add(item);
                    }
                }
            }
            return _awardItems;
        }
    }

    /// <summary>
    /// A product is purchasable only when its config row is open and its buy limit has not been
    /// reached.
    /// </summary>
    public bool isValid
    {
        get
        {
            return open && !soldOut;
        }
    }
}

//Buy information
public class C_IAPProduct_BuyInfo
{
    public C_IAPProductDetail iap_product_detail;
    public string validation_url;
    public string order_server_custom_data;
}

//Platform config
public class C_IAP_Config
{
    public int id;
    public int pay_type;
    public int pay_cny;

    /// <summary>
    /// Display price text, built in ReadFile from pay_cny.
    /// </summary>
    public string str_pay_cny;

    public string platformId;
}

//IAP module
public static class PlayerInfo_IAP
{
    public static int PRODUCT_ID_QUICK_GOLD = 0;
    public static int PRODUCT_ID_QUICK_DIAMOND = 0;

    public static int PRODUCT_ID_WEAPON_MAX = 0;

    public static int PRODUCT_ID_ARMOR_MAX = 0;

    public static int PRODUCT_ID_TASK = 0;

    public static int PRODUCT_ID_VIP = 0;

    /// <summary>
    /// Unlike the single-id slots, battle-alive products accumulate, with one entry per matching
    /// product.
    /// </summary>
    public static List<int> PRODUCT_ID_BATTLE_ALIVE = new List<int>(3);

    public const string PRODUCT_WHERE_SHOP_RECHARGE = "shopRecharge";
    public const string PRODUCT_WHERE_SHOP_WEAPON = "shopWeapon";
    public const string PRODUCT_WHERE_VIP = "vip";
    public const string PRODUCT_WHERE_QUICK = "quick";
    public const string PRODUCT_WHERE_WEAPON_MAX = "weaponMax";
    public const string PRODUCT_WHERE_ARMOR_MAX = "armorMax";
    public const string PRODUCT_WHERE_TASK = "task";
    public const string PRODUCT_WHERE_DISCOUNT = "discount";
    public const string PRODUCT_WHERE_BATTLE_ALIVE = "alive";

    /// <summary>
    /// Filled only by InitRechageStore, which appends without clearing.
    /// </summary>
    private static List<C_IAPProductDetail> listProducts = new List<C_IAPProductDetail>(8);
    public static List<C_IAPProductDetail> allProducts { get { return listProducts; } }

    /// <summary>
    /// Holds the raw rows between ReadFile and InitRechageStore, after which they are released.
    /// </summary>
    private static ArrayList recharge_config = null;
    private static Dictionary<int, C_IAP_Config> dictIAPConfig = null;
    
    //充值列表初始化
    public static void InitRechageStore(Dictionary<int, int> dictProductDayBuy, Dictionary<int, int> dictProductTotalBuy, Dictionary<int, WelfareInfo> dictWelfares )
    {
        // ReadFile must have run since the last call, because recharge_config is set to null at
        // the end of this method.
        foreach (var item in recharge_config)
        {
            var info = item as Hashtable;

            int iProductId = (int)info["productId"];
            int iIAPId = (int)info["iapId"];

            //找不到对应的IAP，不生成充值档
            if (!dictIAPConfig.ContainsKey(iIAPId))
                continue;

            C_IAPProductDetail detail = new C_IAPProductDetail();
            detail.productId = iProductId;
            detail.iapId = iIAPId;
            detail.welfareId = info.ContainsKey("welfareId") ? (int)info["welfareId"] : 0;
            detail.buyLimit = (int)info["buyLimit"];
            detail.preBuy = info.ContainsKey("preBuy") ? (int)info["preBuy"] : 0;
            detail.open = (int)info["open"] == 1;
            detail.recommend = true;
            
            detail.dayBought = dictProductDayBuy.ContainsKey(iProductId);
            // buyLimit 1 means sold out once ever bought, and 2 means sold out once bought today;
            // 0 never sells out here.
            detail.soldOut = (detail.buyLimit == 1 && dictProductTotalBuy.ContainsKey(iProductId))
                || (detail.buyLimit == 2 && dictProductDayBuy.ContainsKey(iProductId));

            detail.strAwardItems = (string)info["awardItems"];
            detail.where = (string)info["where"];
            detail.picon = (string)info["picon"];
            detail.price = dictIAPConfig[iIAPId].str_pay_cny;
            detail.productName = (string)info["productName"];
            detail.tipMain = (string)info["tipMain"];
            detail.tipSub = (string)info["tipSub"];

            // The end-time text is set only for a welfare id that exists, is currently valid and
            // has a nonzero end time.
            if (detail.welfareId != 0)
            {
                if (dictWelfares.ContainsKey(detail.welfareId))
                {
                    WelfareInfo welfare = dictWelfares[detail.welfareId];
                    if (welfare.isTimeValid() && welfare.end_time != 0)
                    {
                        detail.str_end_time = LanguageParser.TranslateLanguageID("07200015") + ", " + LanguageParser.TranslateLanguageID("id#782") + "\n" + welfare.EndTime();
                    }
                }
            }


            listProducts.Add(detail);
        }

        recharge_config = null;

        // Special ids come from substring matches on where. For the single-id slots, a later
        // product overwrites an earlier match.
        foreach (C_IAPProductDetail pd in listProducts)
        {
            if( pd.where.Contains( PRODUCT_WHERE_QUICK ) )
            {
                // The first award with item id 1 or 2 decides which quick slot the product fills;
                // awards with other ids are skipped.
                foreach (ItemData item in pd.awardItems)
                {
                    if (item.id == 1)
                    {
                        PRODUCT_ID_QUICK_GOLD = pd.productId;
                        break;
                    }
                    else if (item.id == 2)
                    {
                        PRODUCT_ID_QUICK_DIAMOND = pd.productId;
                        break;
                    }
                }
            }

            if (pd.where.Contains(PRODUCT_WHERE_VIP))
            {
                PRODUCT_ID_VIP = pd.productId;
            }

            if (pd.where.Contains(PRODUCT_WHERE_WEAPON_MAX))
            {
                PRODUCT_ID_WEAPON_MAX = pd.productId;
            }

            if (pd.where.Contains(PRODUCT_WHERE_ARMOR_MAX))
            {
                PRODUCT_ID_ARMOR_MAX = pd.productId;
            }
            if (pd.where.Contains(PRODUCT_WHERE_TASK))
            {
                PRODUCT_ID_TASK = pd.productId;
            }

            if (pd.where.Contains(PRODUCT_WHERE_BATTLE_ALIVE))
            {
                PRODUCT_ID_BATTLE_ALIVE.Add(pd.productId);
            }
        }
    }

    public static void OnBuyRechageProduct(int productId, WelfareInfo welfare)
    {
        foreach (C_IAPProductDetail detail in listProducts)
        {
            if (detail.productId == productId)
            {
                detail.dayBought = true;
                // Any nonzero limit, daily included, marks the product sold out after this
                // purchase. Otherwise these flags are set only from the server records in
                // InitRechageStore.
                detail.soldOut = detail.buyLimit != 0;
                if (welfare != null && welfare.isTimeValid() && welfare.end_time != 0)
                {
                    detail.str_end_time = LanguageParser.TranslateLanguageID("07200015") + ", " + LanguageParser.TranslateLanguageID("id#782") + "\n" + welfare.EndTime();
                }

                // Listeners receive the updated detail as the event argument.
                UIManager.TriggerEventListener( "EVENT_BUY_RECHARGE_PRODUCT", null, detail );

                // The reward popup appears only in the main flow, and only when the product grants
                // items.
                if (detail.awardItems.Count > 0 && GameMode.CurGameMode == eGameMode.MainFlow)
                {
                    var uiGetDrop = UIManager.ShowUI("UICommon_GetDrop", false, false);
                    UIRecelve.SourceUI = (int)E_SourceUI.InShop;
                    var uiRecelve = uiGetDrop.GetComponent<UIRecelve>();

                    // Discount products close the discount weapon UI when the reward popup
                    // returns.
                    if (detail.where.Contains(PRODUCT_WHERE_DISCOUNT))
                    {
                        // 武器折扣 在货币引导界面里购买 取消货币引导界面
                        uiRecelve.setReturn(delegate
                        {
                            UIManager.DestroyUI("UIDiscountWeapon");   
                        });
                    }

                    uiRecelve.ShowItemList(detail.awardItems);
                }
                // Only the first product with this id is updated.
                break;
            }
        }
    }

    /// <summary>
    /// A linear search that returns null when the id is absent.
    /// </summary>
    public static C_IAPProductDetail GetProduct(int productId)
    {
        foreach (var item in listProducts)
        {
            if (item.productId == productId)
                return item;
        }
        return null;
    }

    public static C_IAP_Config GetIAP(int iapId)
    {
        if (dictIAPConfig.ContainsKey(iapId)) return dictIAPConfig[iapId];
        return null;
    }

    public static void ReadFile()
    {
        //Recharge config
        recharge_config = PlayerSync.LoadConfig("Data/recharge_config", "recharge_config", true) as ArrayList;

        //Platform Config
        var config_iap = PlayerSync.LoadConfig("Data/iap_config", "iap_config", true) as Hashtable;
        dictIAPConfig = new Dictionary<int, C_IAP_Config>( config_iap.Count );
        foreach (DictionaryEntry item in config_iap)
        {
            var info = item.Value as Hashtable;
            C_IAP_Config cfg = new C_IAP_Config();
            cfg.id = (int)item.Key;
            cfg.pay_type = (int)info["payType"];
            cfg.pay_cny = (int)info["priceCNY"];
            cfg.platformId = (string)info["platformId"];

            // Prices are stored in hundredths, so 600 becomes 6.0, which is then passed into a
            // localized format string.
            cfg.str_pay_cny = string.Format(LanguageParser.TranslateLanguageID("id#780"), (float)cfg.pay_cny / 100f);

            dictIAPConfig[cfg.id] = cfg;
        }
    }
}
