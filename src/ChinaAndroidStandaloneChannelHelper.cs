/*
 * Persistent receiver for billing results: Awake initializes CmBillingAndroid, and each string
 * passed to OnBillingResult is appended to a static list that purchase coroutines poll and
 * consume.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChinaAndroidStandaloneChannelHelper: MonoBehaviour
{
    private CmBillingAndroid cmBilling;

    public static LinkedList<string> results = new LinkedList<string>();

    void Awake() 
    {
        DontDestroyOnLoad(this);
        cmBilling = CmBillingAndroid.Instance;
	    cmBilling.InitializeApp();
    }

    void OnBillingResult(string result) 
    {
        Debug.Log("BillingResult: " + result);
        results.AddLast(result);
    }
}
