/*
 * Tracks the player's active and finished tasks and the vibrant stages claimed, and grants task
 * rewards. Progress comes from a TaskDef looked up by the first comma-separated field of a task's
 * condition_str, and the static constructor registers these TaskDefs. Reading ActiveTaskList does
 * the daily reset and auto-accepts eligible tasks, so callers get up-to-date state through it.
 * Daily statistics tasks count from acceptance through per-task additional counters in
 * GameStatistics, while main tasks read lifetime counters.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using ZaldeZo;
namespace LS
{	
	
	public class LSTaskModule : LSModuleBase, LSModuleDataBase {
		public static readonly LSTaskModule Instance = new LSTaskModule();
		LSTaskModule(){
			LocalServer.Inst.AddDocData(this.GetType().FullName, this);
		}
		
		static LSAccountModuleData AccountData{
			get { return LSAccountModule.Inst.GetAccountData(); }
		}
		
		static LSStoryLevelModule StoryModule{
			get { return LSStoryLevelModule.Inst; }
		}
				
		static GameStatistics StatisticsModule{
			get { return GameStatistics.Instance; }
		}
		
		static LSArmorModule ArmorModule{
			get { return LSArmorModule.Instance; }
		}
		
		static LSWeaponModule WeaponModule{
      get { return LSWeaponModule.Inst; }
		}
		
		static LSItemModuleData ItemData{
			get { return LSItemModule.Inst.GetItemData(); }
		}
		
		static LSRTBattleModuleData RTBattleData{
			get { return LSRTBattleModule.Inst.GetData(); }
		}
		
		public void OnInitModule () {
			
		}
		
		/// <summary>
		/// Task ids no longer present in TaskInfo.sTaskInfos are dropped, because ActiveTaskList
		/// indexes AllTaskInfos[tid] for every stored id and would throw on a missing one.
		/// </summary>
		public void OnInitDocData() {
			//remove invalid
			activeTasks.RemoveWhere( tid => !TaskInfo.sTaskInfos.ContainsKey(tid) );
			FinishedTasks.RemoveWhere( tid => !TaskInfo.sTaskInfos.ContainsKey(tid) );
		}
		
		/// <summary>
		/// Day-start timestamp from the last ActiveTaskList read; it starts at 0, so the first read
		/// with a positive timestamp runs the daily reset.
		/// </summary>
		int ModuleTime;
		
		HashSet<int> activeTasks = new HashSet<int>();
		public HashSet<int> FinishedTasks = new HashSet<int>();
		/// <summary>
		/// Vibrant stages whose award was claimed today; cleared by the daily reset.
		/// </summary>
		public List<int> VibrantTaked = new List<int>();
		
		public int vibrant
		{
			// Sums the credit-score rewards of finished daily tasks rather than reading the item
			// count; two finished daily tasks each rewarding 10 give 20.
			get { return FinishedTasks.Select(tid=>new TaskData(tid)).Where(t=>t.info.type == TASKTYPE_DALIY).SelectMany(t=>t.rewards).Where(item=>item.id == Item.ItemTemplateID_CreditScore).Sum(item=>item.number); }
		}
		
		/// <summary>
		/// Dictionary.Add throws on a duplicate, so each task type can be registered only once.
		/// </summary>
		static readonly Dictionary<string, TaskDef> taskDefs = new Dictionary<string, TaskDef>();
		
		public static void AddTaskDef(string taskType, LocalTaskType localTaskBind)
		{
			taskDefs.Add(taskType, new TaskDef(taskType, localTaskBind));
		}
		
		public static void AddTaskDef(string taskType, TaskDef.TaskProgressDelegate progressMethod)
		{
			taskDefs.Add(taskType, new TaskDef(taskType, progressMethod));
		}
		
		/// <summary>
		/// Main tasks read the lifetime counter, so progress includes counts from before
		/// acceptance; daily tasks read the "task/{tid}" additional counter bound at acceptance, so
		/// they count only from then. DAY_BUY_GOLD_COUNT, for instance, tracks BUY_GOLD_COUNT.
		/// </summary>
		public static void AddStatisticsTaskDef(string taskType, string statisticsKey = null, Func<string[], string> statisticsSubKey = null)
		{
			if(statisticsKey == null)
				statisticsKey = taskType;
			
			var def = new TaskDef(taskType, (tcat, tid, args) => {
				var subkey = statisticsSubKey == null ? null : statisticsSubKey(args);
				
				switch (tcat) {
					case TASKTYPE_MAIN:{
						// Builds the same "name/subKey" form that IncCounter writes; condition
						// "ENEMY_KILL,5" reads "ENEMY_KILL/5".
						var key = subkey != null ? string.Format("{0}/{1}", statisticsKey, subkey) : statisticsKey;
						return StatisticsModule.GetCounter(key);
					}
					case TASKTYPE_DALIY:{
						var key = string.Format("task/{0}", tid);
						return StatisticsModule.GetAdditionalCounter(key);
					}
					default:
						throw new NotImplementedException();
				}
			});
			// Only daily tasks bind a counter; re-accepting after a day reset finds the existing
			// "task/{tid}" entry and zeroes it.
			def.OnAcceptTask = (tcat, tid, args) => {
				if(tcat == TASKTYPE_DALIY){
					var key = statisticsSubKey == null ? statisticsKey : string.Format("{0}/{1}", statisticsKey, statisticsSubKey(args));
					var name = string.Format("task/{0}", tid);
					StatisticsModule.SetAdditionalCounter(name, key);
				}
			};
			taskDefs.Add(taskType, def);
		}
		
		static LSTaskModule()
		{
			AddTaskDef("HERO_LEVEL", (tcat, tid, args)=>AccountData.pveLevel);
			AddTaskDef("ALL_POWER", (tcat, tid, args)=>AccountData.fighting);
			AddTaskDef("WEAPON_LEVEL", (tcat, tid, args)=>{
				// args[0] is parsed as an int, so a missing or non-numeric argument throws; level
				// 3 counts weapons with advance level 2 or more.
				var level = int.Parse(args[0]);
				return WeaponModule.Weapons.Where(w=>w.Value.weaponAdvanceLv >= level - 1).Count();
			});
			AddTaskDef("WEAPON_STAR", (tcat, tid, args)=>{
				var level = int.Parse(args[0]);
				return WeaponModule.Weapons.Where(w=>w.Value.weaponStarLv >= level).Count();
			});
			AddTaskDef("WEAPON_COLLECTION", (tcat, tid, args)=>WeaponModule.Weapons.Count());
			AddTaskDef("ONE_ARMOR_LEVEL", (tcat, tid, args)=>{
				var level = int.Parse(args[0]);
				return ArmorModule.Armors.Where(a=>a.Value.level >= level).Count();
			});
			AddTaskDef("PVP_LEVEL", (tcat, tid, args)=> RTBattleData.pvpLevel );
			AddTaskDef("FIRST_PASS_BARRIER", LocalTaskType.FinishStage);
			
			AddStatisticsTaskDef("PASS_BARRIER");
			AddStatisticsTaskDef("SPEND_DIAMOND");
			AddStatisticsTaskDef("BUY_DIAMONDS");
			AddStatisticsTaskDef("BUY_GOLD_COUNT");
			AddStatisticsTaskDef("DAY_BUY_GOLD_COUNT", "BUY_GOLD_COUNT");
			AddStatisticsTaskDef("ENEMY_KILL", statisticsSubKey: args=>args[0]);
			AddStatisticsTaskDef("ENEMY_KILL_HEAD", statisticsSubKey: args=>args[0]);
			AddStatisticsTaskDef("PVP_COUNT");
			AddStatisticsTaskDef("DAY_PVP_COUNT", "PVP_COUNT");
			// Uses the fixed sub-key "1", so progress reads "PVP_COUNT/1".
			AddStatisticsTaskDef("DAY_1V1_PVP_WIN_COUNT", "PVP_COUNT", statisticsSubKey: args=>"1");
		}
		
		public IEnumerable<TaskData> ActiveTaskList{
			get{
				var changed = false;
				// On a new day, daily tasks leave both sets, the whole credit-score balance is
				// subtracted and the claimed vibrant stages are cleared, so daily tasks become
				// acceptable again below.
				if(ModuleTime < PlayerInfo.getServer_day_zero_Timestamp()){
					activeTasks.RemoveWhere(tid => AllTaskInfos[tid].type == TASKTYPE_DALIY);
					FinishedTasks.RemoveWhere(tid => AllTaskInfos[tid].type == TASKTYPE_DALIY);
					ItemData.SubDirect(Item.ItemTemplateID_CreditScore, ItemData.GetItemCount(Item.ItemTemplateID_CreditScore), G_CONST.LogReason.invalid);
					VibrantTaked.Clear();
					changed = true;
				}
				ModuleTime = PlayerInfo.getServer_day_zero_Timestamp();
				// Daily tasks are accepted here too, again after each day boundary.
				foreach(var taskId in AllTaskInfos.Keys.Where(taskId => !activeTasks.Contains(taskId) && !FinishedTasks.Contains(taskId) && CanAccept(taskId, true))){
					AcceptTask(taskId);
					changed = true;
				}

				if(changed)
					LocalServer.Inst.TriggerDataChange(null);
				
				// The result is lazy and builds a fresh TaskData on each enumeration.
				return activeTasks.Select(t => new TaskData(t));
			}
		}
		
		public Dictionary<int, TaskData> ActiveTasks{
			// Each read reruns the ActiveTaskList getter, including its reset and accept steps.
			get { return ActiveTaskList.ToDictionary(t=>t.TaskID); }
		}
		
		public static Dictionary<int, Task_Info> AllTaskInfos{
			get { return TaskInfo.sTaskInfos; }
		}
		
		public TaskData GetTask(int taskId){
			return new TaskData(taskId);
		}
		
		/// <summary>
		/// Returns -1 for an unregistered type; the fields after the first become the arguments, so
		/// "ENEMY_KILL,5" passes ["5"].
		/// </summary>
		public int GetTaskProgress(int taskId){
			var info = TaskInfo.GetValue(taskId);
			var triggerData = info.condition_str.Split(',');
			TaskDef taskDef;
			if(!taskDefs.TryGetValue(triggerData[0], out taskDef)){
				Debug.LogWarning("NotSupported task type: " + triggerData[0]);
				return -1;
			}
			return taskDef.CalcProgress(info.type, taskId.ToString(), triggerData.Skip(1));
		}
		
		public const int TASKTYPE_DALIY = 1;
		public const int TASKTYPE_MAIN = 2;
		
		public List<TaskData> GetCategoryActiveTasks(int categoryId){
			return ActiveTaskList.Where(t=>t.info.type == categoryId).ToList();
		}
		
		public bool Completed(int taskId){
			return FinishedTasks.Contains(taskId);
		}
		
		/// <summary>
		/// Grants the rewards and moves the task to FinishedTasks; a follow-up task is accepted
		/// only if CanAccept passes with check_daily_cond false, which rejects daily follow-ups.
		/// </summary>
		public void FinishingTask(int taskId){
			var task = new TaskData(taskId);
			var info = AllTaskInfos[taskId];
			var rewards = task.rewards.Select(r=>new KeyValuePair<int, int>(r.id, r.number));
			ItemData.AddDirect(rewards, info.type == TASKTYPE_DALIY ? G_CONST.LogReason.taskDaily : G_CONST.LogReason.taskMain);
			FinishedTasks.Add(task.TaskID);
			activeTasks.Remove(taskId);
			if(info.postTask != 0 && CanAccept(info.postTask, false)){
				AcceptTask(info.postTask);
				LocalServer.Inst.TriggerDataChange(null);
			}
			LocalServer.Inst.TriggerDataChange(null);
			
			WebServer.Inst.Upload(EReqType._doRecordLog, new Dictionary<string, string> {
				{"task_type", info.type == TASKTYPE_DALIY ? "daily" : "main"},
				{"task_id", task.TaskID.ToString()},
				{"reason", G_CONST.LogReason.taskFinish.ToString()}});
		}
		
		public void FinishingAllDailyTask(){
			// The active list is copied before the loop removes entries from activeTasks.
			var taskList = new List<TaskData>(GetCategoryActiveTasks(TASKTYPE_DALIY));
			foreach(var task in taskList){
				var info = AllTaskInfos[task.TaskID];
				var rewards = task.rewards.Select(r=>new KeyValuePair<int, int>(r.id, r.number));
				ItemData.AddDirect(rewards, info.type == TASKTYPE_DALIY ? G_CONST.LogReason.taskDaily : G_CONST.LogReason.taskMain);
				activeTasks.Remove(task.TaskID);
				FinishedTasks.Add(task.TaskID);
			}
			LocalServer.Inst.TriggerDataChange(null);
			
			WebServer.Inst.Upload(EReqType._doRecordLog, new Dictionary<string, string> {
				{"task_type", "daily"},
				{"task_id", "0"},
				{"reason", G_CONST.LogReason.taskDailyRMBFinish.ToString()}});
		}
		
		/// <summary>
		/// Returns true in every case.
		/// </summary>
		public bool FinishVibrantStage(int stage){			
			var item = TaskInfo.GetVibrantStageAward(stage);
			ItemData.AddDirect(item.id, item.number, G_CONST.LogReason.taskVibrant);
			VibrantTaked.Add(stage);
			LocalServer.Inst.TriggerDataChange(null);
			
			WebServer.Inst.Upload(EReqType._doRecordLog, new Dictionary<string, string> {
				{"task_type", "vibrant"},
				{"task_id", stage.ToString()},
				{"reason", G_CONST.LogReason.taskFinish.ToString()}});
				
			return true;
		}
		
		/// <summary>
		/// The taskDefs indexer throws for an unregistered type, unlike GetTaskProgress; the accept
		/// hook runs before the task is marked active.
		/// </summary>
		void AcceptTask(int taskId){
			var info = AllTaskInfos[taskId];
			var triggerData = info.condition_str.Split(',');
			var taskDef = taskDefs[triggerData[0]];
			if(taskDef.OnAcceptTask != null)
				taskDef.OnAcceptTask(info.type, info.id.ToString(), triggerData.Skip(1).ToArray());
			activeTasks.Add(taskId);
		}
		
		/// <summary>
		/// With check_daily_cond false a daily task is never acceptable; 0 for acceptableBarrier or
		/// PrerequisiteTask means no such requirement.
		/// </summary>
		public bool CanAccept(int taskId, bool check_daily_cond) {
			var task = TaskInfo.GetValue(taskId);
			return (check_daily_cond || task.type != TASKTYPE_DALIY)
				&& AccountData.pveLevel >= task.minAcceptLevel
				&& (task.acceptableBarrier == 0 || StoryModule.IsPassed(task.acceptableBarrier))
				&& (task.PrerequisiteTask == 0 || Completed(task.PrerequisiteTask));
		}
		
		public class TaskDef
		{
			public readonly string TypeId;
			/// <summary>
			/// Each constructor sets only one of LocalTaskBind and ProgressMethod.
			/// </summary>
			public readonly LocalTaskType? LocalTaskBind;
			public readonly TaskProgressDelegate ProgressMethod;
			public TaskAcceptDelegate OnAcceptTask;
			
			public TaskDef(string typeId, LocalTaskType localTaskBind)
			{
				this.TypeId = typeId;
				this.LocalTaskBind = localTaskBind;
			}
			
			public TaskDef(string typeId, TaskProgressDelegate progressMethod)
			{
				this.TypeId = typeId;
				this.ProgressMethod = progressMethod;
			}
			
			/// <summary>
			/// ProgressMethod takes precedence; the ArgumentException is thrown only when neither
			/// source is set.
			/// </summary>
			public int CalcProgress(int taskType, string taskId, IEnumerable<string> args)
			{
				if(ProgressMethod != null)
					return ProgressMethod(taskType, taskId, args.ToArray());
				else if(LocalTaskBind != null)
					return LocalTaskSystem.AllTypeInfos[LocalTaskBind.Value].Progress(args.ToArray());
				else
					throw new ArgumentException();
			}

			public int CalcProgress(int taskType, string taskId, params string[] args)
			{
				// The cast selects the IEnumerable overload, so this call does not recurse into
				// itself.
				return CalcProgress(taskType, taskId, (IEnumerable<string>)args);
			}

			public delegate int TaskProgressDelegate(int taskType, string taskId, params string[] args);
			public delegate void TaskAcceptDelegate(int taskType, string taskId, params string[] args);
		}
	}
	
}
