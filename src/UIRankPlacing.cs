/*
 * Destroys the UI named UIRank_PVP_Power_Root when OnClose is called; Start and Update are empty.
 */
using UnityEngine;

public class UIRankPlacing : UIBase 
{
	public GameObject m_self_gameobject;

	void	Start()
	{
		
	}

	void	Update()
	{
	
	}
	
	public void OnClose()
	{
		UIManager.DestroyUI("UIRank_PVP_Power_Root");
	}
}
