/*
 * Keeps named lifetime counters plus additional counters, each of which mirrors later increments
 * of one lifetime key from the moment it is set or reset. IncCounter feeds both kinds, so an
 * additional counter only counts what happens after SetAdditionalCounter. Reads of unknown names
 * return 0 instead of failing.
 */
using System.Collections.Generic;
using System.Linq;
using System;
namespace LS
{	
	public class GameStatistics : LSModuleBase, LSModuleDataBase
	{
		public static GameStatistics Instance = new GameStatistics();
		public const string PVP_COUNT = "PVP_COUNT";
		
		[Serializable]
		class AddtionalCounterItem 
		{
			public readonly string Name;
			public readonly string MappingKey;
			public int Count;
			AddtionalCounterItem(){}
			public AddtionalCounterItem(string name, string mappingKey){
				Name = name;
				MappingKey = mappingKey;
			}
		}
		
		GameStatistics(){
			LocalServer.Inst.AddDocData(this.GetType().FullName, this);
		}

		private Dictionary<string, int> lifeTimeCounters = new Dictionary<string, int>();
		private List<AddtionalCounterItem> addtionalCounters = new List<AddtionalCounterItem>();
		
		/// <summary>
		/// With a sub-key, "name/subKey" is incremented as well as name itself; for example
		/// IncCounter("ENEMY_KILL", 2, "5") adds 2 to "ENEMY_KILL/5" and to "ENEMY_KILL", and to
		/// every additional counter mapped to either key.
		/// </summary>
		public void IncCounter(string name, int number = 1, string subKey = null){
			if(subKey != null)
				IncCounter(string.Format("{0}/{1}", name, subKey), number, null);
			
			if(!lifeTimeCounters.ContainsKey(name))
				lifeTimeCounters[name] = 0;
			lifeTimeCounters[name] += number;
			
			foreach(var item in addtionalCounters.Where(p => p.MappingKey == name))
				item.Count += number;
		}
		
		public int GetCounter(string name){
			return lifeTimeCounters.ContainsKey(name) ? lifeTimeCounters[name] : 0;
		}
		
		/// <summary>
		/// An existing entry keeps its original mapping key and only has its count reset to 0;
		/// lifeTimeKey is used only when a new entry is created.
		/// </summary>
		public void SetAdditionalCounter(string name, string lifeTimeKey){
			var item = addtionalCounters.FirstOrDefault(item_ => item_.Name == name);
			if(item != null)
				item.Count = 0;
			else
				addtionalCounters.Add(new AddtionalCounterItem(name, lifeTimeKey));
		}
		
		public int GetAdditionalCounter(string name){
			var item = addtionalCounters.FirstOrDefault(item_ => item_.Name == name);
			return item != null ? item.Count : 0;
		}
		
		public void OnInitModule(){
			
		}
		public void OnInitDocData(){

		}
		
	}
	
}
