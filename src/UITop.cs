/*
 * On every enable, tweens this object's position from vecFrom to vecTo over fDurationTime seconds.
 */
using UnityEngine;

public class UITop : MonoBehaviour {

    public Vector3 vecFrom = new Vector3(0f, 100f, 0f);
    public Vector3 vecTo = Vector3.zero;
    public float fDurationTime = 0.05f;

    void OnEnable()
    {
        UIHelper.SetWidgetTweenPosition(gameObject, fDurationTime, vecFrom, vecTo, null);
    }
}
