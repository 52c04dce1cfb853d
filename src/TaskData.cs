/*
 * Wraps a task id and works out everything else on demand. Template info comes from TaskInfo,
 * progress from LSTaskModule, and the finished state and title from UITaskSystem. Only rewards is
 * cached, and that field is NonSerialized, so it is rebuilt after deserialization.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LS;

[Serializable]
public class TaskData {
	public readonly int TaskID;

	[NonSerialized]
	private List<ItemData> _rewards;

	private TaskData()
	{
	}
	public TaskData(int taskId)
	{
		TaskID = taskId;
	}

	public int TaskProgressCount
	{
		get
		{
			return LSTaskModule.Instance.GetTaskProgress(TaskID);
		}
	}

	public  string icon
	{ 
		get { return info.icon; }
	}

	public Task_Condition condition
	{
		// Parsed again on every access, unlike rewards.
		get { return TaskInfo.ParseCondition(info.condition_str); }
	}


	public List<ItemData> rewards
	{
		get
		{
			if (_rewards == null)
			{
				_rewards = parseDict(info.reward)
				.Select(pair => new ItemData { id = int.Parse(pair.Key), number = int.Parse(pair.Value) })
				.ToList();
			}
			return _rewards;
		}
	}

	public bool isFinish
	{
		get { return UITaskSystem.check_task_can_finish (this); }
	}

	public bool showMe
	{
		get { return true; }
	}

	public Task_Info info
	{
		get { return TaskInfo.GetValue(TaskID); }
	}

	public string GetTitle(bool withProgress)
	{
		return UITaskSystem.GetTaskTitle(info, this, withProgress);
	}

	/// <summary>
	/// Splits "id:count" pairs on commas and skips empty segments. For example, "7:5,,9:2" gives
	/// ("7","5") and ("9","2"). A segment with no colon throws on sp[1].
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> parseDict(string input)
	{
		return input.Split(',')
				.Where(s=>!string.IsNullOrEmpty(s))
				.Select(s => s.Split(':'))
				.Select(sp => new KeyValuePair<string, string>(sp[0], sp[1]));
	}

}
