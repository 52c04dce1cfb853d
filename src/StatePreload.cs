/*
 * Drives the intermediate scene: on Start it asks SceneTransitManager to load the pending target,
 * and on destruction reports the load finished.
 */
using UnityEngine;


public class StatePreload : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        SceneTransitManager.instance.LoadTargetLevel(true);
	}

    void OnDestroy()
    {      
        SceneTransitManager.instance.OnTargetLevelLoaded();
    }

    void SceneToNewScene(params object[] args)
    {
        SingletonClass<LogDebugManager>.instance.LogListShowWarning("Start To Load New Scene!");
    }
}
