/*
 * Places one copy of a cached scene prefab at this object's pose, with colliders stripped and
 * meshes statically batched.
 */
using UnityEngine;

public class TestDownloadScene : MonoBehaviour
{

    public string sceneName;

    [HideInInspector]
    public GameObject scene;

    public GameObject testScene;

    public void LoadSceneSample()
    {
        // A non-null scene means a copy already exists, so repeat calls do nothing.
        if (string.IsNullOrEmpty(sceneName) || scene != null)
        {
            return;
        }



        // On a miss the out parameter resets scene to null, so a later call can retry.
        if (ResourceManager.Instance.scenePrefab.TryGetValue(sceneName, out scene))
        {

            scene = Instantiate(scene) as GameObject;

            scene.SetActive(true);

            foreach (Transform t in scene.GetComponentsInChildren<Transform>())
            {
                Collider c = t.gameObject.collider;
                if (c != null) { Destroy(c); }
            }

            StaticBatchingUtility.Combine(scene);

            scene.transform.position = this.transform.position;
            scene.transform.rotation = this.transform.rotation;
            scene.transform.localScale = this.transform.localScale;

        }
    }
}
