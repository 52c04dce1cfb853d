/*
 * Fills one compact leaderboard head entry: ranks 1 to 3 get a gold, silver or copper sprite and
 * higher ranks hide it, while a VIP badge reading "V" plus the level, e.g. "V5", appears only for
 * VIP levels above zero.
 */
using UnityEngine;

public class UIRankHeadItem : MonoBehaviour
{
	public UISprite SRankIcon;
	public UISprite vip;
    public UILabel vipLevLabel;
	
	void Awake () 
	{
	}
	
	void Start () 
	{
	
	}
	public void RefreshUi(LS.CommonRank data)
	{
		if (data.Rank > 3)
		{
			UIHelper.SetVisible(SRankIcon, false);
		}
		else
		{
			if (data.Rank == 1)
			{
				UIHelper.SetSprite(SRankIcon, "Gold", null, false);
			}
			else if (data.Rank == 2)
			{
				UIHelper.SetSprite(SRankIcon, "Silver", null, false);
			}
			else if (data.Rank == 3)
			{
				UIHelper.SetSprite(SRankIcon, "Copper", null, false);
			}

			UIHelper.SetVisible(SRankIcon, true);
		}
        if (data.VipLV > 0)
        {
            UIHelper.SetLabelText(vipLevLabel, "V" + data.VipLV.ToString());
            UIHelper.SetVisible(vip, true);
        }
        else
        {
            UIHelper.SetVisible(vip, false);
        }
	}
}
