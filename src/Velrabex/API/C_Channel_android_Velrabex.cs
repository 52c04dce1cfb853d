/*
 * Sends this channel's purchases through a Java SDK class. Init runs the base setup and then
 * SdkManager.init, which passes the current activity to the Java init and keeps the class handle
 * for later calls. doIAP sends the config id with an SdkCallback proxy, whose Java-side success,
 * fail and cancel calls are logged and forwarded to matching Actions that feed the purchase
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velrabex.API;


public class C_Channel_android_Velrabex : IChannel
{
    public override void Init()
    {
        base.Init();
        SdkManager.init();
    }
    public override void doIAP(C_IAP_Config iap_config, string iap_target, DoIapCallbackDelegate callback)
    {
        // Fail reports no extras, while Cancel adds status "cancelled" like the other channels.
        SdkManager.onPay(iap_config.id, new SdkCallback
        {
            Success = ()=>
            {
                callback(true);
            },
            Fail = ()=>
            {
                callback(false);
            },
            Cancel = ()=>
            {
                callback(false, new Dictionary<string,string>{ { "status", "cancelled" } });
            },
        });
    }
}

namespace Velrabex.API
{
    public class SdkCallback : AndroidJavaProxy
    {
        public System.Action Success;
        public System.Action Fail;
        public System.Action Cancel;

        public SdkCallback() : base("com.sdk.manager.SdkCallBack")
        {

        }
        private void Invoke(System.Action action)
        {
            // An Action left null is skipped, so that outcome only logs.
            if(action != null) 
            { 
                action();
            }
        }
        public virtual void onSuccess()
        {
            Debug.Log("SdkCallback/Success");
            Invoke(Success);
        }

        public virtual void onFail()
        {
            Debug.Log("SdkCallback/Fail");
            Invoke(Fail);
        }

        public virtual void onCancel()
        {
            Debug.Log("SdkCallback/Cancel");
            Invoke(Cancel);
        }
    }

    public static class SdkManager
    {
        /// <summary>
        /// Assigned only in init, so onPay needs init to have run first.
        /// </summary>
        private static AndroidJavaClass proxy;

        public static void init()
        {
            Debug.Log("SdkManager/Begin sdk init.");

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    try
                    {
                        proxy = new AndroidJavaClass("com.sdk.manager.SdkManager");
                        proxy.CallStatic("init", jo);
                        Debug.Log("SdkManager/SdkManager init success.");
                    }
                    catch (System.Exception e)
                    {
                        // Init errors are logged, not thrown, so startup goes on without the SDK.
                        Debug.LogException(e);
                    }
                }
            }
        }

        public static void onPay(int payIndex, SdkCallback callBack)
        {
            Debug.Log("SdkManager/Begin IAP call.");
            proxy.CallStatic("onPay", payIndex, callBack);
        }
    }
}
