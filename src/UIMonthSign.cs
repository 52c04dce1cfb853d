/*
 * Shows the monthly sign-in board: the month, the counts of signed and missed days, the repair
 * cost, a sign button, a repair button and a grid with one reward cell per award day. OnEnable
 * reads the month state from PlayerInfo, the repair costs for the VIP level and the award list,
 * then refreshes the labels and buttons. It builds the grid only on its first run that gets that
 * far. Both buttons send a MsgMonthSign request to the local server, and Sign stamps the newest
 * day and re-runs OnEnable to refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMonthSign : UIBase
{
		public UIButton m_close_btn;
		public UILabel Month;
		public UILabel m_sign_label;
		public UILabel m_missing_label;
		public UILabel m_repair_label;
		public UIButton m_sign_btn;
		public UISprite m_sign_btn_sprite;
		public UILabel m_sign_btn_label;
		public UIButton m_repair_btn;
		public UISprite m_repair_btn_sprite;
		public UILabel m_repair_btn_label;
		public GameObject m_itemGrid;
		public GameObject m_items_parent;
		public GameObject m_hide_1;
		public GameObject m_hide_2;
		public GameObject m_ban_1;
		/// <summary>
		/// Filled by OnEnable; once it holds any cells the grid is not rebuilt.
		/// </summary>
		List<UIMonthSignItem> items = new List<UIMonthSignItem>();
		/// <summary>
		/// Repair costs for the VIP level; only the first entry is used, both as the label text and
		/// for the money check.
		/// </summary>
		List<int> repair;
		int month;
		int signCount;
		int missingCount;
		int repairCount;
		[HideInInspector]
		public List<ItemData> additem;
		
		void Start ()
		{
				RegisterEvent ();
		}
		
		protected override void RegisterEvent ()
		{
				UIHelper.AddBtnClickEventListener (m_close_btn, OnClickCloseBtn);
				UIHelper.AddBtnClickEventListener (m_sign_btn, OnClickSignBtn);
				UIHelper.AddBtnClickEventListener (m_repair_btn, OnClickRepairBtn);
		}
		
		void OnEnable ()
		{
				bool hasSigned;
				PlayerInfo.GetMonthSignInfo (out month, out signCount, out missingCount, out repairCount, out hasSigned);
				MonthSign.GetMonthSignRepair (PlayerInfo.vipLv, out repair);
				// Without a repair table or award list the method stops before touching the labels
				// or the grid.
				if (repair == null) return;
		    List<List<int>> awards;
				MonthSign.GetMonthSignAwards (month, out awards);
				if (awards == null) return;
		
				UIHelper.SetLabelText (Month, string.Format (LanguageParser.TranslateLanguageID ("id#772"), month));
				UIHelper.SetLabelText (m_sign_label, string.Format (LanguageParser.TranslateLanguageID ("monthsignLabel1"), signCount));
				UIHelper.SetLabelText (m_missing_label, string.Format (LanguageParser.TranslateLanguageID ("monthsignLabel2"), missingCount));
				UIHelper.SetLabelText (m_repair_btn_label, repair[0].ToString ());
				
				if (missingCount <= 0) {
						m_repair_btn.isEnabled = false;
						m_repair_btn_sprite.spriteName = "Btn_Gray";
				}
		
				if (hasSigned) {
						m_sign_btn.isEnabled = false;
						m_sign_btn.GetComponentInChildren<UILabel> ().effectStyle = UILabel.Effect.Shadow;
						m_sign_btn.GetComponentInChildren<UILabel> ().effectColor = new Color (1, 1, 1);
						m_sign_btn_sprite.spriteName = "Btn_Gray";
						m_sign_btn_sprite.gameObject.SetActive (true);
						UIHelper.SetLabelText (m_sign_btn_label, LanguageParser.TranslateLanguageID ("monthsignBtn2"));
				} else {
						m_sign_btn.isEnabled = true;
						m_sign_btn.GetComponentInChildren<UILabel> ().effectStyle = UILabel.Effect.Shadow;
						m_sign_btn.GetComponentInChildren<UILabel> ().effectColor = new Color (0xf6 / 255.0f, 0xC6 / 255.0f, 0x1b / 255.0f);
						m_sign_btn_sprite.spriteName = "Ten_Buy";
						m_sign_btn_sprite.gameObject.SetActive (true);
						UIHelper.SetLabelText (m_sign_btn_label, LanguageParser.TranslateLanguageID ("monthsignBtn1"));
				}
				if (items.Count > 0) return;//存在记录后不再创建
				UIMonthSignItem item;
				DateTime now = PlayerInfo.getClientTime ();
				int day = now.Day;
				int limit = day < awards.Count ? day : awards.Count;
				int double_level = VipConfig.getMonthSignDoubleAwardLevel ();
				for (int i =0; i<awards.Count; i++) { 
						item = ResourcesLoad.LoadUI_RemovePanel<UIMonthSignItem> ();
						item.showItem (awards[i][0], awards[i][1], double_level);
						// Days already signed get the dark overlay without the stamp animation.
						if (i < signCount) {
								item.showSignTag (false, null);
						}
						ResourcesLoad.AddToParent (m_itemGrid, item.gameObject);
						// Six cells per row, 145.6 apart across and 127 down per row: index 7 goes
						// to (145.6, -127).
						item.transform.localPosition = new Vector3 (i % 6 * 145.6f, i / 6 * - 127, 0);
						this.items.Add (item);
				}
				// Moves the grid one 157 step per row after the first, capped at four steps: 20
				// signed days give 20/6 - 1 = 2 and y = 155 + 314 = 469.
				int animation_move_count = signCount / 6 - 1;
				animation_move_count = animation_move_count < 0 ? 0 : animation_move_count;
				animation_move_count = animation_move_count > 4 ? 4 : animation_move_count;
				m_items_parent.transform.localPosition = new Vector3 (-364, 155 + 157 * (animation_move_count), 0);
		}
		
		void updateUI ()
		{
				
		}
		
		void OnClickCloseBtn (GameObject go)
		{
				closeUI ();
		}
		
		/// <summary>
		/// Clears the first-open flag, shows the function UI again and destroys this board, then
		/// shows a pending popup notification when isShowPopup is -1 and PlayerInfo has one.
		/// </summary>
		public void closeUI ()
		{
				PlayerInfo.isFirstOpenMonthSignUI = false;
				UIManager.SetUIVisible ("UIFunction_new", true);
				UIManager.DestroyUI ("UIMonthly_Attendance");
		
				LS.NotificationInfo info;
				if (PlayerInfo.isShowPopup == -1 && PlayerInfo.getPopupNotificationInfo (out info)) {                       	
						GameObject uiNotificationObj = UIManager.ShowUI ("UINotification", false, false);   
						UINotification uiNotification = uiNotificationObj.GetComponent<UINotification> ();        
						uiNotification.Show (info);
				}
		}
		
		void OnClickSignBtn (GameObject go)
		{
				LS.MsgMonthSign msg = new LS.MsgMonthSign ();
				// The sign button sends Sign = 1 and the repair button sends Sign = 2.
				msg.Sign = 1;
				LS.LocalServer.Inst.Request (msg);
		}
		
		void OnClickRepairBtn (GameObject go)
		{
				// The first repair cost is checked with check_money before anything is sent; on
				// false no request goes out.
				if (!PlayerInfo.check_money (1, repair [0], true)) return;
				LS.MsgMonthSign msg = new LS.MsgMonthSign ();
				msg.Sign = 2;
				LS.LocalServer.Inst.Request (msg);
		}
		
		/// <summary>
		/// items[signCount] is the first unsigned cell, because signCount still holds the count
		/// from before this sign-in. OnEnable then reloads the counts and labels but skips the
		/// grid.
		/// </summary>
		public void Sign ()
		{
				items[signCount].showSignTag (true, additem);
				OnEnable();
		}
}
