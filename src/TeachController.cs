using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial state. Its static fields are the save's "TeachingData" (LS.LocalServer writes every
/// static field it can): the running tutorial, its last step and the started and finished ones.
/// A tutorial starts on a screen or a level entry that offers it; each ExecutionNextStep naming the running one
/// moves it on: an empty step or "完成" finishes it, an enforced step closes it for now (it can be
/// resumed), any other step name is recorded.
/// </summary>
public static class TeachController
{
	static int curTeach = (int)E_Teach.Invalid;
	static string curStep = string.Empty;
	static List<int> startedTeach = new List<int>();
	static List<int> completeTeach = new List<int>();
	[NonSerialized]
	static Dictionary<string, object> teachParams = new Dictionary<string, object>();

	public static E_Teach CurTeach
	{
		get { return (E_Teach)curTeach; }
	}

	public static bool IsComplete(E_Teach teach)
	{
		return completeTeach.Contains((int)teach);
	}

	/// <summary>
	/// Starts the first tutorial of the list that never started, when nothing else runs. go is the
	/// screen that offers it; with none (entering a story level), the level shows it. The basic
	/// tutorial is played in a training level, scene content that is not here: it never starts, so
	/// the login goes on to the lobby.
	/// </summary>
	public static bool StartTeaching(List<E_Teach> teaches, GameObject go, string where)
	{
		if (CurTeach != E_Teach.Invalid)
			return false;
		foreach (E_Teach teach in teaches)
		{
			if (teach != E_Teach.basicOperation && !IsComplete(teach) && !startedTeach.Contains((int)teach))
			{
				startedTeach.Add((int)teach);
				curTeach = (int)teach;
				curStep = where;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes up the first tutorial of the list that started and did not finish.
	/// </summary>
	public static bool ResumeTeaching(List<E_Teach> teaches, GameObject go)
	{
		if (go == null || CurTeach != E_Teach.Invalid)
			return false;
		foreach (E_Teach teach in teaches)
		{
			if (!IsComplete(teach) && startedTeach.Contains((int)teach))
			{
				curTeach = (int)teach;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the first step of the list that belongs to the running tutorial; false when none does.
	/// </summary>
	public static bool ExecutionNextStep(List<StepInfo> steps, GameObject go = null, bool fromScreen = true)
	{
		foreach (StepInfo step in steps)
		{
			if (step.TeachID == E_Teach.Invalid || step.TeachID != CurTeach)
				continue;
			if (step.Enforcement)
			{
				curTeach = (int)E_Teach.Invalid;
			}
			else if (string.IsNullOrEmpty(step.TeachStep) || step.TeachStep == "完成")
			{
				completeTeach.Add(curTeach);
				curTeach = (int)E_Teach.Invalid;
			}
			curStep = step.TeachStep;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Values the tutorials read (level played, aim state, skill buttons). teach names the tutorial
	/// the value is for; Invalid means any.
	/// </summary>
	public static void SetTeachParam(string key, object value, E_Teach teach = E_Teach.Invalid)
	{
		teachParams[key] = value;
	}
}
