using UnityEngine;

public class TestTarget : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		bHit = false;

		AnimationEvent evt = new AnimationEvent();

		// OnHit runs 0.833 s into the clip and destroys the parent object, so a Hit removes the
		// target once the clip reaches that point.
		evt.time = 0.833f;

		evt.functionName = "OnHit";

		this.animation["Take 001"].clip.AddEvent(evt);
	}

	private bool bHit;
	// Update is called once per frame
	void Update () 
	{

		if (bHit)
		{
			this.animation.Play("Take 001");

			bHit = false;

		}

	}

	void Hit()
	{

		bHit = true;
	}

	void OnHit()
	{
		Destroy(this.transform.parent.gameObject);
	}

}
