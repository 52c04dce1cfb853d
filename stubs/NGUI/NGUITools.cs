// Stand-in for NGUI's helpers NGUITools and NGUIMath.
using UnityEngine;

public static class NGUITools
{
    // The interface sound volume, kept in PlayerPrefs like NGUI does.
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    /// <summary>Nothing is played here: there is no sound output.</summary>
    public static AudioSource PlaySound(AudioClip clip) { return null; }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }

    public static bool IsActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddWidget<T>(GameObject go) where T : UIWidget { return AddChild(go).AddComponent<T>(); }

    public static GameObject GetRoot(GameObject go) { return go.transform.root.gameObject; }

    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }

    public static void SetActiveRecursively(GameObject go, bool state)
    {
        go.SetActive(state);
        for (int i = 0; i < go.transform.childCount; ++i) SetActiveRecursively(go.transform.GetChild(i).gameObject, state);
    }

    public static void Destroy(Object obj) { if (obj != null) Object.Destroy(obj); }
}

public static class NGUIMath
{
    /// <summary>The share of the way a spring of this strength covers in deltaTime.</summary>
    public static float SpringLerp(float strength, float deltaTime) { return 1f - Mathf.Exp(-strength * Mathf.Min(deltaTime, 1f)); }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }
}
