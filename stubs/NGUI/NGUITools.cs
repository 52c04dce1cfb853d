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
