using UnityEngine;

/// <summary>
/// Shakes the widget around its place for a moment, then puts it back.
/// </summary>
public class UIVibration : MonoBehaviour
{
	public float duration = 0.3f;
	public float amplitude = 5f;

	float timeLeft;
	Vector3 origin;

	public void Vibration_start()
	{
		if (timeLeft <= 0f)
			origin = transform.localPosition;
		timeLeft = duration;
	}

	void Update()
	{
		if (timeLeft <= 0f)
			return;
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0f)
			transform.localPosition = origin + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0f);
		else
			transform.localPosition = origin;
	}
}
