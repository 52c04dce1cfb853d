/// <summary>
/// One task of the "TaskInfo" config. condition_str is "TYPE,arg,...", reward "item id:count,...".
/// </summary>
public class Task_Info
{
    public int id;
    /// <summary>
    /// 1 daily, 2 main (LSTaskModule.TASKTYPE_*).
    /// </summary>
    public int type;
    public string title;
    public string icon;
    public string condition_str;
    public string reward;
    public int postTask;
    public int minAcceptLevel;
    public int acceptableBarrier;
    public int PrerequisiteTask;
}
