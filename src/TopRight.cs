/*
 * Snaps the object to vecFrom each time it is enabled, then tweens it to vecTo over fDurationTime
 * seconds.
 */
using UnityEngine;

public class TopRight : MonoBehaviour
{
    public Vector3 vecFrom = new Vector3(0, 0, 0);
    public Vector3 vecTo = Vector3.zero;
    public float fDurationTime = 0.05f;

    void OnEnable()
    {
        transform.localPosition = vecFrom;
        UIHelper.SetWidgetTweenPosition(gameObject, fDurationTime, vecFrom, vecTo, null);
    }
}
