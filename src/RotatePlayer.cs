/*
 * Spins the object about a vertical axis through its starting position while one touch drags, if
 * UIFunctionRoot enables exhibit movement.
 */
using UnityEngine;

public class RotatePlayer : MonoBehaviour {
	Vector3 rotatepos;
	Vector3 defaultScale;

	public float horizontalSpeed = 5.0f;

	void Start()
	{
		rotatepos = transform.position;
		defaultScale = transform.localScale;
	}

	void Update()
	{
		if(UIFunctionRoot.Instance==null||!UIFunctionRoot.Instance.exhibitPlayerMoveBool){
			return;
		}
		if(Input.touchCount==1){
			if(Input.GetTouch(0).phase==TouchPhase.Moved){
				float Xoffset=Input.GetAxis("Mouse X");
				// Both branches equal turning -Xoffset*horizontalSpeed degrees about up; an offset
				// of 0.4 gives 2 degrees about -up.
				if (Xoffset < 0) {
					transform.RotateAround(rotatepos,Vector3.up,Xoffset*-horizontalSpeed);
				}
				if (Xoffset > 0) {
					transform.RotateAround(rotatepos, -Vector3.up, Xoffset*horizontalSpeed);
				}
			}
		}
	}
}
