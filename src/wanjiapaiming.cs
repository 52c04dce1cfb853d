/*
 * Fills one row of a ranking list with rank, name, member type and prestige. The top three ranks
 * show a medal sprite, and all others show a number.
 */
using UnityEngine;

public class wanjiapaiming : UIBase {
    public UISprite m_rankImage_sprite;
    public UILabel m_rankImage_label;
    public UILabel m_name_label;
    public UILabel m_memberType_label;
    public UILabel m_prestigeValue_label;

    /// <summary>
    /// Sprite names for ranks 0, 1 and 2, in that order.
    /// </summary>
    string[] m_rank_image = new string[]{"Gold","Silver","Copper"};

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
    public void setInfo(int rank, int picID, string name, int memberType, int prestigeValue)
    {
        // Rank is zero-based: 0 to 2 pick a sprite, and from 3 up the label shows rank + 1, so
        // rank 3 displays "4".
        if (rank <= 2)
        {
            UIHelper.SetSprite(m_rankImage_sprite, m_rank_image[rank]);
            m_rankImage_sprite.gameObject.SetActive(true);
            m_rankImage_label.gameObject.SetActive(false);
        }
        else
        {
            UIHelper.SetLabelText(m_rankImage_label, (rank + 1).ToString());
            m_rankImage_sprite.gameObject.SetActive(false);
            m_rankImage_label.gameObject.SetActive(true);
        }


        UIHelper.SetLabelText(m_name_label, name);
        // The member type text is looked up by a language key, e.g. memberType 2 uses
        // "consortia_MemberType_2".
        UIHelper.SetLabelText(m_memberType_label, LanguageParser.TranslateLanguageID("consortia_MemberType_" + memberType.ToString()));
        UIHelper.SetLabelText(m_prestigeValue_label, prestigeValue.ToString());

    }
}
