/*
 * Loads or unloads the assets a scene depends on, as listed in a per-scene text asset under
 * "Data/Dependency/". The entry method loads that text and hands its contents to the parser, then
 * unloads the text again. The parser walks the list line by line: a bracketed header line sets the
 * current folder, and each following entry is turned into a relative resource path and a bare
 * name. Depending on the flag, each entry is then loaded or unloaded through a typed
 * AssetUpdateManager chosen by folder. Two callbacks only log, or re-run the parser on a delivered
 * text asset.
 */
using UnityEngine;

public class AssetUpdateCollection : SingletonBehavior<AssetUpdateCollection>
{
    /// <summary>
    /// When isLoadAsset is true the listed dependencies are loaded, otherwise they are unloaded.
    /// Nothing happens when GameResConfig reports inner resources.
    /// </summary>
    public void LoadSceneDenpendencyAsset(string curSceneName, bool isLoadAsset)
    {
        if (GameResConfig.instance.isInnerRes)
        {
            return;
        }

        string resPath = GameToolsOperator.GameStringOperator.getConcatStringValue("Data/Dependency/", curSceneName);
        
        // The dependency list is read from the folder at index 5 of assetFoldList, with the scene
        // name as the resource name.
        TextAsset sceneDependencyTextAsset = SingletonClass<AssetUpdateManager<TextAsset>>.instance.StartLoadAsset(GameResConfig.instance.assetFoldList[5], resPath, curSceneName);

        // A missing dependency list only logs an error, so the scene goes on with nothing
        // preloaded.
        if (sceneDependencyTextAsset == null)
        {
            LogDebugManager.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("this asset of resname<{0}|{1}> is null,=>yield return", resPath, curSceneName));
        
        }
        else
        {
            LoadSceneStaticDependencyAsset(sceneDependencyTextAsset.text, isLoadAsset);
            // The list text is released at once with ForceTrue, since its contents have already
            // been parsed.
            SingletonClass<AssetUpdateManager<TextAsset>>.instance.UnLoad(resPath, curSceneName, SceneDenpendencyTextAssetCallBack, UnloadStyleMode.ForceTrue);
        }

    }

    /// <summary>
    /// Re-runs the parser on a text asset it receives. It expects args[1] to hold the full resource
    /// path and args[2] the load flag; a wrong type or a shorter array throws.
    /// </summary>
    void SceneDenpendencyTextAssetCallBack(TextAsset asset, params object[] args)
    {
        LogDebugManager.instance.LogListShow("this scene need load denpendency asset firstly!");
        string resTotalPath = (string)args[1];
        bool isLoadAsset = (bool)args[2];

        // The scene name is the part after the last slash, e.g. "Data/Dependency/Level1" gives
        // "Level1".
        string resCurSceneName = GameToolsOperator.GameStringOperator.getSubstringValue(resTotalPath, resTotalPath.LastIndexOf("/") + 1);

        LoadSceneStaticDependencyAsset(asset.text, isLoadAsset);
        SingletonClass<AssetUpdateManager<TextAsset>>.instance.UnLoad(resTotalPath, resCurSceneName, SceneDenpendencyTextAssetCallBack, UnloadStyleMode.ForceTrue);

    }

    /// <summary>
    /// <para>
    /// load denpendency asset with static host scene
    /// </para>
    /// </summary>
    void LoadSceneStaticDependencyAsset(string textAsset, bool isLoadAsset)
    {

        // Empty text and a single space are both treated as an empty list.
        if (string.IsNullOrEmpty(textAsset) || textAsset == " ")
        {
            return;
        }

        // The folder name carries over across lines, so every entry belongs to the most recent
        // bracketed header above it.
        string m_foldName = string.Empty, m_resTotalName = string.Empty, m_resName = string.Empty;


        //////构建需要打开的依赖列表///
        string[] assetPath = textAsset.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
        // Lines are split only on CRLF, so a list saved with bare LF line endings reaches this
        // loop as one line.
        for (int i = 0, length = assetPath.Length; i < length; i++)
        {
            string curAssetPath = assetPath[i];

            if( curAssetPath == " " || string.IsNullOrEmpty(curAssetPath))
            {
                continue;
            }
            // A header such as "[Name]" sets the folder to the text between its brackets for the
            // entries that follow.
            if (curAssetPath.StartsWith("[") && curAssetPath.EndsWith("]"))
            {
                m_foldName = GameToolsOperator.GameStringOperator.getSubstringValue(curAssetPath, 1, curAssetPath.Length - 2);
            }
            else{
                // An entry before any header stops the whole parse, and later lines are not
                // processed.
                if (string.IsNullOrEmpty(m_foldName))
                {
                    LogDebugManager.instance.LogListShowError("folder is Empty!");
                    return;
                }

                ///1.从Resoureces中 或者 "Assets/"目录下动态加载文件
                m_resTotalName = string.Empty;
                m_resName = string.Empty;

                int dotIndex = curAssetPath.LastIndexOf(".");

                string resourceFold = "/Resources/";

                if (curAssetPath.Contains(resourceFold))
                {
                    // For a path under a Resources folder, everything after "/Resources/" is kept,
                    // so "Assets/Resources/Mat/Red.mat" becomes "Mat/Red.mat", then "Mat/Red" once
                    // the extension is cut, with the name "Red".
                    m_resTotalName = GameToolsOperator.GameStringOperator.getSubstringValue(curAssetPath, curAssetPath.IndexOf(resourceFold) + resourceFold.Length);

                    if(dotIndex > 0)
                    {
                        m_resTotalName = GameToolsOperator.GameStringOperator.getRemoveStringValue(m_resTotalName, m_resTotalName.LastIndexOf("."));
                    }

                    m_resName = GameToolsOperator.GameStringOperator.getSubstringValue(m_resTotalName, m_resTotalName.LastIndexOf("/") + 1);
                }
                else if (curAssetPath.StartsWith("Assets/"))
                {
                    // The 7 characters of "Assets/" are skipped, so
                    // "Assets/Prefabs/UI/Panel.prefab" becomes "Prefabs/UI/Panel" with the name
                    // "Panel".
                    m_resTotalName = GameToolsOperator.GameStringOperator.getSubstringValue(curAssetPath, 7);

                    if (dotIndex > 0)
                    {
                        m_resTotalName = GameToolsOperator.GameStringOperator.getRemoveStringValue(m_resTotalName, m_resTotalName.LastIndexOf("."));
                    }
                    m_resName = GameToolsOperator.GameStringOperator.getSubstringValue(m_resTotalName, m_resTotalName.LastIndexOf("/") + 1);
                }
                else//由于资源文件是分文件夹存放，所以需要索引文件在该文件夹中的直接路径
                {
                    // Any other path keeps only its last segment, extension included, as both the
                    // path and the name, e.g. "Textures/wood.png" gives "wood.png".
                    m_resTotalName = GameToolsOperator.GameStringOperator.getSubstringValue(curAssetPath, curAssetPath.LastIndexOf("/") + 1);
                    m_resName = m_resTotalName;
                }

                if (isLoadAsset)
                {
                    // The folder at index 10 of assetFoldList is loaded as Material and the one at
                    // index 9 as Texture. Every other folder goes through the generic Object
                    // manager.
                    if (m_foldName == GameResConfig.instance.assetFoldList[10])
                    {
                        Material material = SingletonClass<AssetUpdateManager<Material>>.instance.StartLoadAsset(m_foldName, m_resTotalName, m_resName);
                        // A failed load only logs, and the loop goes on to the next entry.
                        if (material == null)
                        {
                            LogDebugManager.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("this Material asset of resname<{0}|{1}> is null,=>yield return", m_resTotalName, m_resName));

                        }
                    }
                    else if (m_foldName == GameResConfig.instance.assetFoldList[9])
                    {
                        Texture texture = SingletonClass<AssetUpdateManager<Texture>>.instance.StartLoadAsset(m_foldName, m_resTotalName, m_resName);
                        if (texture == null)
                        {
                            LogDebugManager.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("this Texture asset of resname<{0}|{1}> is null,=>yield return", m_resTotalName, m_resName));

                        }
                    }
                    else
                    {
                        Object mmObject = SingletonClass<AssetUpdateManager<Object>>.instance.StartLoadAsset(m_foldName, m_resTotalName, m_resName);
                        if (mmObject == null)
                        {
                            LogDebugManager.instance.LogListShowError(GameToolsOperator.GameStringOperator.getFormatStringValue("this asset of resname<{0}|{1}> is null,=>yield return", m_resTotalName, m_resName));

                        }
                    }
                }
                else 
                {

                    if (m_foldName == GameResConfig.instance.assetFoldList[10])
                    {
                        // Materials are unloaded with no callback, while entries in the Texture
                        // folder are left loaded by this branch.
                        SingletonClass<AssetUpdateManager<Material>>.instance.UnLoad(m_resTotalName, m_resName,null , UnloadStyleMode.ForceTrue);
                    }
                    else if (m_foldName == GameResConfig.instance.assetFoldList[9])
                    {

                    }
                    else
                    {
                        // Entries ending in "ShaderCollection" are never unloaded here.
                        if (m_resTotalName.EndsWith("ShaderCollection"))
                        {
                            continue;
                        }
                        // These four names are unloaded with ForceFalse, while all other generic
                        // entries use ForceTrue.
                        if (m_resTotalName.EndsWith("EscapeKeyHandler") || m_resTotalName.EndsWith("ColorPicker") ||
                            m_resTotalName.EndsWith("PlayerInfo") || m_resTotalName.EndsWith("UIStartGame"))
                        {
                            SingletonClass<AssetUpdateManager<Object>>.instance.UnLoad(m_resTotalName, m_resName, LoadFinishUnityEngineObject, UnloadStyleMode.ForceFalse);

                        }
                        else
                        {
                            SingletonClass<AssetUpdateManager<Object>>.instance.UnLoad(m_resTotalName, m_resName, LoadFinishUnityEngineObject, UnloadStyleMode.ForceTrue);

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only logs the name of the object passed in, so it reads defaultObject.name without a null
    /// check.
    /// </summary>
    void LoadFinishUnityEngineObject(UnityEngine.Object defaultObject, params object[] args)
    {
        LogDebugManager.instance.LogListShow(GameToolsOperator.GameStringOperator.getFormatStringValue("this scene that loading the denpendency asset<{0}> is going!", defaultObject.name));
    }
}
