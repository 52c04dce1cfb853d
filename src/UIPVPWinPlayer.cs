/*
 * One player's row on the PVP result screen. Show writes name, kills, deaths and experience into
 * the labels and makes the experience block visible; the score block is not touched.
 */
using UnityEngine;
using LS;

public class UIPVPWinPlayer : UIBase
{
    public UILabel m_name_label;
    public UILabel m_kill_label;
    public UILabel m_killed_label;

    public GameObject m_exp_root;
    public UILabel m_exp_label;

    public GameObject m_score_root; //现阶段不需要展示
    public UILabel m_score_label;

    public void Show(string name, int kill, int killed, int exp)
    {
        UIHelper.SetLabelText(m_name_label, name);
        UIHelper.SetLabelText(m_kill_label, kill.ToString());
        UIHelper.SetLabelText(m_killed_label, killed.ToString());
        UIHelper.SetVisible(m_exp_root,  true);
        UIHelper.SetLabelText(m_exp_label, exp.ToString());
    }
}
