/*
 * Pairs a reward item id with its count; both default to zero.
 */
using System.Xml.Serialization;


public struct TowerLevelRewardInfo
{
	public int itemId;
	public int count;
}
