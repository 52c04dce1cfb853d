/*
 * Fetches an asset bundle from url into a local file, then loads the GameObject named realName
 * from that file, caches it in the ResourceManager prefab table and reports through
 * OnLoadeFinished. StartDownload chooses the path: Download runs when the file is absent and url
 * is set, then hands off to Load; otherwise Load runs directly.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class ManualDownload : MonoBehaviour
{
    public string Name;
    public string realName;
    public string url;
    [HideInInspector]
    public float progress;
    [HideInInspector]
    public bool downloadFinshed;

    public Callback OnLoadeFinished;

    private void Start()
    { }

    IEnumerator Download()
    {
        WWW www = new WWW(url);

        while (!www.isDone)
        {
            progress = www.progress;
            yield return null;
        }

        yield return www;

        File.WriteAllBytes(Name, www.bytes);
        progress = 1;
        downloadFinshed = true;
        // Started by name so StopDownload can stop it with StopCoroutine(string).
        StartCoroutine("Load");
    }

    IEnumerator Load()
    {
        WWW www = new WWW("file:///" + Name);

        while (!www.isDone)
        {
            yield return null;
        }

        yield return www;

        GameObject res = www.assetBundle.Load(realName, typeof(GameObject)) as GameObject;

        if (res != null)
        {
            // The cached prefab stays inactive, so copies made from it start inactive too.
            res.SetActive(false);
        }

        // Only the first load of a given realName is cached and instantiated; later loads just
        // fire the callback.
        if (!ResourceManager.Instance.scenePrefab.ContainsKey(realName))
        {
            ResourceManager.Instance.scenePrefab.Add(realName, res);

            GameObject scene = Instantiate(res) as GameObject;


            foreach (Transform t in scene.GetComponentsInChildren<Transform>())
            {
            }

        }
        if (OnLoadeFinished != null)
        {
            OnLoadeFinished();
        }


    }


    public void StartDownload()
    {
        progress = 0.0f;
        downloadFinshed = false;

        if (!ResourceManager.Instance.DoesAlreadyDownloaded(this.Name) && url != null)
        {
            StartCoroutine("Download");
        }
        else
        {
            StartCoroutine("Load");
        }

    }

    public void StopDownload()
    {
        if (!downloadFinshed)
        {
            StopCoroutine("Download");
        }
        else
        {
            StopCoroutine("Load");
        }
    }
}
