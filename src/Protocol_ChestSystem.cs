/*
 * Thin wrappers around the local chest module. StartOpen starts a slot's timer, and EndOpen
 * collects the slot's items and frees it. Each returns without calling its callback if the module
 * refuses.
 */
using System.Collections.Generic;
using LS;
using System;

public class Protocol_ChestSystem
{
	/// <summary>
	/// 开始激活位置。
	/// </summary>
	public static void StartOpen(int category, int position, Action callback)
	{
		if (!LS.LSPvpChestModule.Instance.StartOpen(category, position))
		{
			return;
		}

		var info = PlayerInfo.chestSystem.Get(category, position);
		
		// The end time is the local clock plus the chest's open duration.
		info.openEndTime = System.DateTime.Now + info.info.OpenTime;
		info.started = true;

		// The callback is invoked without a null check, so callers must pass one.
		callback();
	}

	/// <summary>
	/// 打开vip宝箱。
	/// 此请求不需要客户端检查，因为需要花费钻石。
	/// </summary>
	public static void EndOpen(int category, int position, bool instantOpen = false, 
		Action<List<StMultiItemPack>> successCallback = null)
	{
		List<StMultiItemPack> items;
		
		if (!LS.LSPvpChestModule.Instance.EndOpen(category, position, instantOpen, out items))
		{
			return;
		}

        PlayerInfo.chestSystem.Finish(category,position);    //关闭掉当前宝箱的位置
		if (successCallback != null)
		{
			successCallback(items);
		}
	}
}

public class StMultiItemPack
{
	public List<ItemData> addItemList;
}
