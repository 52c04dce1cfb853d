/*
 * Drives the PVP loading screen: Start labels the match size, splits the roles from RTData into
 * the local camp's blue slots and the other camp's red slots, and marks each slot as loading. A
 * coroutine then waits one second, marks every slot loaded, and runs a 3-2-1 countdown through
 * setTime. It then switches to the start text, and one second later destroys this UI and calls
 * OnStartLevel on UIMain. While the screen is up, ready lets one player's slot be marked loaded by
 * uniqueid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPVP_loading : UIBase 
{
	public UILabel m_pvp_vs_number_label;	//1V1/2V2/4V4
	
	public UILabel m_time_label;
	public UILabel m_time_value_label;		//倒计时
	
	public UILabel m_waiting_label;			//加载中
	
	public UIPVP_loading_player [] m_blue_player;	//蓝队
	public UIPVP_loading_player [] m_red_player;	//红队
	
	private void	Start()
	{
		//pvp_vs_number
		if(GameMode.CurGameMode == eGameMode.PVP1)
		{
			UIHelper.SetLabelText(m_pvp_vs_number_label, "1V1");
		}
		else if(GameMode.CurGameMode ==eGameMode.PVP2)
		{
			UIHelper.SetLabelText(m_pvp_vs_number_label, "2V2");
		}
		else if(GameMode.CurGameMode == eGameMode.PVP4)
		{
			UIHelper.SetLabelText(m_pvp_vs_number_label, "4V4");
		}
		
		//倒计时
		UIHelper.SetLabelText(m_waiting_label, LanguageParser.TranslateLanguageID("99000027"));
		m_waiting_label.gameObject.SetActive(true);
		
		m_time_label.gameObject.SetActive(false);
		m_time_value_label.gameObject.SetActive(false);
		
		List<RTBattleRole>	l_data = RTData.Instance.GetData();
		
		int camp = RTData.Instance.camp;
		int blue = 0, red =0;
		
		// At most eight roles are placed, and the loop stops at the first index past the end of
		// the data.
		for(int i = 0; i<8; ++i)
		{
			if(i < l_data.Count)
			{
				RTBattleRole l_role = l_data[i];
				UIPVP_loading_player temp_role;
				// Roles in the local player's camp fill blue slots in order and every other role
				// fills red; blue and red count how many slots of each side are used.
				if(l_role.camp == camp)
				{
					temp_role = m_blue_player[blue];
					blue +=1;
				}
				else
				{
					temp_role = m_red_player[red];
					red +=1;
				}
				// Show followed by Loading leaves the slot in its loading state, and uniqueid is
				// stored so ready can find the slot later.
				temp_role.Show(l_role.playerName, l_role.fighting);
				temp_role.Loading();
				temp_role.uniqueid = l_role.uniqueid;
				// The local slot is found by comparing names with PlayerInfo.nickname, not by
				// uniqueid, and is marked loaded at once.
				if ( l_role.playerName == PlayerInfo.nickname )
				{	//只要自己加载完了，无论是否其他人，直接可以开始战斗
					temp_role.Load_end();
				}
			}
			else
			{
				break;
			}
		}
        // Slots beyond the counts filled above are hidden; for example, one role per camp leaves
        // every slot but the first on each side hidden.
        for(int i = blue; i < m_blue_player.Length; ++i)
        {
            m_blue_player[i].gameObject.SetActive(false);
        }
		for(int i = red; i < m_red_player.Length; ++i)
        {
            m_red_player[i].gameObject.SetActive(false);
        }
		
		StartCoroutine(delayAllReadyGo());
	}
	
	/// <summary>
	/// Runs about one second after Start: every slot is forced to loaded whatever ready messages
	/// arrived, and then the countdown begins.
	/// </summary>
	IEnumerator delayAllReadyGo()
	{
		yield return new WaitForSeconds(1.0f);
		
		all_ready();
		
		OnRTBattleReadyGo();
	}
	
	//倒计时
	public void setTime(int time)
	{
		// Swaps the waiting text for the timer label and its value.
		m_waiting_label.gameObject.SetActive(false);
		m_time_label.gameObject.SetActive(true);
		m_time_value_label.gameObject.SetActive(true);
		UIHelper.SetLabelText(m_time_value_label, time.ToString());
	}
	
	//进入战斗
	public void start()
	{
		// Shows the waiting label again with a different text and hides the timer; it is called
		// after the countdown passes one.
		UIHelper.SetLabelText(m_waiting_label, LanguageParser.TranslateLanguageID("99000029"));
		m_waiting_label.gameObject.SetActive(true);
		
		m_time_label.gameObject.SetActive(false);
		m_time_value_label.gameObject.SetActive(false);
	}
	
	public void ready(int uniqueid)
	{
		// Both teams are searched, and each break only ends the search within one team, so a match
		// in either array is marked.
		for(int i = 0; i < m_blue_player.Length; ++i)
		{
			UIPVP_loading_player temp_role = m_blue_player[i];
			if(temp_role.uniqueid == uniqueid)
			{
				temp_role.Load_end();
				break;
			}
		}
		for(int i = 0; i < m_red_player.Length; ++i)
		{
			UIPVP_loading_player temp_role = m_red_player[i];
			if(temp_role.uniqueid == uniqueid)
			{
				temp_role.Load_end();
				break;
			}
		}		
	}
	public void all_ready()
	{
		for(int i = 0; i < m_blue_player.Length; ++i)
		{
			UIPVP_loading_player temp_role = m_blue_player[i];
			temp_role.Load_end();
		}
		for(int i = 0; i < m_red_player.Length; ++i)
		{
			UIPVP_loading_player temp_role = m_red_player[i];
			temp_role.Load_end();
		}
	}
	//入口
	public void	OnRTBattleReadyGo()
	{
		StartCoroutine(startRTBattle());
	}

	/// <summary>
	/// Each step waits one second: three countdown values, then the start text, so about four
	/// seconds pass before the UI is destroyed and the level starts.
	/// </summary>
	IEnumerator startRTBattle()
	{
		setTime(3);
		yield return new WaitForSeconds(1.0f);
		
		setTime(2);
		yield return new WaitForSeconds(1.0f);
		
		setTime(1);
		yield return new WaitForSeconds(1.0f);
		
		//开始战斗
		start();
		yield return new WaitForSeconds(1.0f);
		
		//进入战斗
		UIManager.DestroyUI("UIPVP_loading");
		
		UIMain.m_UIMain.OnStartLevel();
	}
}
