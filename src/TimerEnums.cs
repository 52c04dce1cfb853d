/// <summary>
/// 定时器类型
/// </summary>
public enum TimerMode
{
	/// <summary>
	/// 计时器
	/// </summary>
	TM_TIME = 1,

	/// <summary>
	/// 倒计时
	/// </summary>
	TM_COUNTDOWN = 2,

	/// <summary>
	/// 计时器和倒计时都使用此定时器
	/// </summary>
	TM_All = 3
}

/// <summary>
/// 定时器状态
/// </summary>
public enum TimerState
{
	/// <summary>
	/// TS_OPEN is 0, so an unassigned TimerState field reads as open, not closed.
	/// </summary>
	TS_OPEN,
	TS_CLOSE,
}
