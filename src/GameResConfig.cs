/*
 * Central configuration for asset loading: parallel tables of folder and bundle names, the
 * inner-resource switch, and paths built from Unity's persistent and temporary cache directories.
 * AssetUpdateManager reads assetFoldList by index, along with isInnerRes, assetBaseRWFolder and
 * protocolURLHead, from this singleton.
 */
using UnityEngine;
using System.IO;
using GameToolsOperator;

public class GameResConfig : SingletonClass<GameResConfig>
{
	/// <summary>
	/// Indexes into assetFoldList; skill effects are prefabs ("Prefab/GameObject").
	/// </summary>
	public enum AssetFoldList
	{
		SKILLFX = 3,
	}

	/// <summary>
	/// true inner,false exterior
	/// </summary>
	public bool isInnerRes=false;
	public string resPackage = "UpdatePackage";
	public string unZipAssetName = "ZipAssetTempCache";

	/// <summary>
	/// Index order matters: AssetUpdateManager uses index 6 for animation clips, 7 for animator
	/// controllers and 8 for audio. assetBundleName uses the same positions, so for example index 8
	/// pairs "DataAsset/Audio" with "TotalAudio".
	/// </summary>
	public string[] assetFoldList = new string[]{
		"Scene",
		"Prefab/Font",
		"Prefab/Atlas",
		"Prefab/GameObject", 
	"DataAsset/FontAsset",
		"DataAsset/TextAsset",
		"DataAsset/AnimationClip",
		"DataAsset/AnimatorController",
		"DataAsset/Audio",
		"DataAsset/Texture",
		"DataAsset/Material", 
		"DataAsset/Shader", 
		"DataAsset/TerrainAssetData", 
		"DataAsset/LightProbesAssetData", 
		"DataAsset/NavMeshAssetData" ,
		"DataAsset/CubeMap"
	};

	public string[] assetBundleName = new string[]{ 
		"TotalScene",
		"TotalUIFont",
		"TotalAtlas",
		"TotalGameObject", 
		"TotalFontAsset",
		"TotalTextAsset",
		"TotalAnimationClip",
		"TotalAnimatorController",
		"TotalAudio",
		"TotalTexture",
		"TotalMaterial",
		"TotalShader",
		"DataAsset/TotalTerrainAssetData",
		"DataAsset/TotalLightProbesAssetData",
		"DataAsset/TotalNavMeshAssetData",
		"TotalCubeMap"
	}; 

	public string unZipDirectory {
		get { 
			// Yields <persistentDataPath>/UpdatePackage/ZipAssetTempCache/, with a trailing slash.
			return GameStringOperator.getConcatStringValue (Application.persistentDataPath, "/", resPackage, "/", unZipAssetName, "/");
		}
	}

	private string unZipTempCacheDirectory {
		get { 
			return assetBaseRWFolder;
		}
	}

	public void ClearGameTempCache ()
	{  
		// Recursively deletes the bundle folder under the temporary cache path. After that, bundle
		// file checks fail and loads fall back to Resources.
		if (Directory.Exists (unZipTempCacheDirectory)) {
			Directory.Delete (unZipTempCacheDirectory, true);
		}
	}

	public string protocolURLHead {
		get { 
			return "file:///";
		}
	}

	public string assetBaseRWFolder {
		get { 
			// Ends with a slash so that a folder from assetFoldList can be appended directly.
			return GameStringOperator.getConcatStringValue (Application.temporaryCachePath, "/", resPackage, "/");
		}
	}

	public string assetBaseRWURL {
		get { 
			return GameStringOperator.getConcatStringValue (protocolURLHead, assetBaseRWFolder);
		}
	}

	/// <summary>
	/// Returns the local path for apk.
	/// </summary>
	/// <value>The local path for apk.</value>
	/// 
	public static string localPersistentPathForAPK {
		get {
			// Path.Combine inserts the platform separator, unlike the slash-joined paths above.
			return System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "apk");
		}
	}

	public static string getApkFileFullPath(string apk_file_name) {
		return System.IO.Path.Combine(GameResConfig.localPersistentPathForAPK, apk_file_name);
	}

	/// <summary>
	/// Returns the local save path for cache file.
	/// </summary>
	/// <value>The local path for cache.</value>
	public static string localPersistentPathForCache {
		get {
			return System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, "cache");
		}
	}

	public static string localPersistentVersionFileFullPath {
		get {
			return  System.IO.Path.Combine (UnityEngine.Application.persistentDataPath, "version.txt");
		}
	}
}
