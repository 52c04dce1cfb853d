/// <summary>
/// C_WelfareData.takeStatus: 0 no welfare info, then expired, takeable now, already taken today.
/// </summary>
public enum WELFARE_TAKE_STATUS
{
    ERROR = 0,
    INVALID,
    CANTAKE,
    ALEADYTAKEN,
}
