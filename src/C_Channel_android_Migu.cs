/*
 * Sends purchases through CmBillingAndroid. Init creates a persistent "ChannelHelper" object whose
 * component collects billing results, and doIAP starts a coroutine on it that polls that shared
 * list until a line for the requested platform id appears. The coroutine then maps the line's
 * status to the purchase callback and removes the line. ExitWithUI hands the quit dialog to the
 * Java GameInterface, whose confirm callback quits the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_Channel_android_Migu : IChannel
{
    private class GameExitCallbackImpl : AndroidJavaProxy 
    {
        public GameExitCallbackImpl() : base("cn.cmgame.billing.api.GameInterface$GameExitCallback")
        {

        }
        public void onConfirmExit()
        {
            ThreadHelper.RunUiThread(()=> 
            {
                Application.Quit();
            });
            // Blocks the Java callback thread for 1.5 s after Application.Quit has been queued
            // through ThreadHelper.RunUiThread.
            System.Threading.Thread.Sleep(1500);
        }

        public void onCancelExit()
        {
        }

    }

    public override void Init() 
    {
        base.Init();
        
        var Host = new GameObject("ChannelHelper", typeof(ChinaAndroidStandaloneChannelHelper));
        GameObject.DontDestroyOnLoad(Host);

    }

    public override void doIAP(C_IAP_Config iap_config, string iap_target, DoIapCallbackDelegate callback)
    {
        // Needs Init to have run first, because Find returns null when no "ChannelHelper" object
        // exists.
        GameObject.Find("ChannelHelper").GetComponent<ChinaAndroidStandaloneChannelHelper>().
            StartCoroutine(_doIap(iap_config, iap_target, callback));
    }

    private IEnumerator _doIap(C_IAP_Config iap_config, string iap_target, DoIapCallbackDelegate callback)
    {
        string index = iap_config.platformId;
        // The last two arguments name the receiving GameObject and method, which match the helper
        // object created in Init and its OnBillingResult.
        CmBillingAndroid.Instance.DoBilling(true, true, index, String.Empty, "ChannelHelper", "OnBillingResult");
        
        var results = ChinaAndroidStandaloneChannelHelper.results;
        while (true)
        {
            foreach(var result in results)
            {
                var resultLines = result.Split('|');
                // Lines for other billing ids stay in the list for the coroutine that is waiting
                // on them.
                if (resultLines[0] != index)
                    continue;
                // Example: with index "12", the line "12|3" reports a cancel and "12|1" reports
                // success, while "12|2" or any unknown status reports failure with the whole line
                // as "detail".
                switch(resultLines[1])
                {
                case "1":
                    callback(true);
                    break;
                case "3":
                    callback(false, new Dictionary<string,string>{ { "status", "cancelled" } });
                    break;
                case "2":
                default:
                    callback(false, new Dictionary<string,string>{ { "detail", result } });
                    break;
                }
                // The coroutine ends right after this removal, so the foreach never goes on over
                // the changed list.
                results.Remove(result);
                yield break;
            }
            // No matching line yet, so wait one frame and scan again; the wait has no timeout.
            yield return null;
        }
    }

    public override void ExitWithUI() 
    {
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var curActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
        curActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                var gameClz =new AndroidJavaClass("cn.cmgame.billing.api.GameInterface");
                gameClz.CallStatic("exit", curActivity, new GameExitCallbackImpl());
            }));
    }
}
