using UnityEngine;

public class Translation : MonoBehaviour {
    public Vector3 translateDirection;
    public float TranslateSpeed;
	
	// Update is called once per frame
	void Update () {
            // Velocity scales with cos(Time.time), so the object swings back and forth about its
            // start with a period of 2π, about 6.28 seconds.
            transform.localPosition += translateDirection * TranslateSpeed * Mathf.Cos(Time.time) * Time.deltaTime;
	
	}
}
