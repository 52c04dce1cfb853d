/*
 * Applies item grants and deductions to player data, routing each entry by template ID. Gold,
 * diamonds and the secret token go to their currency counters. On the add paths only, the credit
 * score ID adds to UITaskSystem.vibrant. Skill-type templates change skill use counts through
 * linkID, and any other known template becomes an inventory item. Entries whose template lookup
 * fails are skipped silently.
 */
using System.Collections;
using System.Collections.Generic;
using LS;

public  abstract class Protocol_New
{
    protected Protocol_New() { }

    #region 应用资源。
    public static void Opr_AddItemDict(Dictionary<int, int> addItems)
    {
		foreach (var pair in addItems)
		{
			if (pair.Key == Item.ItemTemplateID_Gold)
			{
				PlayerInfo.AddGolds(pair.Value);
				continue;
			}
			
			if (pair.Key == Item.ItemTemplateID_Diamond)
			{
				PlayerInfo.AddDiamonds(pair.Value);
				continue;
			}

			if (pair.Key == Item.ItemTemplateID_SecretToken)
			{
				PlayerInfo.AddNewCurrency(pair.Value);
				continue;
			}

			if (pair.Key == Item.ItemTemplateID_CreditScore)
			{
				UITaskSystem.vibrant += pair.Value;
				continue;
			}

			ItemTemplate itemTemplate = null;
			if ( Item.GetItemTemplate( pair.Key, out itemTemplate ) )
			{
                if(itemTemplate.type == Item.ItemType_Skill)
                {
                    PlayerInfo_Skill.AddSkillUseTimes(itemTemplate.linkID, pair.Value);
                }
                else
                {
                    PlayerInfo.AddItem(pair.Key, pair.Value);
                }
            }
		}
    }

    /// <summary>
    /// Each value is an amount to remove, and routing mirrors the add path.
    /// </summary>
    public static void Opr_DelItemDict(Dictionary<int, int> addItems)
    {
		foreach (var pair in addItems)
		{
			if (pair.Key == Item.ItemTemplateID_Gold)
			{
				PlayerInfo.ReduceGolds(pair.Value);
				continue;
			}
			
			if (pair.Key == Item.ItemTemplateID_Diamond)
			{
				PlayerInfo.ReduceDiamonds(pair.Value);
				continue;
			}

			if (pair.Key == Item.ItemTemplateID_SecretToken)
			{
				PlayerInfo.ReduceNewCurrency(pair.Value);
				continue;
			}

			// Only the three currency IDs are handled before this lookup, so every other ID, the
			// credit score included, goes through the template path.
			ItemTemplate itemTemplate = null;
			if ( Item.GetItemTemplate( pair.Key, out itemTemplate ) )
			{
                if (itemTemplate.type == Item.ItemType_Skill)
                {
                    PlayerInfo_Skill.SubSkillUseTimes(itemTemplate.linkID, pair.Value);
                }
                else
                {
				    PlayerInfo.ReduceItem(pair.Key, pair.Value);
                }
			}
		}
    }

    /// <summary>
    /// Same routing as the dictionary version but reads id and number from each ItemData, so
    /// repeated IDs each apply separately.
    /// </summary>
    public static void Opr_AddItemList(IList<ItemData> AddItemListList)
    {
        foreach (var pair in AddItemListList)
        {
			if (pair.id == Item.ItemTemplateID_Gold)
			{
				PlayerInfo.AddGolds(pair.number);
				continue;
			}
			
			if (pair.id == Item.ItemTemplateID_Diamond)
			{
				PlayerInfo.AddDiamonds(pair.number);
				continue;
			}

			if (pair.id == Item.ItemTemplateID_SecretToken)
            {
                PlayerInfo.AddNewCurrency(pair.number);
				continue;
			}

			if (pair.id == Item.ItemTemplateID_CreditScore)
			{
				UITaskSystem.vibrant += pair.number;
				continue;
			}

			ItemTemplate itemTemplate = null;
			if ( Item.GetItemTemplate( pair.id, out itemTemplate ) )
			{
                if (itemTemplate.type == Item.ItemType_Skill)
                {
                    PlayerInfo_Skill.AddSkillUseTimes(itemTemplate.linkID, pair.number);
                }
                else
                {
				    PlayerInfo.AddItem(pair.id, pair.number);
                }
			}
        }
    }
    #endregion
}
