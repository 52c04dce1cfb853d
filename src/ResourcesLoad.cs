/*
 * Loads UI and prefab assets through the asset update manager, clones them, and places clones
 * under a parent with a reset local transform. Each loader asks for the asset from the same asset
 * folder entry and instantiates it. It then unloads the source by path and name and returns the
 * clone, or null when the asset is not found. The variants differ only in how the path and asset
 * name are built: used as given, prefixed with rootPath, or taken from the component type's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesLoad
{
    #region 包含路径的本地预制资源动态加载

    /// <summary>
    /// LoadUI&lt;T&gt;, LoadUI_ClassName and LoadUI_RemovePanel prefix this folder; LoadPrefab and
    /// LoadUI(string) use their path exactly as given.
    /// </summary>
    public static string rootPath = "UI/Elements/";

    private static Dictionary<string, GameObject> uiLoadCacheDB = new Dictionary<string, GameObject>();
    /// <summary>
    /// path 所有需要加载ui 的路径（如果已经存放的在复合资源包中，那么不需要路径了）
    /// </summary>
    public static GameObject LoadPrefab(MonoBehaviour mono, string path)
    {
        // The start index is one past the last slash, or 0 when the path has no slash.
        string fileName = GameToolsOperator.GameStringOperator.getSubstringValue(path, path.LastIndexOf("/") + 1);
        GameObject obj = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], path, fileName);

        if (obj != null)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            // The unload call comes only after the clone has been made from obj, and the clone is
            // what the caller receives.
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(path, fileName, null, UnloadStyleMode.ForceFalse);
            return go;
        }
        return null;
    }

    public static GameObject LoadUI(string path)
    {
        string fileName = GameToolsOperator.GameStringOperator.getSubstringValue(path, path.LastIndexOf("/") + 1);
        GameObject obj = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], path, fileName);

        if (obj != null)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(path, fileName, null, UnloadStyleMode.ForceFalse);
            return go;
        }
        return null;
    }

    public static T LoadUI<T>(string pathName) where T : MonoBehaviour
    {
        // pathName "Shop/ShopPanel" loads path "UI/Elements/Shop/ShopPanel" but passes the whole
        // "Shop/ShopPanel" as the asset name, not its last segment.
        string path = GameToolsOperator.GameStringOperator.getConcatStringValue(rootPath, pathName);
        GameObject obj = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], path, pathName);

        if (obj != null)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            // GetComponent looks only at the clone's root object. If T is missing there, the
            // result is null, but the clone stays in the scene.
            T ui = go.GetComponent<T>();
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(path, pathName, null, UnloadStyleMode.ForceFalse);
            return ui;
        }
        return null;
    }

    public static T LoadUI_ClassName<T>() where T : MonoBehaviour
    {
        return LoadUI_ClassName<T>(string.Empty);
    }

    public static T LoadUI_ClassName<T>(string path) where T : MonoBehaviour
    {
        // A trailing slash is added so the folder and the type name join correctly; an empty path
        // skips it, giving rootPath plus the type name.
        if (!string.IsNullOrEmpty(path) && !path.EndsWith("/"))
        {
            path = GameToolsOperator.GameStringOperator.getConcatStringValue(path, "/");
        }
        // The prefab must be named after the type. LoadUI_ClassName<UIShop>("Shop") loads
        // "UI/Elements/Shop/UIShop", and a namespaced type brings its full name into the path.
        string fileName = typeof(T).ToString();
        string pathName = GameToolsOperator.GameStringOperator.getConcatStringValue(rootPath, path, fileName);
        GameObject obj = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], pathName, fileName);
        if (obj != null)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            T ui = go.GetComponent<T>();
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(pathName, fileName, null, UnloadStyleMode.ForceFalse);
            return ui;
        }
        return null;
    }

    public static T LoadUI_RemovePanel<T>(string path) where T : MonoBehaviour
    {
        if (!string.IsNullOrEmpty(path) && !path.EndsWith("/"))
        {
            path = GameToolsOperator.GameStringOperator.getConcatStringValue(path, "/");
        }
        string fileName = typeof(T).ToString();
        string pathName = GameToolsOperator.GameStringOperator.getConcatStringValue(rootPath, path, fileName);
        GameObject obj = SingletonClass<AssetUpdateManager<GameObject>>.instance.StartLoadAsset(SingletonClass<GameResConfig>.instance.assetFoldList[3], pathName, fileName);
        if (obj != null)
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            T ui = go.GetComponent<T>();
            SingletonClass<AssetUpdateManager<GameObject>>.instance.UnLoad(pathName, fileName, null, UnloadStyleMode.ForceFalse);
            if (ui != null)
            {
                UIPanel panel = ui.GetComponent<UIPanel>();
                if (panel != null)
                {
                    // DestroyImmediate removes the UIPanel from the object that carries T at once,
                    // before the caller gets the instance.
                    GameObject.DestroyImmediate(panel);
                }
            }
            return ui;
        }
        return null;
    }

    public static T LoadUI_RemovePanel<T>() where T : MonoBehaviour
    {
        return LoadUI_RemovePanel<T>(string.Empty);
    }

    //AddToParent 是作为 UI 显示加载的Elements显示的UI节点
    //其中所有加载的Ui 的坐标需要重新初始化 以跟父节点的坐标对齐

    /// <summary>
    /// 设置加载的预置UI 的默认节点（以父节点的坐标对齐）
    /// </summary>
    public static void AddToParent(GameObject parent, GameObject child)
    {
        AddToParent(parent, child, true);
    }

    /// <summary>
    /// 设置加载并显示的预置UI 的默认节点（以父节点的坐标对齐）
    /// </summary>
    public static void AddToParent(GameObject parent, GameObject child, bool visible)
    {
        // Nothing happens if either object is null. Otherwise the child is parented and given zero
        // local position, unit scale and identity rotation, so it sits on the parent's origin
        // whatever transform the prefab had.
        if (child != null && parent != null)
        {
            child.SetActive(visible);
            child.transform.parent = parent.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    /// <summary>
    /// 设置加载的预置UI 的默认节点（以父节点的坐标对齐①）
    /// </summary>
    public static void AddToParent<T>(GameObject parent, T child) where T : MonoBehaviour
    {
        //默认让UI 显示出来
        AddToParent<T>(parent, child, true);
    }

    /// <summary>
    /// 设置加载的预置UI 的默认节点（以父节点的坐标对齐②）
    /// </summary>
    public static void AddToParent<T>(GameObject parent, T child, bool visible) where T : MonoBehaviour
    {
        // Same as the GameObject overload, applied to the object that carries the component.
        if (child != null && parent != null)
        {
            child.gameObject.SetActive(visible);
            child.transform.parent = parent.transform;
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    #endregion
}
