/*
 * Singleton holding name-keyed tables of asset bundles and loaded scene prefabs, plus a
 * file-existence check used to decide whether a download is needed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class ResourceManager : SingletonBehaviour<ResourceManager>
{
    public Dictionary<string, AssetBundle> assetBundle;
    public Dictionary<string, GameObject> scenePrefab;

    private ResourceManager()
    {
        assetBundle = new Dictionary<string, AssetBundle>();
        scenePrefab = new Dictionary<string, GameObject>();
    }

    //すでにダウンロード済かどうか調べる
    public bool DoesAlreadyDownloaded(string pathName)
    {
        // Any existing file counts, whatever its contents.
        if (File.Exists(pathName))
        {
            return true;
        }

        return false;
    }

    /**********破棄/************/
    void OnDestroy()
    {
        //ディクショナリーに格納してあるAssetbundleをアンロードしている
        foreach (KeyValuePair<string, AssetBundle> abpair in this.assetBundle)
        {
            // Passing true also unloads every asset already loaded from each bundle.
            abpair.Value.Unload(true);
        }
    }

}
