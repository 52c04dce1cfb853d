/*
 * On Android this component survives scene loads, and each time the app regains focus it has the
 * current activity apply a fixed system UI visibility value to its decor view, hiding the
 * navigation bar. On other platforms it destroys itself in Awake, so the focus handler never runs
 * there.
 */
using UnityEngine;
using System;

public class AndroidHelper : MonoBehaviour {
    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android) {
            DontDestroyOnLoad(this);
        } else {
            Destroy(this);
        }
    }

    void OnApplicationFocus(bool focus) {
        if (focus) {
            AndroidHideNavigationBar();
        }
    }

    // http://developer.android.com/training/system-ui/navigation.html
    void AndroidHideNavigationBar() {
        try {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity    = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // activity.getWindow().getDecorView().setSystemUiVisibility(), run on the UI thread
            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                using (var window = activity.Call<AndroidJavaObject>("getWindow"))
                using (var view = window.Call<AndroidJavaObject>("getDecorView"))
                        view.Call("setSystemUiVisibility", 5894);
            }));
        } catch (Exception e) {
            // Errors from the Java calls are only logged as warnings, so a failed hide never
            // interrupts a focus change.
            Debug.LogWarning("Error hide Android navigation bar: " + e);
        }
    }
}
