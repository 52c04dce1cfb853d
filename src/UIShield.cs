/*
 * Shows and hides this object with a tip label, and is reachable through the static instance while
 * it exists. ShowShiled shows it and, for a positive delay, starts a timer that hides it after
 * that many real-time seconds (unaffected by Time.timeScale) and then runs the callback.
 * ResetDelayHiden restarts only the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIShield : MonoBehaviour
{
    public static UIShield instance;

    [SerializeField]
    private UILabel uiTips;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void HideShield()
    {
        UIHelper.SetVisible(gameObject, false);
    }

    public void ShowShiled(string tips, int delay_auto_hide, Callback callback)
    {
        // Stops any earlier timer so its hide and callback no longer fire.
        StopAllCoroutines();

        UIHelper.SetVisible(gameObject, true);
        UIHelper.SetLabelText(uiTips, tips);
        if (delay_auto_hide > 0)
        {
            StartCoroutine(delayHidenShield(delay_auto_hide, callback));
        }
    }

    public void ResetDelayHiden(int delay_auto_hide, Callback callback)
    {
        StopAllCoroutines();
        if (delay_auto_hide > 0)
        {
            StartCoroutine(delayHidenShield(delay_auto_hide, callback));
        }
    }
    
    private IEnumerator delayHidenShield(int delay_auto_hide, Callback callback)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + delay_auto_hide)
        {
            yield return null;
        }
        HideShield();
        if (callback != null) callback();
    }
}
