/*
 * Fills the top-left player panel with nickname, level, fighting force and progress toward the
 * next level. It refreshes whenever it is enabled and when PlayerInfo raises
 * EVENT_ACCOUNT_NAME_CHANGED.
 */
using UnityEngine;

using NEventSystem;

public class UIfunction_LeftTop : UIBase, ffIEventListener
{
    public UILabel m_nickName_label;
    public UILabel m_level_label;
    public UISprite m_levelBar_sprite;
    public UILabel PowerValue;
    #region ffIEventListener
    public string ListenerName()
    {
        return GetType().FullName;
    }

    public void OnEvent(string event_name, object event_sender, object event_args)
    {
        if (event_name == "EVENT_ACCOUNT_NAME_CHANGED")
        {
            OnEnable();
        }
    }
    #endregion

    void Start()
    {
        PlayerInfo.Instance.AddEventListener(this);
    }

    void OnDestroy()
    {
        PlayerInfo.Instance.DelEventListener(this);
    }

    void OnEnable()
    {
        UIHelper.SetLabelText(m_nickName_label, PlayerInfo.nickname);
        UIHelper.SetLabelText(m_level_label, "Lv." + PlayerInfo.level);
        UIHelper.SetLabelText(PowerValue, PlayerInfo.GetPlayerFightingForce(true).ToString());
		float cur_exp = PlayerInfo.exp;
        float pre_exp = PVELevelInfo.GetUpgradeExp(PlayerInfo.level);
        float post_exp = PVELevelInfo.GetUpgradeExp(PlayerInfo.level + 1);

        cur_exp -= pre_exp;
        // Exp below the current level's threshold shows an empty bar.
        if (cur_exp < 0)
        {
            cur_exp = 0;
        }

        // The fill is progress within the current level. With a threshold of 1000 for this level,
        // 1500 for the next and 1250 exp, the fill is (1250 - 1000) / (1500 - 1000) = 0.5. The bar
        // is then capped at 1.
        m_levelBar_sprite.fillAmount = cur_exp / (post_exp - pre_exp);
        if (m_levelBar_sprite.fillAmount > 1.0f)
        {
            m_levelBar_sprite.fillAmount = 1.0f;
        }
    }
}
