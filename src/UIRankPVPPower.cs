/*
 * Shows a PVP rank result and animates a score counting from an old value to a new one. ShowScore
 * sets both scores and shows the score node, and startShowNum has Update step the value toward the
 * target over about animation_time seconds. On arrival the target is held for holdon_time before
 * the node hides, and stopShowNum ends this early. showNum draws the value as digit sprites. The
 * confirm button and OnDestroy both go through UIManager under the name UIRank_PVP_Power_Root.
 */
using UnityEngine;

public class UIRankPVPPower : UIBase 
{
	public GameObject m_camera;
	
	public UILabel m_my_name_label;
	public GameObject m_my_PVPLevelRoot_gameobject;
	public UILabel m_my_PVPLevelNum_label;
	public GameObject m_my_PowerRoot_gameobject;
	public UILabel m_my_PowerNum_label;
	public UISprite[] m_my_rankNum_sprite;
	public GameObject m_my_rankNumRoot_gameobject;
	
	public UILabel m_opponent_name_label;
	public GameObject m_opponent_PVPLevelRoot_gameobject;
	public UILabel m_opponent_PVPLevelNum_label;
	public GameObject m_opponent_PowerRoot_gameobject;
	public UILabel m_opponent_PowerNum_label;
	public UISprite[] m_opponent_rankNum_sprite;
	public GameObject m_opponent_rankNumRoot_gameobject;
	
	public UIButton m_confirm_button;
	
	public GameObject m_ranknode_gameobject;
	
	public GameObject m_scorenode_gameobject;
	public GameObject m_scoreNum_node_gameboject;
	public UISprite[] m_score_Num_sprite;
	
	
	private float old_score;
	private float new_score;
	private float temp_num;
	private float animation_time = 1.0f;
	private float temp_time;
	private float holdon_time = 0.5f;
	
	private bool start_show_score = false;
	
	void Start()
	{
		RegisterEvent();
	}

	void Update()
	{
		if(start_show_score)
		{
			// Spreads the full difference over animation_time; for example, going from 100 to 160
			// in one second adds about 0.96 per frame at 60 frames a second.
			old_score += Time.deltaTime/animation_time * temp_num;
			// Once the target is reached, the value is clamped to it and temp_time counts the hold
			// before hiding.
			if(old_score >=  new_score)
			{
				temp_time+= Time.deltaTime;
				if(temp_time >= holdon_time)
				{
					start_show_score = false;
					m_scorenode_gameobject.SetActive(false);
				}
				old_score = new_score;
			}
			showNum((int)old_score);
		}
	}
	
	void OnEnable()
	{
		m_ranknode_gameobject.GetComponent<Animator>().speed = 0.8f;
	}
	
	protected override void RegisterEvent()
	{
		UIHelper.AddBtnClickEventListener(m_confirm_button.gameObject, OnClickConfirmBtn);
	}
	
	private void OnClickConfirmBtn(GameObject go)
	{
		m_ranknode_gameobject.SetActive(false);
		UIManager.DestroyUI("UIRank_PVP_Power_Root");
	}
	
	void OnDestroy()
	{
		UIManager.RemoveUI("UIRank_PVP_Power_Root");
	}
	
	/// <summary>
	/// Only prepares state; counting starts with startShowNum.
	/// </summary>
	public void ShowScore(int score1, int score2)
	{
		m_camera.GetComponent<Camera>().nearClipPlane = 0.1f;
		
		temp_time = 0;
		old_score = score1; new_score = score2;
		// temp_num is the total change, spread over animation_time in Update.
		temp_num = new_score - old_score;
		for(int i = 0; i < m_score_Num_sprite.Length; ++i)
		{
			m_score_Num_sprite[i].gameObject.SetActive(false);
		}
		m_scorenode_gameobject.SetActive(true);
	}
	
	private void showNum(int num)
	{
		// Digit i is (num / 10^i) % 10 for the six lowest places; a place whose quotient is zero
		// stays hidden, so leading zeros never show and 0 shows no digits.
		for(int i = 0; i < 6; ++i)
		{
			int num_temp = num / (int)System.Math.Pow(10, i);
			if(num_temp > 0)
			{
				int num_result = num_temp % 10;
				m_score_Num_sprite[i].spriteName = num_result.ToString();
				m_score_Num_sprite[i].gameObject.SetActive(true);
				// The node shifts 35 units per extra digit and ends at the highest shown digit;
				// for example, 345 puts it at -140.
				m_scoreNum_node_gameboject.transform.localPosition = new Vector3(-210 + 35*i, 0, 0);
			}
			else
			{
				m_score_Num_sprite[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void	startShowNum()
	{
		start_show_score = true;
	}
	
	public void	stopShowNum()
	{
		start_show_score = false;
		m_scorenode_gameobject.SetActive(false);
		m_ranknode_gameobject.SetActive(false);
	}
}
