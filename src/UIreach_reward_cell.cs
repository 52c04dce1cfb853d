/*
 * Shows one row of an achievement-reward list: a title, up to four reward item icons with counts,
 * and a claim button in one of three states. The owner calls show to fill the row and assigns
 * m_callBack. A button click, wired in Start, reports the row index that show stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIreach_reward_cell : MonoBehaviour
{
    /// <summary>
    /// Holds the scene references for one reward slot: its root node, icon, count label and
    /// background.
    /// </summary>
    [System.Serializable]
    public class ItemIcon
    {
        public GameObject m_itemNode_gameobject;
        public UISprite m_icon_sprite;
        public UILabel m_num_label;
        public UISprite m_bgIcon_sprite;
    }
    public UILabel m_title_label;
    public UIButton m_btn;
    public UISprite m_btnBG_sprite;
    public UILabel m_btnName_label;
    /// <summary>
    /// Must hold at least four entries, since show indexes slots 0 to 3.
    /// </summary>
    public List<ItemIcon> m_items;
    public UIAtlas mainAtlas;
    public UIAtlas medalAtlas;
    /// <summary>
    /// Receives m_index on a click and must be assigned before the button is pressed.
    /// </summary>
    public Callback<int> m_callBack;
    private int m_index;
    void Start()
    {
        UIHelper.AddBtnClickEventListener(m_btn, OnBtnClick);
    }

    void OnBtnClick(GameObject go)
    {
        m_callBack(m_index);
    }
    void Update()
    {

    }

    public void show(string title, List<ItemData> item, int btnstate, int index)
    {
        m_index = index;
        UIHelper.SetLabelText(m_title_label, title);

        // Exactly four slots are filled: extra items beyond four are ignored, and slots past
        // item.Count are hidden.
        for (int i = 0; i < 4; i++)
        {
            if (i < item.Count)
            {
                ItemTemplate info = null;
                if (Item.GetItemTemplate(item[i].id,out info))
                {
                    int id = item[i].id;
                    // Item ids 203 to 222 inclusive take their icon from the medal atlas; all
                    // others use the main atlas.
                    bool isMedalSprite = id >= 203 && id <= 222;
                    m_items[i].m_icon_sprite.atlas = isMedalSprite ? medalAtlas : mainAtlas;
                    UIHelper.SetSprite(m_items[i].m_icon_sprite, info.icon);
                    UIHelper.SetSprite(m_items[i].m_bgIcon_sprite, info.coloricon);
                    UIHelper.SetLabelText(m_items[i].m_num_label, item[i].number.ToString());
                }
                else
                {
                    // An id with no item template hides its slot and logs an error instead of
                    // throwing.
                    UIHelper.SetVisible(m_items[i].m_itemNode_gameobject, false);
                    Debug.LogError(title + "-奖励配置错误，未找到" + item[i].id + "的物品模板！！！");
                }
            }
            else
            {
                UIHelper.SetVisible(m_items[i].m_itemNode_gameobject, false);
            }
        }

        // A btnstate value other than 0, 1 or 2 leaves the button unchanged.
        switch (btnstate)
        {
            case 0:
                UIHelper.SetLabelText(m_btnName_label, "id#31");
                // This color equals 47/255, 16/255, 0, the same dark brown that case 1 sets.
                UIHelper.SetLabelColor(m_btnName_label, new Color(0.184f, 0.062f, 0f));

                m_btn.isEnabled = true;
                UIHelper.SetSprite(m_btnBG_sprite, "Ten_Buy");

                break;
            case 1:
                UIHelper.SetLabelText(m_btnName_label, "id#363");                
                UIHelper.SetLabelColor(m_btnName_label, new Color(47/255f, 16/255f, 0/255f, 1f));
                m_btnName_label.effectStyle = UILabel.Effect.Shadow;
                m_btnName_label.effectDistance = new Vector2(1f, 1f);
                m_btnName_label.effectColor = new Color(1f,1f,1f);

                m_btn.isEnabled = false;
                UIHelper.SetSprite(m_btnBG_sprite, "Btn_Gray");

                break;
            // State 2 disables the button and also hides its background sprite, leaving only the
            // label. It recolors the title as well.
            case 2:
                UIHelper.SetLabelText(m_btnName_label, LanguageParser.TranslateLanguageID("99990058"));

                UIHelper.SetLabelColor(m_title_label, new Color(1f, 1f, 1f));
                UIHelper.SetLabelColor(m_btnName_label, new Color(0.5f, 0.5f, 0.5f));
                m_btnName_label.effectStyle = UILabel.Effect.Shadow;
                m_btnName_label.effectDistance = new Vector2(1f, 1f);
                m_btnName_label.effectColor = new Color(0f, 0f, 0f);

                m_btn.isEnabled = false;
                UIHelper.SetSprite(m_btnBG_sprite, "Btn_Gray");
                m_btnBG_sprite.enabled = false;

                break;
        }
    }
}
