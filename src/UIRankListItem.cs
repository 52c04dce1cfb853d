/*
 * Fills one full-leaderboard row from a CommonRank: the rank column shows a medal sprite for ranks
 * 1 to 3 and a number otherwise. The rank type chooses which value and caption go into the
 * description labels. Types 0 and 1 end in the fourth label and type 2 in the fifth label with its
 * icon; other types leave the descriptions as they were.
 */
using UnityEngine;

public class UIRankListItem : MonoBehaviour
{
	public UILabel LDescOne;
	public UILabel LDescTwo;
	public UILabel LDescThree;
	public UILabel LDescFour;
	public UILabel LDescFive;
	public UISprite SDescFiveIcon;
	
	public UISprite SRankIcon;
	public UILabel LRank;
	
	/// <summary>
	/// Set by the list before RefreshUi; OnClickBtn calls it with userId.
	/// </summary>
	public Callback<int> OnClickMe;
	public LS.CommonRank m_data;
	private string str_pvp_exp;
    private string str_fight_val;
    private string str_rechage_val;
	
	private int userId;
	
	/// <summary>
	/// The three captions are translated once per row, in Awake.
	/// </summary>
	void Awake () 
	{
		str_pvp_exp = LanguageParser.TranslateLanguageID("09000000");
        str_fight_val = LanguageParser.TranslateLanguageID("09000001");
        str_rechage_val = LanguageParser.TranslateLanguageID("09000002");
	}
	
	void Start()
	{
	}
	
	public void RefreshUi(LS.CommonRank data, int rankType)
	{
		m_data = data;
		// Negative ranks and ranks above 3 use the text label; for example, 1500 reads "999+", -1
		// reads "-" and 42 reads "42".
		if (data.Rank > 3 || data.Rank < 0)
		{
			UIHelper.SetVisible(SRankIcon, false);

			UIHelper.SetVisible(LRank, true);
			if (data.Rank > 999)
			{
				UIHelper.SetLabelText(LRank, "999+");
			}
			else if (data.Rank < 0)
			{
				UIHelper.SetLabelText(LRank, "-");
			}
			else
			{
				UIHelper.SetLabelText(LRank, data.Rank.ToString());
			}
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
			UIHelper.SetVisible(LRank, false);
		}
		
		if (rankType == 0)
		{
			UIHelper.SetLabelText(LDescOne, data.PlayerName);
			UIHelper.SetLabelText(LDescTwo, str_pvp_exp);
			UIHelper.SetLabelText(LDescThree, data.Value2.ToString());

			// Value picks a language ID zero-padded to two digits; for example, Value 7 gives
			// "09200007".
			SetFourLabelText(LanguageParser.TranslateLanguageID(string.Format("092000{0:D2}", data.Value)));
		}
		else if (rankType == 1)
		{
			UIHelper.SetLabelText(LDescOne, data.PlayerName);
			UIHelper.SetLabelText(LDescTwo, str_fight_val);
			UIHelper.SetLabelText(LDescThree, data.Value.ToString());
			
			// Value2 is appended as text without padding, so 5 gives "07800025" and 12 gives
			// "078000212".
			SetFourLabelText(LanguageParser.TranslateLanguageID("0780002" + data.Value2.ToString()));
		}
		else if (rankType == 2)
		{
			UIHelper.SetLabelText(LDescOne, data.PlayerName);
			UIHelper.SetLabelText(LDescTwo, str_rechage_val);
			// Value is prefixed with the currency sign, and Value2 goes to the fifth label with
			// the icon sprite unchanged.
			UIHelper.SetLabelText(LDescThree, '￥'.ToString() + data.Value.ToString());
			SetFiveLabelText(data.Value2.ToString (), null);
		}
	}
	
	/// <summary>
	/// Shows the fourth label and hides the icon used by the fifth layout.
	/// </summary>
	private void SetFourLabelText(string text)
	{
		UIHelper.SetLabelText(LDescFour, text);
		UIHelper.SetVisible(LDescFour, true);
		UIHelper.SetVisible(SDescFiveIcon, false);
	}
	
	/// <summary>
	/// A null iconPath keeps whatever sprite the icon already has.
	/// </summary>
	private void SetFiveLabelText(string text, string iconPath)
	{
		UIHelper.SetLabelText(LDescFive, text);
		if (iconPath != null)
		{
			UIHelper.SetSprite(SDescFiveIcon, iconPath, null, false);
		}
		UIHelper.SetVisible(LDescFour, false);
		UIHelper.SetVisible(SDescFiveIcon, true);
	}
	
	private void OnClickBtn(GameObject go)
	{
		OnClickMe(userId);
	}
}
