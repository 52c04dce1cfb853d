using System;
using System.Collections.Generic;

/// <summary>
/// Level with its list of reward items.
/// </summary>
public class LevelAwardData
{
    public int level;
    public List<ItemData> awards;
}

/// <summary>
/// 服务器通信协议。
/// </summary>
[Serializable]
public class ItemData
{
    /// <summary>
    /// 数量
    /// </summary>
    public int number;

    /// <summary>
    /// 物品id
    /// </summary>
	public int id;

    /// <summary>
    /// Money types as PlayerInfo.check_money takes them: a weapon star-up's gold cost is checked
    /// as BIND_DIAMOND, money type 0.
    /// </summary>
    public enum MoneyItemID
    {
        BIND_DIAMOND = 0,
    }

    /// <summary>
    /// 赋值此物品数据
    /// </summary>
    /// <param name="data"></param>
    public void Assign(ItemData data)
    {
        // Copies both fields from data, which must not be null.
        number = data.number;
        id = data.id;
    }

}
