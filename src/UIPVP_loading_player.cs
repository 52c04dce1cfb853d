/*
 * Holds one player slot on the PVP loading screen: Show fills the name and power and shows the
 * finished marker, Loading swaps it for the loading indicator, and Load_end swaps back.
 */
using UnityEngine;

public class UIPVP_loading_player : UIBase
{
	public UILabel m_name_label;
	public UILabel m_power_label;
	public UILabel m_over_label;
	public GameObject m_loading_gameobject;

	/// <summary>
	/// Set by the loading screen so that ready messages can be matched to this slot.
	/// </summary>
	public int uniqueid;
	
	void	Start()
	{
	
	}

	void	Update()
	{
	
	}
	
	public void	Show(string name, int power)
	{
		UIHelper.SetLabelText(m_name_label, name);
		UIHelper.SetLabelText(m_power_label, power.ToString());
		//暂时用这个做他人是否有加载
		m_over_label.gameObject.SetActive(true);
		m_loading_gameobject.SetActive(false);
	}
	
	
	public void Loading()
	{
		m_over_label.gameObject.SetActive(false);
		m_loading_gameobject.SetActive(true);
	}
	
	public void Load_end()
	{
		m_over_label.gameObject.SetActive(true);
		m_loading_gameobject.SetActive(false);
	}
}
