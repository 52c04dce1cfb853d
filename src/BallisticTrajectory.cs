/*
 * Draws a two-point line from startPosition to endPosition that fades over duration seconds and
 * then destroys itself; the setters write straight into the LineRenderer, so they do nothing until
 * Awake has fetched it.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class BallisticTrajectory : MonoBehaviour
{
	public float duration = 1f;
	private float lifetime = 0f;
	private Color startColor = Color.black;
	private Color endColor = Color.white;
	private Vector3 startpos;
	private Vector3 endpos;
	private LineRenderer trajectoryRenderer;

	[HideInInspector]
	public Vector3 startPosition
	{
		set{ if(trajectoryRenderer!= null){trajectoryRenderer.SetPosition(0, value);startpos = value;}}
	}
	[HideInInspector]
	public Vector3 endPosition
	{
		set{ if(trajectoryRenderer!= null){trajectoryRenderer.SetPosition(1, value);endpos = value;}}
	}

	void Awake()
	{
		trajectoryRenderer = GetComponent<LineRenderer>();
	}

	void Update()
	{
		if(!GameManager.isPause)
		{
			lifetime += Time.deltaTime;
			// Timing pauses while GameManager.isPause is set; past duration the object is
			// destroyed and the last colors drawn use a yellow end.
			if(lifetime> duration)
			{
				Destroy(this.gameObject);
				endColor = Color.yellow;
			}else
			{
				Vector3 _distance = ((endpos - startpos) * lifetime)/duration;
				// Both ends fade linearly: halfway through, the start is gray at 0.25 strength and
				// the end is yellow at 0.5.
				startColor = Color.gray * Mathf.Clamp01(1-(lifetime/duration)) * 0.5F;
				endColor = Color.yellow  * Mathf.Clamp01(1-(lifetime/duration));
			}
			if(trajectoryRenderer!= null)
			{
				trajectoryRenderer.SetColors(startColor, endColor);
			}
		}
	}
	
}
