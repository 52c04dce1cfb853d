/*
 * Parses the task config into sTaskInfos, keyed by task id, and into a list of vibrant stages held
 * as [points, award item id, count] triples in config order. ReadFile clears each table just
 * before it refills it. Every getter reads only these tables, so nothing is found until ReadFile
 * has run. ParseCondition splits a condition string only when it is called.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The tasks and the vibrant (daily activity) stages from the "TaskInfo" config:
/// {"tasks": {id: row}, "vibrant": [[stage points, award item id, count], ...]}.
/// </summary>
public class TaskInfo
{
    public static Dictionary<int, Task_Info> sTaskInfos = new Dictionary<int, Task_Info>();
    static List<int[]> vibrantStages = new List<int[]>();

    public static int vibrantStageCount
    {
        get { return vibrantStages.Count; }
    }

    public static void ReadFile()
    {
        Hashtable root = (Hashtable)PlayerSync.LoadConfig("Data/TaskInfo", "TaskInfo", true);
        // A missing config returns before either Clear runs, so the earlier data stays.
        if (root == null)
            return;

        sTaskInfos.Clear();
        foreach (DictionaryEntry entry in (Hashtable)root["tasks"])
        {
            Hashtable row = (Hashtable)entry.Value;
            Task_Info info = new Task_Info();
            info.id = (int)entry.Key;
            info.type = (int)row["type"];
            info.title = (string)row["title"];
            info.icon = (string)row["icon"];
            info.condition_str = (string)row["condition"];
            info.reward = (string)row["reward"];
            info.postTask = (int)row["postTask"];
            info.minAcceptLevel = (int)row["minAcceptLevel"];
            info.acceptableBarrier = (int)row["acceptableBarrier"];
            info.PrerequisiteTask = (int)row["prerequisiteTask"];
            sTaskInfos[info.id] = info;
        }

        vibrantStages.Clear();
        foreach (ArrayList stage in (ArrayList)root["vibrant"])
            vibrantStages.Add(new int[] { (int)stage[0], (int)stage[1], (int)stage[2] });
    }

    public static Task_Info GetValue(int taskId)
    {
        Task_Info info;
        // TryGetValue leaves info null for an unknown id, so callers get null rather than an
        // exception.
        sTaskInfos.TryGetValue(taskId, out info);
        return info;
    }

    public static Task_Condition ParseCondition(string condition_str)
    {
        Task_Condition condition = new Task_Condition();
        // "LOGIN" alone gives key LOGIN and an empty cond list. Any later part that is not an
        // integer makes int.Parse throw a FormatException.
        string[] parts = condition_str.Split(',');
        condition.key = parts[0];
        for (int i = 1; i < parts.Length; i++)
            condition.cond.Add(int.Parse(parts[i]));
        return condition;
    }

    public static void GetVibrantStageAwardByIndex(int index, out int vibrant_stage, out int award_id, out int award_num)
    {
        // index counts stages in config order from 0 up to vibrantStageCount - 1; outside that
        // range, the list indexer throws.
        int[] stage = vibrantStages[index];
        vibrant_stage = stage[0];
        award_id = stage[1];
        award_num = stage[2];
    }

    /// <summary>
    /// The award of the stage reached at vibrant_stage points; null for an unknown stage.
    /// </summary>
    public static ItemData GetVibrantStageAward(int vibrant_stage)
    {
        // This is a linear search for an exact point value: with stages 30, 60 and 100, the value
        // 60 gives an award but 50 gives null.
        foreach (int[] stage in vibrantStages)
            if (stage[0] == vibrant_stage)
                return new ItemData { id = stage[1], number = stage[2] };
        return null;
    }
}
