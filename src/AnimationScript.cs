/*
 * Spins the object about Y each frame; each left click starts a delayed spawn of the eff and
 * bullet prefabs, both destroyed after Destroys seconds.
 */
using UnityEngine;
using System.Collections;

public class AnimationScript : MonoBehaviour {

public GameObject eff;
public GameObject bullet;
private int time;
bool animationSwitch;
    public float Delay=1;
    public float Destroys=1;
    public float speed=1;
    int i=1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetMouseButtonDown(0))
        {
            animationSwitch = true;
            StartCoroutine(WaitAndPrint(Delay));
        }
        // Scaled by frame time, so speed is degrees per second.
        transform.Rotate(0,Time.deltaTime*speed,0);

	}
    private IEnumerator WaitAndPrint(float waitTime){
        yield return new WaitForSeconds(waitTime);
        GameObject ga;
        GameObject bu;
        // Pose is read after the wait, so spin during Delay changes the spawn rotation.
        ga = Instantiate(eff, transform.position, transform.rotation) as GameObject;
        bu = Instantiate(bullet, transform.position, transform.rotation) as GameObject;
        ga.name = "eff" + i;
        bu.name = "bulliet"+i;
        i++;
        Destroy(ga, Destroys);
        Destroy(bu, Destroys);
    }
}
