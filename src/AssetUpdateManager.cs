/*
 * Caches Unity assets of type T in a dictionary keyed by bundle name, "|" and asset name, loading
 * them from bundle files on disk or, as a fallback, from Resources. A load call creates a
 * GameAsset entry and then fills it in one of three ways: synchronously from Resources in
 * inner-resource mode, by a coroutine that reads the bundle through WWW, or at once from the
 * file's bytes. A waiting coroutine, LoadCacheAsset, polls each frame until the entry's
 * isExistCache flag is set and then passes the loaded object to the caller's callback. Unloading
 * goes through GameAsset.Unload, which releases the bundle according to a mode and removes the
 * entry from the singleton's dictionary.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using GameToolsOperator;

/// <summary>
/// There is one singleton per asset type T, so each T keeps its own dictionary. With UnityEngine
/// imported, the Object constraint resolves to UnityEngine.Object.
/// </summary>
public class AssetUpdateManager<T> : SingletonClass<AssetUpdateManager<T>> where T:Object
{
	/// <summary>
	/// The asset data base. Key=assetname,Value=GameAsset
	/// </summary>
	public Dictionary<string, GameAsset> assetDataBase = new Dictionary<string, GameAsset>();
	/// <summary>
	/// Separator between bundle name and asset name in dictionary keys. For example, bundle
	/// "TotalAudio" and asset "hit" give the key "TotalAudio|hit".
	/// </summary>
	private string assetchar = "|";
	/// <summary>
	/// Extension appended to the bundle name to form the bundle's file path on disk.
	/// </summary>
	private string suffixfilter = ".unity3d";

	/// <summary>
	/// Gets the <see cref="AssetUpdateManager{T}"/> with the specified key.
	/// </summary>
	/// <param name="name">The key.</param>
	public GameAsset this[string name]
	{
		get {
			// Returns null for an unknown key instead of throwing. Code that writes through this
			// indexer therefore needs the entry to exist first; StartLoadAsset with a
			// MonoBehaviour depends on LoadGameAsset having created it.
			return ContainAsset(name) ? assetDataBase[name] : null;
		}
	}

	public bool ContainAsset (string name)
	{ 
		return assetDataBase.ContainsKey (name) ? true : false;
	}

	public void RemoveAsset (string name)
	{ 
		if (ContainAsset (name)) {
			assetDataBase.Remove (name);
		}
	}

	/// <summary>
	/// Clears all the asset.
	/// </summary>
	public void ClearAsset ()
	{ 
		// Entries holding a Font are skipped, so their bundles stay loaded, although the whole
		// dictionary is still cleared afterwards. For other entries, UIFont and Texture bundles
		// are unloaded with false so their loaded objects survive, and all others are unloaded
		// with true.
		foreach (string key in assetDataBase.Keys) {
			GameAsset gameAsset = assetDataBase [key];
			if (gameAsset.assetEntity is Font) {
				continue;
			}
			bool isKeepAsset = !(gameAsset.assetEntity is UIFont) && !(gameAsset.assetEntity is Texture);
			if (gameAsset.assetBundle != null) {
				gameAsset.assetBundle.Unload (isKeepAsset);
				gameAsset.assetBundle = null;
			}
		}
		// After the entries are cleared, the bundle disk cache is wiped and capped at 200 MB
		// (200*1024*1024 = 209,715,200 bytes). Unreferenced assets are then released and a garbage
		// collection is forced.
		assetDataBase.Clear ();
		Caching.CleanCache ();
		Caching.maximumAvailableDiskSpace = 200 * 1024 * 1024;
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}

	/// <summary>
	/// Each path array is [folder, bundle] or [folder, bundle, asset]; with two elements the asset
	/// name equals the bundle name. onLoadFinish and args run parallel to dependencyPaths, and args
	/// needs one extra slot at index dependencyPaths.Count for the main asset. For example, two
	/// dependencies use args[0] and args[1], and the main asset uses args[2]. Dependencies are
	/// started in list order before the main asset, but each callback fires only when its own entry
	/// is cached.
	/// </summary>
	public void LoadGameAsset (MonoBehaviour monoBehaviour, string[] assetPathName, List<string[]> dependencyPaths, OnAssetLoadFinish onMainLoadFinish, OnAssetLoadFinish[] onLoadFinish, List<object[]> args)
	{
		string m_pathName = assetPathName [0];
		string m_bundleName = assetPathName [1];
		string m_assetName = assetPathName.Length > 2 ? assetPathName [2] : assetPathName [1];
		SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("main resources;pathName={0},and bundlename={1}, and assetname={2}", m_pathName, m_bundleName, m_assetName));
		int dependencylength = dependencyPaths.Count;
		for (int i = 0; i < dependencylength; i++) { 
			var dependencyPath = dependencyPaths [i];
			var d_pathName = dependencyPath [0];
			var d_bundleName = dependencyPath [1];
			var d_assetName = dependencyPath.Length > 2 ? dependencyPath [2] : dependencyPath [1];
			SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("dependency resources:pathName={0},and bundlename={1}, and assetname={2}", d_pathName, d_bundleName, d_assetName));
			LoadGameAsset (monoBehaviour, d_pathName, d_bundleName, d_assetName, onLoadFinish [i], args [i]);
		}
		LoadGameAsset (monoBehaviour, m_pathName, m_bundleName, m_assetName, onMainLoadFinish, args [dependencylength]);
	}
		
	/// <summary>
	/// The folder is chosen from T and the pathName argument is overwritten. AnimationClip uses
	/// assetFoldList[6] ("DataAsset/AnimationClip"), RuntimeAnimatorController uses [7]
	/// ("DataAsset/AnimatorController"), and any other T loads nothing.
	/// </summary>
	public void LoadAnimatorAsset (MonoBehaviour monoBehaviour, string pathName, string bundleName, string assetName, OnAssetLoadFinish onLoadFinish, params object[] args)
	{
		if (typeof(AnimationClip) == typeof(T)) {
			pathName = SingletonClass<GameResConfig>.instance.assetFoldList [6];
			LoadGameAsset (monoBehaviour, pathName, bundleName, assetName, onLoadFinish, args);
		} else if (typeof(RuntimeAnimatorController) == typeof(T)) { 
			pathName = SingletonClass<GameResConfig>.instance.assetFoldList [7];
			LoadGameAsset (monoBehaviour, pathName, bundleName, assetName, onLoadFinish, args);
		}
	}

	public void ToReplaceAnimationClip (T asset, params object[] args)
	{
		SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("AnimationClip:{0}", asset.name));
		Animator animator = (Animator)args [0];
		AnimationClip clipNew = asset as AnimationClip;
	}

	/// <summary>
	/// Matches OnAssetLoadFinish, so it can serve as a load callback. args[0] must be the Animator
	/// whose controller is replaced; a wrong type throws on the cast, and LoadCacheAsset catches
	/// and logs that exception.
	/// </summary>
	public void ToReplaceAnimatorController (T asset, params object[] args)
	{
		SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("AnimationClip:{0}", asset.name));
		Animator animator = (Animator)args [0];
		RuntimeAnimatorController controllerNew = asset as RuntimeAnimatorController;
		animator.runtimeAnimatorController = controllerNew;
	}

	public void ToPlayAnimationClipAsset (T asset, params object[] args)
	{  
	}

	/// <summary>
	/// Does nothing outside play mode or when T is not AudioClip. Otherwise it loads from
	/// assetFoldList[8] ("DataAsset/Audio") and plays the clip through ToPlayAudioClipAsset as soon
	/// as it is loaded.
	/// </summary>
	public void LoadSoundClipAsset (MonoBehaviour monoBehaviour, string bundleName, string assetName, params object[] args)
	{
		if (!Application.isPlaying)
			return;
		if (typeof(AudioClip) == typeof(T)) {
			string pathName = SingletonClass<GameResConfig>.instance.assetFoldList [8];
			LoadGameAsset (monoBehaviour, pathName, bundleName, assetName, ToPlayAudioClipAsset, args);
		}
	}

	public void ToPlayAudioClipAsset (T asset, params object[] args)
	{  
		SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("AudioClip:{0}", asset.name));
		AudioClip clip = asset as AudioClip;  
		// If a first argument is given, it must be a Vector3; it is passed as the position to the
		// positional PlaySFX overload.
		if (args.Length > 0) {  
			SoundManager.PlaySFX (clip, (Vector3)args [0]);  
		} else {  
			SoundManager.PlaySFX (clip);  
		}        
	}

    /// <summary>
    /// Load the specified GameAsset.
    /// </summary>
    /// <param name="monoBehaviour">Mono behaviour.</param>
    /// <param name="pathName">Path name.</param>
    /// <param name="bundleName">Bundle name.</param>
    /// <param name="assetName">Asset name.</param>
    /// <param name="onLoadFinish">On load finish.</param>
    /// <param name="args">Arguments.</param>
	public void LoadGameAsset (MonoBehaviour monoBehaviour, string pathName, string bundleName, string assetName, OnAssetLoadFinish onLoadFinish, params object[] args)
	{
		// Coroutines cannot run outside play mode, so loading is skipped there.
		if (!Application.isPlaying) {
			return;
		}
		AssetUpdateCollection instance;
		instance = SingletonBehavior<AssetUpdateCollection>.instance;
		MonoBehaviour mb = instance == null ? monoBehaviour : instance;
		string resname = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		// Creates the entry before StartLoadAsset runs, because that method indexes the entry
		// without checking and would get null from the indexer.
		if (!ContainAsset (resname)) { 
			assetDataBase [resname] = new GameAsset (resname, false);
		}
		StartLoadAsset (monoBehaviour, pathName, bundleName, assetName, onLoadFinish, args);
	}

	/// <summary>
	/// Starts the load memory asset.
	/// </summary>
	/// <param name="monoBehaviour">Mono behaviour.</param>
	/// <param name="pathName">Path name.</param>
	/// <param name="bundleName">Bundle name.</param>
	/// <param name="assetName">Asset name.</param>
	/// <param name="onLoadFinish">On load finish.</param>
	/// <param name="args">Arguments.</param>
	public void StartLoadMemoryAsset (MonoBehaviour monoBehaviour, string pathName, string bundleName, string assetName, OnAssetLoadFinish onLoadFinish, params object[] args)
	{ 
		if (!Application.isPlaying || string.IsNullOrEmpty (bundleName) || string.IsNullOrEmpty (assetName))
			return;

		string resname = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		if (!ContainAsset (resname)) { 
			assetDataBase [resname] = new GameAsset (resname, false);
		}
		// In inner-resource mode the asset comes from Resources.Load by bundle name and is marked
		// cached at once. The waiting coroutine started below therefore finishes on its first
		// step.
		if (SingletonClass<GameResConfig>.instance.isInnerRes) { 
			this [resname].assetEntity = GetResourcesLoad (bundleName);
			this [resname].isExistCache = true;
		} else if (!this [resname].isExistCache) { 
			MyStartCoroutine (monoBehaviour, LoadAsyncMemoryAsset (pathName, bundleName, assetName));
		}
		// The waiter is started in every mode, and it registers onLoadFinish before it begins
		// polling.
		MyStartCoroutine (monoBehaviour, LoadCacheAsset (pathName, bundleName, assetName, onLoadFinish, args));
	}

	/// <summary>
	/// Follows the same flow as StartLoadMemoryAsset but uses LoadAsyncAsset, and it does not
	/// create the entry itself.
	/// </summary>
	public void StartLoadAsset (MonoBehaviour monoBehaviour, string pathName, string bundleName, string assetName, OnAssetLoadFinish onLoadFinish, params object[] args)
	{ 
		if (!Application.isPlaying || string.IsNullOrEmpty (bundleName) || string.IsNullOrEmpty (assetName))
			return;

		string resname = GameStringOperator.getConcatStringValue (bundleName, assetchar, assetName); 
		if (SingletonClass<GameResConfig>.instance.isInnerRes) { 
			this [resname].assetEntity = GetResourcesLoad (bundleName);
			this [resname].isExistCache = true;
		} else if (!this [resname].isExistCache) {
			SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("Goto Load asyc Asset.....<{0}>", resname));
			MyStartCoroutine (monoBehaviour, LoadAsyncAsset (pathName, bundleName, assetName, onLoadFinish, args));
		}
		MyStartCoroutine (monoBehaviour, LoadCacheAsset (pathName, bundleName, assetName, onLoadFinish, args));
	}

	public T GetResourcesLoad (string bundlename)
	{ 
		// The bundle name doubles as a Resources path. The as cast yields null when nothing of
		// type T is found there.
		return Resources.Load (bundlename, typeof(T)) as T; 
	}

	/// <summary>
	/// Synchronous variant that returns the asset directly. It returns null outside play mode, for
	/// empty names, or when loading fails; an uncached entry is read from disk immediately, and a
	/// cached one is returned as it is.
	/// </summary>
	public T StartLoadAsset (string pathName, string bundleName, string assetName)
	{ 
		if (!Application.isPlaying || string.IsNullOrEmpty (bundleName) || string.IsNullOrEmpty (assetName))
			return null;

		string resname = GameStringOperator.getConcatStringValue (bundleName, assetchar, assetName); 
		if (!ContainAsset (resname)) 
			assetDataBase [resname] = new GameAsset (resname, false);
		if (SingletonClass<GameResConfig>.instance.isInnerRes) { 
			this [resname].assetEntity = GetResourcesLoad (bundleName);
			this [resname].isExistCache = true;
		} else if (!this [resname].isExistCache) {
			SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("Goto Load Immediate Asset.....<{0}>", resname));
			return LoadAsyncAsset (pathName, bundleName, assetName);
		}
		return LoadCacheAsset (pathName, bundleName, assetName);
	}

	IEnumerator LoadCacheAsset (string pathName, string bundleName, string assetName, OnAssetLoadFinish onLoadFinish, params object[] args)
	{ 
		string resname = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		// The Contains check keeps the same callback from being added to the entry twice. Each
		// waiter later calls only its own callback, not the combined delegate.
		if (this [resname].assetLoadFinish == null || !this [resname].assetLoadFinish.GetInvocationList ().Contains (onLoadFinish)) {
			this [resname].assetLoadFinish += onLoadFinish;
		}
		// Polls once per frame until some loader sets isExistCache.
		while (!this [resname].isExistCache) { 
			yield return new WaitForEndOfFrame ();
		}
		// A finished load with no asset ends the wait without calling back.
		if (this [resname].assetEntity == null) { 
			SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("this asset of resname<{0}> is null,=>yield return", resname));
			yield break;
		}
		// The callback runs only while it is still in the entry's invocation list. An exception it
		// throws is logged so that it does not end the coroutine abruptly.
		if (this [resname].assetLoadFinish != null && this [resname].assetLoadFinish.GetInvocationList ().Contains (onLoadFinish)) {
			try {
				onLoadFinish (this [resname].assetEntity, args);
			} catch (System.Exception e) {
				SingletonClass<LogDebugManager>.instance.LogListShowException (GameStringOperator.getFormatStringValue ("onLoadFinish happen some exceptions:{0}", e.ToString ()));
			}
		}
		yield break;
	}

	T LoadCacheAsset (string pathName, string bundleName, string assetName)
	{ 
		string resname = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		// Returns the cached object, or null if no loader has finished; it never starts a load
		// itself.
		if (this [resname].isExistCache) { 
			return this [resname].assetEntity;
		}
		else {
			return null;
		}
	}

	T LoadAsyncAsset (string pathName, string bundleName, string assetName)
	{ 
		string resname = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		// The path is assetBaseRWFolder + pathName + "/" + bundleName + ".unity3d". For example,
		// "DataAsset/Audio" and "TotalAudio" give
		// "<temporaryCachePath>/UpdatePackage/DataAsset/Audio/TotalAudio.unity3d".
		string relativeAssetPath = GameStringOperator.getConcatStringValue (SingletonClass<GameResConfig>.instance.assetBaseRWFolder, pathName, "/", bundleName, suffixfilter);

		// When the bundle file is missing, it falls back to Resources by bundle name. If that also
		// yields null, it returns null and leaves isExistCache false.
		if (!System.IO.File.Exists (relativeAssetPath)) { 
			T objTemp = GetResourcesLoad (bundleName);
			if (objTemp == null) {
				SingletonClass<LogDebugManager>.instance.LogListShowError ("Sorry! Can not Read the Streaming Asset!");
				return null;
			}
			this [resname].assetEntity = objTemp;
			this [resname].isExistCache = true;
			return objTemp;
		}

		// The file bytes become a bundle at once, and the T asset is loaded from it by name. The
		// bundle is kept on the entry so a later Unload can release it. If the bundle is null or
		// reading throws, isExistCache stays false and null is returned.
		try {
			byte[] data = System.IO.File.ReadAllBytes (relativeAssetPath);
			AssetBundle assetbundle = AssetBundle.CreateFromMemoryImmediate (data);
			if (assetbundle != null) { 
				T assetObj = assetbundle.Load (assetName, typeof(T)) as T;
				this [resname].assetBundle = assetbundle;
				this [resname].assetEntity = assetObj;
				this [resname].isExistCache = true;
				return assetObj;
			}
		} catch (System.Exception e) { 
			SingletonClass<LogDebugManager>.instance.LogListShowException (GameStringOperator.getFormatStringValue ("Load Asset Exception:Message{0}=>StackTrace:{1}", e.Message, e.StackTrace));
		}
		SingletonClass<LogDebugManager>.instance.LogListShowError ("AssetBundle.CreateFromMemoryImmediate==null<Empty!>......");
		return null;
	}

	IEnumerator LoadAsyncMemoryAsset (string pathName, string bundleName, string assetName)
	{   
		string name = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		string relativeAssetPath = GameStringOperator.getConcatStringValue (SingletonClass<GameResConfig>.instance.assetBaseRWFolder, pathName, "/", bundleName, suffixfilter);
		if (!System.IO.File.Exists (relativeAssetPath)) { 
			T objTemp = GetResourcesLoad (bundleName);
			this [name].assetEntity = objTemp;
			this [name].isExistCache = true;
			yield break;
		}
		// The WWW object is disposed when the block ends, but the bundle reference it produced is
		// kept on the entry for later unloading.
		using(WWW www = new WWW(SingletonClass<GameResConfig>.instance.protocolURLHead+relativeAssetPath)) {
			yield return www;
			AssetBundle _assetbundle = www.assetBundle;
			this [name].assetEntity = _assetbundle != null ? _assetbundle.Load (assetName, typeof(T)) as T : null;
			this [name].assetBundle = _assetbundle;
			this [name].isExistCache = true;
		} 
		yield break;
	}

	/// <summary>
	/// Takes the same steps as LoadAsyncMemoryAsset. The callback is delivered by the
	/// LoadCacheAsset coroutine started alongside it, not by this loader.
	/// </summary>
	IEnumerator LoadAsyncAsset (string pathName, string bundleName, string assetName, OnAssetLoadFinish onLoadFinish, params object[] args)
	{   
		string name = GameStringOperator.getConcatStringValue (bundleName,assetchar,assetName); 
		string relativeAssetPath = GameStringOperator.getConcatStringValue (SingletonClass<GameResConfig>.instance.assetBaseRWFolder, pathName, "/", bundleName, suffixfilter);
		if (!System.IO.File.Exists (relativeAssetPath)) { 
			T objTemp = GetResourcesLoad (bundleName);
			this [name].assetEntity = objTemp;
			this [name].isExistCache = true;
			yield break;
		}
		using(WWW www = new WWW(SingletonClass<GameResConfig>.instance.protocolURLHead+relativeAssetPath)) {
			yield return www;
			AssetBundle _assetbundle = www.assetBundle;
			this [name].assetEntity = _assetbundle != null ? _assetbundle.Load (assetName, typeof(T)) as T : null;
			this [name].assetBundle = _assetbundle;
			this [name].isExistCache = true;
		} 
		yield break;
	}

	/// <summary>
	/// Unloads the asset.
	/// UnloadStyleMode.ForceFalse,decrease memory
	/// UnloadStyleMode.ForceTrue,TAB memory
	/// unloadType=UnloadStyleMode.ForceNone
	/// </summary>
	/// <param name="bundlename">Bundlename.</param>
	/// <param name="assetname">Assetname.</param>
	/// <param name="loadFinish">Load finish.</param>
	/// <param name="isForceUnload">Unload type.</param>
	public void UnLoad (string bundlename, string assetname, OnAssetLoadFinish loadFinish = null, UnloadStyleMode isForceUnload = UnloadStyleMode.ForceNone)
	{ 
		string resName = GameStringOperator.getConcatStringValue (bundlename,assetchar,assetname);
		// Has no effect in inner-resource mode, where entries hold Resources objects without a
		// bundle. Unknown keys are also ignored.
		if (SingletonClass<GameResConfig>.instance.isInnerRes) {
			return;
		}
		if (ContainAsset (resName)) {
			this [resName].Unload (loadFinish, isForceUnload);
		}
	}

	/// <summary>
	/// Runs the coroutine on the AssetUpdateCollection singleton when one exists, so the load does
	/// not depend on the caller's object staying active. Otherwise it runs on the caller's
	/// MonoBehaviour. It refuses to start whenever the caller passed null, even if the collection
	/// exists.
	/// </summary>
	void MyStartCoroutine (MonoBehaviour monoBehaviour, IEnumerator iEnumerator)
	{
		AssetUpdateCollection instance;
		instance = SingletonBehavior<AssetUpdateCollection>.instance;
		MonoBehaviour mb = instance == null ? monoBehaviour : instance;
		if (monoBehaviour != null) {
			mb.StartCoroutine (iEnumerator);
		} else { 
			SingletonClass<LogDebugManager>.instance.LogListShowError ("This MonoBehaviour isnot mounted on a host");
		}
	}

	/// <summary>
	/// One cache entry. isExistCache marks that a loader finished, with or without an asset;
	/// assetBundle is the source bundle when the asset was loaded from a file; assetLoadFinish
	/// collects callbacks registered by LoadCacheAsset.
	/// </summary>
	public class GameAsset
	{
		public string assetName;
		public bool isExistCache;
		public T assetEntity;
		public AssetBundle assetBundle;
		public OnAssetLoadFinish assetLoadFinish;

		public GameAsset (string assetName, bool isExistCache)
		{
			this.assetName = assetName;
			this.isExistCache = isExistCache;
		}

		public void Unload (OnAssetLoadFinish assetLoadFinish, UnloadStyleMode isForceUnload)
		{
			if (assetLoadFinish != null) {
				foreach (var item in assetLoadFinish.GetInvocationList()) {
					assetLoadFinish -= (OnAssetLoadFinish)item;
				}
			}
			Unload (isForceUnload);
		}

		/// <summary>
		/// ForceFalse and ForceTrue call AssetBundle.Unload with false or true. ForceNone, or any
		/// other value, keeps loaded objects for Texture and UIFont and unloads them for everything
		/// else. A Font entry's bundle is never unloaded, and that early return also leaves the
		/// entry in the dictionary.
		/// </summary>
		public void Unload (UnloadStyleMode isForceUnload)
		{ 
			if (assetBundle != null) { 
				if (isForceUnload == UnloadStyleMode.ForceFalse) {
					if (assetEntity is Font) {
						return;
					}
					assetBundle.Unload (false);
				} else if (isForceUnload == UnloadStyleMode.ForceTrue) {
					if (assetEntity is Font) {
						return;
					}
					assetBundle.Unload (true);
				} else { 
					bool isKeepAsset = !(assetEntity is Texture || assetEntity is UIFont);
					bool isKeepAsFont = !(assetEntity is Font);
					if(isKeepAsFont)
					{
						assetBundle.Unload (isKeepAsset);
					}else
					{
						SingletonClass<LogDebugManager>.instance.LogListShowError("I do not unload font!!");
						return;
					}
					SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("Unload:{0}[{1}]",assetName,isKeepAsset));
				}
				assetBundle = null;
			} else if (SingletonBehavior<AssetUpdateCollection>.instance != null && SingletonBehavior<AssetUpdateCollection>.instance.gameObject.activeInHierarchy) { 
				SingletonBehavior<AssetUpdateCollection>.instance.StartCoroutine (UnloadUnusedAssets (0.35f));
				SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("Unload:{0}[{1}]", assetName, System.DateTime.Now.ToString ()));
			} else { 
				Resources.UnloadUnusedAssets ();
				SingletonClass<LogDebugManager>.instance.LogListShowError ("UnloadUnusedAssets Immediately");
			}
			// Removes the entry through the singleton, so a later load of the same key creates a
			// fresh, uncached entry.
			SingletonClass<AssetUpdateManager<T>>.instance.RemoveAsset (assetName);
		}

		/// <summary>
		/// Checks every delay seconds (0.35 s as called above) and waits as long as the collection
		/// exists and is active in the hierarchy. Only after that does it release unused assets.
		/// </summary>
		IEnumerator UnloadUnusedAssets (float delay)
		{ 
			while (SingletonBehavior<AssetUpdateCollection>.instance != null && SingletonBehavior<AssetUpdateCollection>.instance.gameObject.activeInHierarchy) { 
				yield return new WaitForSeconds (delay);
			}
			SingletonClass<LogDebugManager>.instance.LogListShowError (GameStringOperator.getFormatStringValue ("Unload Finished:{0}=>[{1}]", assetName, System.DateTime.Now.ToString ()));
			Resources.UnloadUnusedAssets ();
		}
	}

	/// <summary>
	/// Callback signature for finished loads; args carries the extra values the caller passed with
	/// the load request.
	/// </summary>
	public delegate void OnAssetLoadFinish (T asset, params object[] args);
}
