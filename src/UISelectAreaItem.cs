/*
 * Slides the object left by distance when its UIToggle turns on and right by the same amount when
 * it turns off, spread over duration seconds.
 */
using UnityEngine;

public class UISelectAreaItem : MonoBehaviour 
{
	public float duration = 2f;
	public float distance = 100f;
    
	private UIToggle mToggle;
	private bool mMove = false;
	private bool mIsSelected;
	private float moveDistance;
    private  int initToggle;

    void Start()
    {
        mToggle = GetComponent<UIToggle>();
        if (mToggle != null)
        {
            EventDelegate.Add(mToggle.onChange, OnToggleChange);
        }
    }
	void Update () 
	{
		if(mMove)
		{
			// Speed is distance / duration (50 units per second at the defaults); the last step is
			// clamped to what remains so the total equals distance.
			float move = distance * Time.deltaTime / duration;
			if(moveDistance <= move)
			{
				move = moveDistance;
			 	mMove = false;
			}
            
			moveDistance -= move;
			if(mIsSelected)
            {   //move to left
				transform.localPosition += Vector3.left * move;
			}
            else 
            {
                //move to right
				transform.localPosition += Vector3.right * move;
			}
        }
    }

    private void OnToggleChange()
    {
        // The first onChange call is only counted and moves nothing.
        if (initToggle <= 0)
        {
            initToggle++;
            return;
        }
        moveDistance = distance;
        mIsSelected = UIToggle.current.value;
        mMove = true;
    }
}
