/*
 * Shows one camera from a list at a time. Awake turns every listed camera off, and Start turns on
 * the one at startVisibleCamIdx if that index is in range. Switch activates the camera at a given
 * index, waiting first for the positive delay stored at the same index in switchDelayTimes.
 * curCamera holds the active camera so each switch can turn it off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwitchCamera : MonoBehaviour
{
    public List<Camera> cameras = null;
    public List<float> switchDelayTimes = null;
    public int startVisibleCamIdx = 0;

    private Camera curCamera = null;

    private void Awake()
    {
        if (null == cameras)
            cameras = new List<Camera>();

        for (int i = 0; i < cameras.Count; i++)
        {
            cameras[i].gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        if (cameras.Count > 0 && startVisibleCamIdx >= 0 && startVisibleCamIdx < cameras.Count)
        {
            cameras[startVisibleCamIdx].gameObject.SetActive(true);
            curCamera = cameras[startVisibleCamIdx];
        }
    }

    private void Switch(int i)
    {
        // With delays {0, 1.5}, Switch(0) acts at once and Switch(1) after 1.5 seconds; an index
        // past the delay list also switches at once.
        if (null != switchDelayTimes && i >= 0 && i < switchDelayTimes.Count && switchDelayTimes[i] > 0)
        {
            StartCoroutine(DelaySwitch(i));
        }
        else
        {
            DoSwitch(i);
        }
    }

    private IEnumerator DelaySwitch(int i)
    {
        yield return new WaitForSeconds(switchDelayTimes[i]);
        DoSwitch(i);
    }

    private void DoSwitch(int i)
    {
        if (null != curCamera)
            curCamera.gameObject.SetActive(false);
        curCamera = cameras[i];
        curCamera.gameObject.SetActive(true);
    }
}
