/*
 * Describes a chest type's configured open time, quality, level, pack and money ranges, and
 * fetches its drop list by Id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ChestInfo
{
	public string Id;
	public TimeSpan OpenTime;
	public string Quality;
	public int Level;
	public int PackCount;
	public int MoneyMin;
	public int MoneyMax;
	public ArrayList PacksConfig;

	public IEnumerable<ItemTemplate> DropList { get { return ChestConfig.GetDropList(Id); } }
	/// <summary>
	/// A chest id string converts to its ChestConfig.datas entry; a null id gives null.
	/// </summary>
	public static implicit operator ChestInfo(string chestId) { return chestId != null ? ChestConfig.datas[chestId] : null; }
}
