using System;
using System.Collections.Generic;

/// <summary>
/// Task kinds whose progress the local server reads from its own data.
/// </summary>
public enum LocalTaskType
{
    FinishStage,
}

public static class LocalTaskSystem
{
    public class TypeInfo
    {
        /// <summary>
        /// The progress from the task condition's arguments.
        /// </summary>
        public readonly Func<string[], int> Progress;

        public TypeInfo(Func<string[], int> progress)
        {
            Progress = progress;
        }
    }

    /// <summary>
    /// FinishStage: args[0] is a difficulty_area_level id; 1 once that level is passed, else 0.
    /// </summary>
    public static readonly Dictionary<LocalTaskType, TypeInfo> AllTypeInfos = new Dictionary<LocalTaskType, TypeInfo>
    {
        { LocalTaskType.FinishStage, new TypeInfo(args => LS.LSStoryLevelModule.Inst.IsPassed(int.Parse(args[0])) ? 1 : 0) },
    };
}
