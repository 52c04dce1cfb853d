using UnityEngine;

public class UIComboEvent : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}

	void OnEnable()
	{
		Animator animator = this.GetComponent<Animator>();
		// Re-enabling resumes a combo that was frozen mid-animation.
		animator.speed = 1.0f;

	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Called by an animation event; it freezes the animator until AnimationEventPlay runs.
	/// </summary>
	void AnimationEventPause()
	{
		Animator animator = this.GetComponent<Animator>();
		animator.speed = 0.0f;

	}

	public void AnimationEventPlay()
	{
		Animator animator = this.GetComponent<Animator>();
		animator.speed = 1.0f;
	}

	
}
