/*
 * Counts down the battle time on a label, updating about once per accumulated second while the
 * game is unpaused and the mission is progressing. Show must supply the TimeShowConfig first,
 * because Update and the remainTime setter read config. The label colour starts at the first
 * time_color entry and steps forward as remaining time falls below each entry's timeBefore. When
 * time runs out and the config controls game over, GameManager is notified and the component
 * disables itself.
 */
using UnityEngine;
using System;
using GameToolsOperator;

[Serializable]
public class CDTimeColor
{
    public float timeBefore;
    public Color color;
}
public class UIBattleTimeCountDown : MonoBehaviour {
    public UILabel uiCD_Normal;
    public CDTimeColor[] time_color;

    private float passed_time;
	private float allPassed_Time;
    private int cur_time_color_index;

    private TimeShowConfig config;

    /// <summary>
    /// Converts remaining time into elapsed time, e.g. total_time 120 and value 30 set passed_time
    /// to 90.
    /// </summary>
    public float remainTime { set { passed_time = config.total_time - value; } }
    public bool isInit { get { return config != null; } }

    public void Show(TimeShowConfig _config) {
        config = _config;
        this.enabled = true;
    }

    void Start() {
        cur_time_color_index = 0;
        UIHelper.SetLabelColor(uiCD_Normal, time_color[cur_time_color_index].color);
    }
    private string m_DoubleS = null;
    void Update() {
        if (GameManager.isPause == false && GameManager.Instance.curMissionState == MissionState.Progressing)
        {
            // Frame time builds up until it reaches one second, then the whole amount (e.g. 1.02)
            // is added to passed_time and reset. Time spent paused is never added.
            if (allPassed_Time >= 1.0f)
            {
                passed_time += allPassed_Time;
                if (config.is_fb_mission_care_time)
                {
                    GameManager.Instance.OnFBPassedTimeChanged((int)passed_time);
                }
                float remain_time = config.total_time - passed_time;
				// left_time is written before clamping, so it can go negative, while the label
				// shows 0.
				config.left_time = remain_time;
                remain_time = remain_time > 0 ? remain_time : 0;
                string str1 = UIHelper.TimeInSecToTimeDesc(remain_time, ":");
                // The label is only rewritten when the formatted text differs from the last one
                // shown.
                if (m_DoubleS == null)
                {
                    m_DoubleS = str1;
                    UIHelper.SetLabelText(uiCD_Normal, m_DoubleS);
                }
                else if (m_DoubleS != str1)
                {
                    m_DoubleS = str1;
                    UIHelper.SetLabelText(uiCD_Normal, m_DoubleS);
                }

                // Moves at most one colour step per tick and stops at the last entry, so
                // thresholds work in descending order.
                if (remain_time < time_color[cur_time_color_index].timeBefore &&
                    cur_time_color_index + 1 < time_color.Length)
                {
                    ++cur_time_color_index;
                    UIHelper.SetLabelColor(uiCD_Normal, time_color[cur_time_color_index].color);
                }

                // Without is_control_game_over, the countdown keeps running and shows 0.
                if (config.total_time <= passed_time && config.is_control_game_over)
                {
                    if(GameManager.Instance != null)
                        GameManager.Instance.OnGameCountDownOver();
                    this.enabled = false;
                }

				allPassed_Time = 0;
            }
            else
                allPassed_Time += Time.deltaTime;
        }
	}
}
