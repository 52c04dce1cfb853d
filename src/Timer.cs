/*
 * Counts time each time its owner calls Update; being a plain class, it gets no frame calls of its
 * own. Both counts run only while the state is TS_OPEN, and Reset leaves it closed. SetLeftTime
 * adds countdown mode, opens the timer and stores a callback. Once the remaining time is used up,
 * the callback fires once, countdown mode is removed and the state closes, which also stops
 * counting up. isTimerPause freezes both.
 */
using UnityEngine;

/// <summary>
/// 游戏计时器（暂时不要乱用lua的实现，解决运行帧与lua帧Timescale不一致的地方）
/// </summary>
public class Timer 
{
    public delegate void Callback();
    private Callback OnCountDownOver;

    //剩余时间
    private float m_fLeftSeconds;
    //当前时间
    private float m_fCurRunSeconds;

    //计数器状态
    private TimerState m_eState;
    //计数器模式
    private TimerMode m_eMode;

    public bool isTimerPause;
    public bool isCountDowm;

    //计数器构造器
    public Timer()
    {
        isTimerPause = false;
        Reset();
    }

    //帧函数
    public void Update()
    {
        if (isTimerPause)
        {
            return;
        }

        //如果为打开状态,且模式为开启计时
        if (m_eState == TimerState.TS_OPEN && ((m_eMode & TimerMode.TM_TIME) == TimerMode.TM_TIME))
        {
            // Time.deltaTime is scaled, so a time scale of 0 also stops the counts.
            m_fCurRunSeconds += Time.deltaTime;
        }

        //如果为打开状态,且模式为开启倒计时
        if (m_eState == TimerState.TS_OPEN && ((m_eMode & TimerMode.TM_COUNTDOWN) == TimerMode.TM_COUNTDOWN))
        {
            // The callback fires on the first Update after the time drops to zero or below: 0.05
            // left with a 0.1 frame gives -0.05, and the callback runs on the next frame.
            if (m_fLeftSeconds > 0.0f)
                m_fLeftSeconds -= Time.deltaTime;
            else
            {
                if (OnCountDownOver != null)
                {
                    OnCountDownOver();
                    // This is cleared after the callback returns. A SetLeftTime call made inside
                    // the callback loses its new callback, and the next lines close the timer
                    // again.
                    OnCountDownOver = null;
                }
                // The countdown bit must be set to reach this branch, so the XOR clears it and
                // leaves TM_TIME as it was.
                m_eMode ^= TimerMode.TM_COUNTDOWN;
                m_eState = TimerState.TS_CLOSE;

                isCountDowm = false;
            }
        }
    }

    //取得时间
    public float CurSeconds
    {
        get { return m_fCurRunSeconds; }
    }

    //重置
    public void Reset()
    {
        isCountDowm = false;
        m_fCurRunSeconds = 0.0f;
        m_fLeftSeconds = 0.0f;
        m_eState = TimerState.TS_CLOSE;
        m_eMode = TimerMode.TM_TIME;
    }

    //取得状态
    public TimerState State
    {
        get { return m_eState; }
        set{ m_eState = value; }
    }

    //取得模式
    public TimerMode Mode
    {
        get { return m_eMode; }
        set{ m_eMode = value; }
    }

    //取得剩余时间
    public float LeftTime
    {
        get { return m_fLeftSeconds; }
        set{ m_fLeftSeconds = value; }
    }

    //设置剩余时间
    public void SetLeftTime(float fLeftTime, Callback callback)
    {
        isCountDowm = true;
        m_fLeftSeconds = fLeftTime;
        OnCountDownOver = callback;

        // The OR keeps TM_TIME, so counting up continues next to the countdown.
        m_eMode |= TimerMode.TM_COUNTDOWN;
        m_eState = TimerState.TS_OPEN;
    }
}
