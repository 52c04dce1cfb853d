using UnityEngine;

public class Rotator : MonoBehaviour {
	public Vector3 rotateDirection;
	public float rotateSpeed;
	
	// Update is called once per frame
	void Update () {
		// Each axis turns by rotateDirection times rotateSpeed degrees per second, independent of
		// frame rate.
		transform.localEulerAngles +=  rotateDirection * rotateSpeed * Time.deltaTime;
	
	}
}
