/*
 * Turns weapon item ids into live Unity objects: a model, or a model plus a battle object that
 * carries a WeaponBattle component. Awake reads the weapon_prefab config into a static table of
 * asset paths, and every loader reads that table, so Awake must have run before any loader is
 * called. Each loader maps the item link id to an ItemTemplate and looks up paths by the template
 * id. It then loads each asset from asset folder 3, instantiates a copy and unloads the source
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 武器组合：
/// </summary>
public class WeaponAssembly : MonoBehaviour
{
    /// <summary>
    /// Static and keyed by ItemTemplate.id, so every component shares one table.
    /// </summary>
    static Dictionary<int, C_WeaponPrefabInfo> dictWeaponPrefabInfo = new Dictionary<int, C_WeaponPrefabInfo>(16);
    void Awake()
    {
        // Each config entry maps an id to a table whose "model" and "battle" values are asset
        // paths.
        Hashtable hashWeaponPrefabInfo = (Hashtable)PlayerSync.LoadConfig("Data/weapon_prefab", "weapon_prefab", true);
        //2.处理数据
        foreach (DictionaryEntry item in hashWeaponPrefabInfo)
        {
            C_WeaponPrefabInfo cInfo = new C_WeaponPrefabInfo();
            Hashtable hashInfo = (Hashtable)item.Value;
            cInfo.model_path = (string)hashInfo["model"];
            cInfo.battle_path = (string)hashInfo["battle"];
            // A repeated key overwrites the earlier entry instead of throwing.
            dictWeaponPrefabInfo[(int)item.Key] = cInfo;
        }
    }

    /// <summary>
    /// 装配武器模型
    /// </summary>
    /// <param name="WeaponID">武器ID</param>
    /// <returns>武器游戏对象</returns>
    public static GameObject LoadWeaponModel(int WeaponID)
    {
        // The argument is a link id, and the table lookup below uses the template's own id; an
        // unknown link id makes the indexer throw.
        ItemTemplate itemTmp = Item.ItemLinkIDToItemTemplate[WeaponID];
        //如果找到装配信息
        if (dictWeaponPrefabInfo.ContainsKey(itemTmp.id))
        {
            //获得信息
            C_WeaponPrefabInfo cInfo = dictWeaponPrefabInfo[itemTmp.id];

            // The start offset is one past the last '/', so for "weapon/gun_a" it is 7; a path
            // with no '/' gives -1 + 1 = 0.
            string strFile = GameToolsOperator.GameStringOperator.getSubstringValue(cInfo.model_path, cInfo.model_path.LastIndexOf('/') + 1);

            // The copy is instantiated before the source asset is unloaded, and the caller
            // receives only that copy.
            GameObject objLoad = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], cInfo.model_path, strFile);
            GameObject objGame = Object.Instantiate(objLoad) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(cInfo.model_path, strFile, null, UnloadStyleMode.ForceFalse);
            return objGame;
        }
        else
        {
            // Null means the template has no prefab paths.
            return null;
        }
    }

    /// <summary>
    /// Builds a battle weapon for a weapon the player owns, using its stored WeaponData for the
    /// item id and quality level.
    /// </summary>
    public static WeaponBattle LoadWeaponBattle(int weapon_instance_id)
    {
        WeaponData weaponData;
        if (!PlayerInfo.GetWeaponData(weapon_instance_id, out weaponData))
        {
            // Null when the player has no data for this instance id.
            return null;
        }
        ItemTemplate itemTmp = Item.ItemLinkIDToItemTemplate[weaponData.weaponID];
        //如果找到装配信息
        if (dictWeaponPrefabInfo.ContainsKey(itemTmp.id))
        {
            //获得信息
            C_WeaponPrefabInfo cInfo = dictWeaponPrefabInfo[itemTmp.id];

            string sASSET_FOLD = SingletonClass<GameResConfig>.instance.assetFoldList[3];

            string sFile_model = GameToolsOperator.GameStringOperator.getSubstringValue(cInfo.model_path, cInfo.model_path.LastIndexOf('/') + 1);
            string sFile_battle = GameToolsOperator.GameStringOperator.getSubstringValue(cInfo.battle_path, cInfo.battle_path.LastIndexOf('/') + 1);

            // The model is instantiated separately and handed to Init, not returned.
            GameObject objLoad = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(sASSET_FOLD, cInfo.model_path, sFile_model);
            GameObject prefabmodel = Object.Instantiate(objLoad) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(cInfo.model_path, sFile_model, null, UnloadStyleMode.ForceFalse);

            // objLoad is reused for the battle asset, which loads from the same folder.
            objLoad = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(sASSET_FOLD, cInfo.battle_path, sFile_battle);
            GameObject objGame = Object.Instantiate(objLoad) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(cInfo.battle_path, sFile_battle, null, UnloadStyleMode.ForceFalse);

            // The WeaponBattle component must be on the root of the battle object.
            WeaponBattle wpBattle = (objGame != null) ? objGame.GetComponent<WeaponBattle>() : null;
            if (wpBattle != null)
            {
                wpBattle.weapon_instance_id = weapon_instance_id;
                wpBattle.iconName = itemTmp.iconForWeaponLarge;
                wpBattle.Init(itemTmp, prefabmodel, weaponData, weaponData.weaponQualityLv);
              
                return wpBattle;
            }
        }
        // Also reached when the battle object has no WeaponBattle component.
        return null;
    }

    /// <summary>
    /// Builds the same pair as LoadWeaponBattle without player data: the caller supplies the item
    /// link id and the quality level.
    /// </summary>
    public static WeaponBattle LoadFakeWeaponBattle(int weapon_instance_id, int WeaponID, int weaponQualityLevel)
    {

        ItemTemplate itemTmp = Item.ItemLinkIDToItemTemplate[WeaponID];

        //如果找到装配信息
        if (dictWeaponPrefabInfo.ContainsKey(itemTmp.id))
        {
            //获得信息
            C_WeaponPrefabInfo cInfo = dictWeaponPrefabInfo[itemTmp.id];
            string sASSET_FOLD = SingletonClass<GameResConfig>.instance.assetFoldList[3];
            string sFile_model = GameToolsOperator.GameStringOperator.getSubstringValue(cInfo.model_path, cInfo.model_path.LastIndexOf('/') + 1);
            string sFile_battle = GameToolsOperator.GameStringOperator.getSubstringValue(cInfo.battle_path, cInfo.battle_path.LastIndexOf('/') + 1);

            GameObject objLoad = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(sASSET_FOLD, cInfo.model_path, sFile_model);
            // A missing asset is logged by its file name, and null is returned before anything is
            // instantiated.
            if (objLoad == null)
            {
                SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File is None<{0}>", sFile_model));
                return null;
            }
            GameObject prefabmodel = Object.Instantiate(objLoad) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(cInfo.model_path, sFile_model, null, UnloadStyleMode.ForceFalse);

            objLoad = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(sASSET_FOLD, cInfo.battle_path, sFile_battle);
            if (objLoad == null)
            {
                SingletonClass<LogDebugManager>.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("File is None<{0}>", sFile_battle));
                return null;
            }
            GameObject objGame = Object.Instantiate(objLoad) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(cInfo.battle_path, sFile_battle, null, UnloadStyleMode.ForceFalse);

            WeaponBattle wpBattle = (objGame != null) ? objGame.GetComponent<WeaponBattle>() : null;
            if (wpBattle != null)
            {
                wpBattle.weapon_instance_id = weapon_instance_id;
                wpBattle.iconName = itemTmp.iconForWeaponLarge;
                // WeaponData is passed as null here, so Init gets the caller's quality level
                // directly.
                wpBattle.Init(itemTmp, prefabmodel, null, weaponQualityLevel);
               
                return wpBattle;
            }
        }
        return null;
    }

    /// <summary>
    /// Always false, whatever the id.
    /// </summary>
    public static bool IsUpgradeWeapon(int weaponID)
    {
        // 现不升级武器
        return false;
    }

    // 这个武器部件是否已经开通
    public static bool IsUpgradeWeaponPart(int weaponID, int part)
    {
        // 现不升级武器

        return false;
    }
}       // ! WeaponAssembly class Define
