/*
 * Keeps a queue of scrolling notices. CheckNoticeOverTime drops each notice whose show end time
 * has passed on the real-time clock and reports whether any remain.
 */
using System.Collections.Generic;
using LS;
using UnityEngine;

public class C_Notice_Info
{
    public int notice_id;
    public float show_end_time;       // 飞行结束时间
    public int next_show_delay;       // 下一条公告延迟播放时间
    public string content;
}

public static class PlayerInfo_Notice
{
    private static List<C_Notice_Info> _listNoticeInfo = new List<C_Notice_Info>(2);  // 公告队列
    public static List<C_Notice_Info> AllNotices
    {
        get
        {
            return _listNoticeInfo;
        }
    }

    public static bool CheckNoticeOverTime()
    {
        // Walks backwards so that RemoveAt does not shift entries not yet visited.
        // Time.realtimeSinceStartup keeps running regardless of Time.timeScale.
        for (int i = _listNoticeInfo.Count - 1; i >= 0; i--)
        {
            if (AllNotices[i].show_end_time < Time.realtimeSinceStartup)
            {
                _listNoticeInfo.RemoveAt(i);
            }
        }
        return _listNoticeInfo.Count > 0;
    }
}
