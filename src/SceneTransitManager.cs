/*
 * Coordinates a two-step scene change through an intermediate "GamePreLoad" scene. LoadLevelAsync
 * records the target, loads the intermediate scene's dependencies and switches to that scene. A
 * StatePreload object there calls LoadTargetLevel(true), which swaps dependency sets and starts
 * doLoadLevel. When that object is destroyed, OnTargetLevelLoaded runs the stored callback and
 * releases the intermediate scene's assets. This class is not a MonoBehaviour, so its coroutines
 * are started on the AssetUpdateCollection singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameToolsOperator;

public class SceneTransitManager
{
	//获取单例
	public static SceneTransitManager instance
	{
		// The nested class's static field is created when this property is first read, giving one
		// shared instance.
		get { return NestedClass.instance; }
	}
	//内嵌一个过度场景的名字
	private const string loading_level_name = "GamePreLoad";
    public AssetBundle bundleScene;
	private string async_target_level_name = string.Empty;
	private bool is_async_loading_level = false;
	private string current_level_name = string.Empty;
	private Callback callback_on_target_level_loaded;
	//异步加载过度场景
	public void LoadLevelAsync(string target_level_name,Callback _callback_on_target_level_loaded )
	{
		async_target_level_name = target_level_name;
		// Reloading the current level skips the intermediate scene: the callback runs 0.8 s later
		// on its own, and LoadTargetLevel(false) reloads without touching dependency assets.
		if (current_level_name != target_level_name)
		{
			//异步加载降响应方法注入进来
			callback_on_target_level_loaded = _callback_on_target_level_loaded;
			//载入需要加载的(过度)场景中的依赖资源
			SingletonBehavior<AssetUpdateCollection>.instance.LoadSceneDenpendencyAsset(loading_level_name,true);
            SingletonBehavior<AssetUpdateCollection>.instance.StartCoroutine(enter_loading_level());
		}
		else
		{
			if (_callback_on_target_level_loaded != null)
			{
                SingletonBehavior<AssetUpdateCollection>.instance.StartCoroutine(Wait(0.8f, _callback_on_target_level_loaded));
			}
			LoadTargetLevel(false);
		}
	}

    IEnumerator Wait(float m_Seconds, Callback _callback_on_target_level_loaded)
    {
        float start = Time.realtimeSinceStartup;
        // Measured in real time, so the delay ignores Time.timeScale.
        while (Time.realtimeSinceStartup < start + m_Seconds)
        {
            yield return null;

        }
        _callback_on_target_level_loaded();
    }

	//在过度场景中加载真实的场景
	public void LoadTargetLevel(bool load_asset)
	{
		if (load_asset)
		{
			//回收过度场景中的依赖资源
			SingletonBehavior<AssetUpdateCollection>.instance.LoadSceneDenpendencyAsset(loading_level_name,false);
			//载入需加载场景的依赖资源
			SingletonBehavior<AssetUpdateCollection>.instance.LoadSceneDenpendencyAsset(async_target_level_name,true);
		}
		// Copied and cleared so each pending target is handed to doLoadLevel once.
		string _temp = async_target_level_name;
		async_target_level_name = string.Empty;
	    SingletonBehavior<AssetUpdateCollection>.instance.StartCoroutine(doLoadLevel(_temp));
	}
	
	//进入过度场景
	IEnumerator enter_loading_level()
	{
		is_async_loading_level = true;
		// The switch waits until the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		Application.LoadLevel(loading_level_name);
	}

	public void OnTargetLevelLoaded()
	{
        SingletonBehavior<AssetUpdateCollection>.instance.StartCoroutine(delay_response_target_level_loaded_event());
    }
    //经过一帧之后资源一些变量进行资源的回收
    IEnumerator delay_response_target_level_loaded_event()
    {
        // One frame passes before the callback runs; then the intermediate scene's dependencies
        // are released, unused assets are unloaded and a GC is forced.
        yield return new WaitForEndOfFrame();
		//当需要加载原始场景的callback赋值后进行调用
		if (callback_on_target_level_loaded != null)
		{
			callback_on_target_level_loaded();
		}

		//加载场景之后，销毁过度场景并回收资源
		SingletonBehavior<AssetUpdateCollection>.instance.LoadSceneDenpendencyAsset(loading_level_name,false);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	//执行资源的载入逻辑
    public IEnumerator doLoadLevel(string level_name)
    {
        current_level_name = level_name;
        float startTime = Time.realtimeSinceStartup;
        // The previous scene bundle is unloaded with false, which keeps objects already loaded
        // from it, and is dropped before the next one is fetched.
        if (bundleScene != null)
        {
            bundleScene.Unload(false);
            bundleScene = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        //如果不是内置资源,读写目录下存在场景包时从该包载入场景
        if (!SingletonClass<GameResConfig>.instance.isInnerRes)
        {
            // The bundle path is "<first asset folder>/Levels/<level>.unity3d"; existence is
            // checked under assetBaseRWFolder, but the download goes through assetBaseRWURL with
            // the same relative part.
            string file_relative_root_path = string.Format("{0}/Levels/{1}.unity3d",
                SingletonClass<GameResConfig>.instance.assetFoldList[0], current_level_name);
            string url = string.Empty;
            string relativeAssetPath = GameStringOperator.getConcatStringValue(new string[] { SingletonClass<GameResConfig>.
                instance.assetBaseRWFolder,file_relative_root_path });
            if (System.IO.File.Exists(relativeAssetPath))
            {
                url = GameStringOperator.getConcatStringValue(new string[] { SingletonClass<GameResConfig>.instance.assetBaseRWURL,
                    file_relative_root_path });
            }
            else
            {
                // With no bundle on disk, the level is loaded from the build by name and the
                // coroutine stops.
                AsyncOperation async = Application.LoadLevelAsync(current_level_name);
                yield return async;
                yield break;
            }
            using (WWW wwwScene = new WWW(url))
            {
                yield return wwwScene;
                if (wwwScene.isDone && string.IsNullOrEmpty(wwwScene.error) && wwwScene.assetBundle != null)
                {
                    // The bundle is kept in bundleScene so Unity can resolve the scene name from
                    // it; on failure the error is only logged, and the load by name below still
                    // runs.
                    bundleScene = wwwScene.assetBundle;
                }
                else
                {
                    SingletonClass<LogDebugManager>.instance.LogListShowError(
                        GameStringOperator.getFormatStringValue("wwwPreload.error:{0},wwwPreload.assetBundle != null->{1}",
                            wwwScene.error, wwwScene.assetBundle != null));
                }
            }
            float endTime = Time.realtimeSinceStartup;
            float duration = endTime - startTime;
            // Pads the bundle path to at least one second in total: a 0.3 s download waits another
            // 0.7 s.
            if (duration < 1f)
            {
                yield return new WaitForSeconds(1f - duration);
            }
        }
        AsyncOperation targetAsync = Application.LoadLevelAsync(current_level_name);
        yield return targetAsync;
    }

	//内嵌一个静态类
	internal class NestedClass
	{
		internal static readonly SceneTransitManager  instance  = new SceneTransitManager();
	}
}
