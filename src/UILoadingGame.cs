/*
 * Shows a loading screen while switching scenes. The static ShowLoadingUI tears down existing UI
 * and stores the target scene name. It then instantiates the loading prefab, fills its panel with
 * a random weapon's icon, name, type and description, and keeps it across scene loads. On the
 * instance, OnEnable shows a random localized tip. Update spins a sprite and, after a short
 * unscaled delay, starts the async load of the stored scene at end of frame. When that load
 * finishes, the loading object destroys itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameToolsOperator;

[AddComponentMenu("Scripts/UI/UILoadingGame")]
public class UILoadingGame : UIBase
{

    public UISprite WeaponPhoto;
    public UILabel WeaponName;
    public UILabel WeaponInfo;
    public UILabel WeaponTips;

    public UITexture m_Texture;
    public UILabel tip;

    public UISprite rotateSprite;
    public float rotateSpeed;
    private float rotateAngle;

	public int tipCount = 10;
    
	public List<string> m_PVPLoading = new List<string>();
    public List<string> m_PVELoading = new List<string>();
    public List<string> m_ActiveLoading = new List<string>();
    public List<string> m_ReturnHome = new List<string>();

    /// <summary>
    /// Static so the name set in ShowLoadingUI is readable by the instance it creates.
    /// </summary>
    static string target_level_name;
    float delay_load_target_level = 0.1f;
    IEnumerator do_start_async_load_target_level()
    {
        yield return new WaitForEndOfFrame();        
        SceneTransitManager.instance.LoadLevelAsync(target_level_name, OnTargetLevelLoaded);
    }

    void OnTargetLevelLoaded()
    {
        Destroy(this.gameObject);
    }

    void ToPreloadNewScene(params object[] args)
    {
        SingletonClass<LogDebugManager>.instance.LogListShow("switch to new scene!");
    }

    // Update is called once per frame
    void Update()
    {
        rotateAngle -= rotateSpeed * RealTime.deltaTime;
        rotateSprite.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotateAngle);

        if (delay_load_target_level > 0)
        {
            // The coroutine starts once, because after the delay reaches zero this branch is no
            // longer entered.
            delay_load_target_level -= Time.unscaledDeltaTime;
            if (delay_load_target_level <= 0)
            {
                StartCoroutine(do_start_async_load_target_level());
            }
        }
    }

    void OnEnable()
    {
		OnRangeText();
        gameObject.transform.localPosition = Vector3.zero;
    }

	public static void ShowLoadingUI(string strLastLevelName, int Type = 3)
    {
        UIManager.destoryAllUI(true);
		target_level_name = strLastLevelName ; //设定目标场景
		System.Random random = new System.Random ();
        string strUIName = "UILoadingGame";
        // With no slash in the name, LastIndexOf returns -1, so the start index is 0.
        string UIname = GameStringOperator.getSubstringValue(strUIName, strUIName.LastIndexOf("/") + 1);
        string path = GameStringOperator.getConcatStringValue("UI/", strUIName);
        GameObject goPrefab = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[((int)SceneAssetFold.UI)], path, UIname);
        GameObject go = Instantiate(goPrefab) as GameObject;
        UILoadingGame iLoadingGame = go.GetComponent<UILoadingGame>();
        if (iLoadingGame != null)
        {
            System.Random ran = new System.Random();
            // The upper bound of Next is exclusive, so any listed weapon can be chosen. The list
            // must not be empty.
            int randItemId = Item.WeaponItemIds[ran.Next(0, Item.WeaponItemIds.Count)];

            ItemTemplate it;
            Item.GetItemTemplate(randItemId, out it);

            if (null != it)
            {
                UIHelper.SetSprite(iLoadingGame.WeaponPhoto, it.iconForWeaponLarge);
                UIHelper.SetLabelText(iLoadingGame.WeaponName, it.name);
                UIHelper.SetLabelText(iLoadingGame.WeaponInfo, E_WEAPON.enum_name(it.subType));
                UIHelper.SetLabelText(iLoadingGame.WeaponTips, it.desc);
            }

        }

        // The prefab asset is unloaded once the instance has been created from it.
        SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(path, UIname);
        DontDestroyOnLoad(go);
    }

    void OnRangeText()
    {
        // The tip id is a fixed base plus a random offset from 0 up to tipCount minus one, e.g.
        // tipCount 10 gives one of ten ids.
        int Token = UnityEngine.Random.Range(0, tipCount) + 97100000;
        string text = LanguageParser.TranslateLanguageID(Token.ToString());
        UIHelper.SetLabelText(tip, text);
    }
}
