/// <summary>
/// Welfare states as the welfare list shows them, the same numbers as WELFARE_TAKE_STATUS.
/// </summary>
public static class GU_welfareConfig
{
    public enum welfareTaskStatus
    {
        TASK_FINISH = (int)WELFARE_TAKE_STATUS.CANTAKE,
        TASK_TAKEN = (int)WELFARE_TAKE_STATUS.ALEADYTAKEN,
    }
}
