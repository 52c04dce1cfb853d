/*
 * Scrolls the notices in PlayerInfo_Notice.AllNotices leftward across a banner, one after another,
 * and wraps to the first after the last. Playback progress is kept in static fields, so a new
 * instance resumes the same notice at the same offset through recover_notice instead of starting
 * over. Update moves the label until show_time has passed, hides the background, then waits until
 * show_wait_time before moving on. When CheckNoticeOverTime returns false the id goes back to -1
 * and playback stops until EVENT_UI_NOTICE_COME starts it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINotice : MonoBehaviour, NEventSystem.ffIEventListener
{
	[SerializeField]
	private UITexture	background;		//背景大图片	

	[SerializeField]
	private UILabel		labelNotice;	//文字

	private Vector3		vecOriginLabelNotice;	//文字原始位置

	[SerializeField]
	private int			move_left_speed = 90;

	[SerializeField]
	private int			move_distance = 700;

	/// <summary>
	/// These statics are shared by every instance and outlive a destroyed one; -1 means nothing is
	/// playing.
	/// </summary>
	private static int					show_notice_id = -1;	//当前播放的公告ID, 现在的逻辑是已经播放过的就不再播放
	private static float				show_time = 0.0f;		//当前播放需要的时间
	private static float				show_wait_time = 0.0f;  //当前公告播放完了之后需要的等待时间
	private static float				show_time_pass = 0.0f;  //当前播放了的时间
	private static Vector3				vec_label_pos = Vector3.zero;	//当前公告的位置

	void Start () {
		UIManager.AddEventListener(this);

		vecOriginLabelNotice = labelNotice.transform.localPosition;

		if (show_notice_id == -1) {
			show_next_notice ();		//初始显示公告
		} else {
			recover_notice ();			//恢复当前公告, 主要是在游戏主界面和商店切换时保留播放进度
		}
	}

	void OnDestroy()
	{
		UIManager.DelEventListener(this);
	}

	void Update () {
		if (show_notice_id != -1) {
			//控制时间：播放和隐藏
			if(show_time_pass < show_time) {	//播放动画
				show_time_pass += Time.smoothDeltaTime;

				// Moves the static vec_label_pos rather than reading the transform back, so a
				// recreated label keeps the stored offset.
				vec_label_pos.x -= Time.smoothDeltaTime * move_left_speed;
				labelNotice.transform.localPosition = vec_label_pos;

				if (show_time_pass >= show_time) {	//播放完动画后  隐藏
					UIHelper.SetVisible(background.gameObject, false);
				}
			} else {	//已经播放完动画, 进入等待时间
				// show_time_pass keeps counting past show_time, which is why show_wait_time
				// already includes show_time.
				show_time_pass += Time.smoothDeltaTime;

				if (show_time_pass >= show_wait_time) {	//播放下一条公告
					show_next_notice();
				}
			}
		}
	}

	//恢复当前公告
	private void recover_notice() 
	{
		if (!PlayerInfo_Notice.CheckNoticeOverTime ()) {
			show_notice_id = -1;	//过期了再显示的时候都从第一条重新开始了
			return;
		}
		
		List<C_Notice_Info> all_notices = PlayerInfo_Notice.AllNotices;

		// If the stored id is no longer in the list, this stays 0 and the first notice is shown.
		int show_index = 0;
		for (int i = 0; i < all_notices.Count; ++i ) {
			if (show_notice_id == all_notices[i].notice_id) {
				show_index = i;
				break;
			}
		}

		show_notice(all_notices[show_index], false);
	}

	//显示下一条公告
	private void show_next_notice() 
	{
		if (!PlayerInfo_Notice.CheckNoticeOverTime ()) {
			show_notice_id = -1;	//过期了再显示的时候都从第一条重新开始了
			return;
		}
		
		List<C_Notice_Info> all_notices = PlayerInfo_Notice.AllNotices;

		if (show_notice_id == -1) {
			show_notice (all_notices[0], true);
		} else {
			int show_index = 0;
			for (int i = 0; i < all_notices.Count; ++i ) {
				if (show_notice_id == all_notices[i].notice_id) {
					// For the last notice show_index stays 0, so playback wraps to the first one.
					if (i < all_notices.Count - 1) {
						show_index = i + 1;
					}
					break;
				}
			}

			show_notice(all_notices[show_index], true);
		}
	}

	//显示一条公告
	private void show_notice(C_Notice_Info notice_info, bool new_fresh)
	{
		show_notice_id = notice_info.notice_id;

		labelNotice.text = notice_info.content;

		// Time for the label to travel its own width plus move_distance at move_left_speed; a
		// 500-wide label gives (500 + 700) / 90 + 0.1 ≈ 13.43 s.
		show_time = (labelNotice.width + move_distance) / (float)move_left_speed + 0.1f;
		show_wait_time = show_time + notice_info.next_show_delay;

		// A resumed notice keeps its static elapsed time and position.
		if (new_fresh) {	//播放新的公告时才会初始化播放位置
			show_time_pass = 0.0f;
			vec_label_pos = new Vector3(vecOriginLabelNotice.x, vecOriginLabelNotice.y, vecOriginLabelNotice.z);
		}
		labelNotice.transform.localPosition = vec_label_pos;

		// A notice resumed during its wait phase keeps the background hidden.
		UIHelper.SetVisible (background.gameObject, show_time_pass < show_time);
	}
		
	public string ListenerName() { return this.GetType().FullName; }

	public void OnEvent(string event_name, object event_sender, object event_args)
	{
		if(event_name == "EVENT_UI_NOTICE_COME") {
			// Only starts playback when idle, so a running notice is not cut short.
			if (show_notice_id == -1) {
				show_next_notice();
			}
		}
	}
}
