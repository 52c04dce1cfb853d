/*
 * Spawns a copy of tailingCyclonePrefab at emitPoint's position and rotation every emitInterval
 * seconds.
 */
using UnityEngine;

public class TailingCycloneEmitter : MonoBehaviour
{
	public GameObject tailingCyclonePrefab;

	public float emitInterval;

	public Transform emitPoint;

	private float timeAccum;

	private void Start()
	{
		// Starting the timer at emitInterval makes the first spawn happen on the first Update.
		timeAccum = emitInterval;
	}

	private void Update()
	{
		timeAccum += Time.deltaTime;
		if (timeAccum >= emitInterval)
		{
			timeAccum = 0f;
			if (tailingCyclonePrefab != null)
			{
				Object.Instantiate(tailingCyclonePrefab, emitPoint.position, emitPoint.rotation);
			}
		}
	}
}
