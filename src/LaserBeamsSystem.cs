/*
 * Draws a two-layer laser beam from the inner renderer toward a target point, stopping at the
 * first raycast hit within fireRange and placing an end-point effect there. ShotLaserBeams sets
 * the target at once, while ShotLaserBeams_Transition moves the beam there over three frames.
 * Update then redraws toward the stored target every frame, so the texture keeps scrolling.
 */
using UnityEngine;

public class LaserBeamsSystem : MonoBehaviour
{
	// Laser components
	
	public float m_ScrollSpeed = 0.3f;
	public float m_NoisSize = 1.0f;
	public float m_PosChangeTimeInterval = 1.0f;

	public GameObject m_InSide;
	public GameObject m_OutSide;
	public GameObject m_LBEndPoint;
	[HideInInspector]
	public Transform StarPoint;
	[HideInInspector]
	public float fireRange;
	/// <summary>
	/// Instance of m_LBEndPoint created in Awake and parented here; ShotLaserBeams moves it to the
	/// beam end.
	/// </summary>
	private Transform m_LBEndPointClone;
	
	public bool m_NeedToFixLaserDirToObject;
	
	private const int TRANSITION_FRAME_COUNT = 3;
	
	private LineRenderer m_LineRendererIn;
	private LineRenderer m_LineRendererOut;

	private Vector3 m_LaserTargetPos;
	private Vector3 m_vecTransition_Origin_Pos;
	private Vector3 m_vecTransition_Expect_Pos;
	
	private int m_nTransition_Frame_Count;

	private RaycastHit m_HitInfo = new RaycastHit();
	
	public Vector3 CurTarget {
		get{ return m_LaserTargetPos; }
	}
	
	void Awake()
	{
		m_LineRendererIn	= m_InSide.GetComponent<LineRenderer>();
		m_LineRendererOut 	= m_OutSide.GetComponent<LineRenderer>();

		GameObject go = Object.Instantiate(m_LBEndPoint) as GameObject;
		m_LBEndPointClone 			= go.transform;
		m_LBEndPointClone.parent 	= this.transform;
		m_LBEndPointClone.localPosition = Vector3.zero;
		m_LBEndPointClone.localScale	= Vector3.one;
	}
	void OnDisable()
	{
		// Clears any unfinished transition, so a re-enabled beam resumes at the stored target.
		m_nTransition_Frame_Count = 0;
	}
	public void ShotLaserBeams_Transition(Vector3 end_pos)
	{
		m_nTransition_Frame_Count = TRANSITION_FRAME_COUNT;
		// The transition starts from wherever the beam last pointed.
		m_vecTransition_Origin_Pos = new Vector3(m_LaserTargetPos.x, m_LaserTargetPos.y, m_LaserTargetPos.z);
		m_vecTransition_Expect_Pos = new Vector3(end_pos.x, end_pos.y, end_pos.z);
	}
	void Update()
	{
		if(m_nTransition_Frame_Count > 0)
		{
			--m_nTransition_Frame_Count;
		
			// Successive frames give rates of 1/3, 2/3 and 1, so the third frame lands exactly on
			// the new end point.
			float lerp_rate = (TRANSITION_FRAME_COUNT - m_nTransition_Frame_Count) / (float)TRANSITION_FRAME_COUNT;
			ShotLaserBeams(m_vecTransition_Origin_Pos + lerp_rate * (m_vecTransition_Expect_Pos - m_vecTransition_Origin_Pos));
		}
		else
		{
			ShotLaserBeams(m_LaserTargetPos);
		}	
	}
	public void ShotLaserBeams(Vector3 expect_end_pos)
	{
		m_LaserTargetPos = expect_end_pos;
		
		m_LineRendererIn.material.mainTextureOffset 	+= new Vector2(Time.deltaTime * m_ScrollSpeed, 0f);
		m_LineRendererOut.material.mainTextureOffset 	+= new Vector2(Time.deltaTime * m_ScrollSpeed, 0f);
		
		Transform trans_IN 	= m_InSide.transform;
		Transform trans_OUT = m_OutSide.transform;
		
		// Both renderers use the direction taken from the inner one's position.
		Vector3 vecDir = (expect_end_pos - trans_IN.position).normalized;
		
		float fDistance = 0f;
		if(Physics.Raycast(trans_IN.position, vecDir, out m_HitInfo, fireRange))
		{
			fDistance = m_HitInfo.distance;
		}
		else
		{
			fDistance = fireRange;
		}
		float fOffset = Time.time * m_ScrollSpeed;
		// Point 1 is given in each renderer's local space, scaled to the hit distance, or to
		// fireRange on a miss.
		m_LineRendererIn.SetPosition(1, fDistance * trans_IN.InverseTransformDirection(vecDir));
		m_LineRendererOut.SetPosition(1, fDistance * trans_OUT.InverseTransformDirection(vecDir));
		
		// Texture tiling grows with length at one repeat per 10 units, so a 50-unit beam repeats 5
		// times.
		m_LineRendererIn.material.mainTextureScale = new Vector2(fDistance * 0.1f, 1f);
		m_LineRendererOut.material.mainTextureScale = new Vector2(fDistance * 0.1f, 1f);
		
		m_LineRendererIn.material.SetTextureScale("_MainTex", new Vector2(0.1f*fDistance*m_NoisSize, m_NoisSize));
		m_LineRendererOut.material.SetTextureScale("_MainTex", new Vector2(0.1f*fDistance*m_NoisSize, m_NoisSize));
		
		m_LineRendererIn.material.SetTextureOffset("_MainTex", new Vector2(-fOffset, 0f));
		m_LineRendererOut.material.SetTextureOffset("_MainTex", new Vector2(-fOffset, 0f));

		// The end effect sits at the hit point, or at fireRange along the beam when nothing is
		// hit.
		m_LBEndPointClone.position = trans_IN.position + vecDir * fDistance;
	}
}
