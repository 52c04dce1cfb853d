/*
 * Describes one tutorial step: its teach ID, its step string, and whether the step is enforced.
 */
using UnityEngine;
using ff;

	public class StepInfo
	{
		// 引导ID
		public E_Teach TeachID;
		// 引导步骤
		public string TeachStep;
		// 强制步骤
		public bool Enforcement;

		public StepInfo(E_Teach teachID, string teachStep = "", bool enforcement = false)
		{
			TeachID = teachID;
			TeachStep = teachStep;
			Enforcement = enforcement;
		}
	}
