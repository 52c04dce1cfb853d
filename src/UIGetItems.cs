/*
 * Shows a reward dialog with a title, a confirm label and up to three reward rows. Each reward
 * arrives as a "name,count" string that is split on commas. A null reward hides its row's parent
 * object, and the confirm button invokes whatever was assigned to confirm.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
public class UIGetItems : UIBase
{
    [Serializable]
    public class RewardItem
    {
        public UILabel name;
        public UILabel count;
        /// <summary>
        /// Holds the last split result for this row, written by OnRewardInfoMessageBox.
        /// </summary>
        [HideInInspector]
        public string[] strItemData;
    }

    public UILabel m_Title; 

    public UILabel m_ConfirmLable;    

    public UIButton m_Confirm;


    /// <summary>
    /// Matched by index with m_RewardParent. Both arrays need at least three entries, because
    /// indices 0 to 2 are used directly.
    /// </summary>
    public RewardItem[] m_RewardItems;

    public GameObject[] m_RewardParent;

    /// <summary>
    /// This must be assigned before the button is clicked; it is invoked directly, so a null value
    /// throws.
    /// </summary>
    [HideInInspector]
    public Callback confirm;

    void Start()
    {
    RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(m_Confirm, OnClickConfirm);
    }

    private void OnClickConfirm(GameObject go)
    {
        confirm();
    }

    public void OnRewardInfoMessageBox(string title, string rewardOne, string rewardTwo, string rewardThree, string mConfirm)
    {
        UIHelper.SetLabelText(m_Title, title);
        UIHelper.SetLabelText(m_ConfirmLable, mConfirm);
        // "Gold,500" splits into two parts and sets the labels to Gold and 500. "Gold" or "a,b,c"
        // leaves the labels unchanged but the row still visible. Rows are hidden here but never
        // shown again, so a reused dialog keeps rows hidden by earlier calls.
        if (rewardOne != null)
        {
            m_RewardItems[0].strItemData = rewardOne.Split(',');
            if (m_RewardItems[0].strItemData.Length == 2)
            {
                UIHelper.SetLabelText(m_RewardItems[0].name, m_RewardItems[0].strItemData[0]);
                UIHelper.SetLabelText(m_RewardItems[0].count, m_RewardItems[0].strItemData[1]);
            }
                
        }
        else
        {
            UIHelper.SetVisible(m_RewardParent[0], false);
        }
        if (rewardTwo != null)
        {
            m_RewardItems[1].strItemData = rewardTwo.Split(',');
            if (m_RewardItems[1].strItemData.Length == 2)
            {
                UIHelper.SetLabelText(m_RewardItems[1].name, m_RewardItems[1].strItemData[0]);
                UIHelper.SetLabelText(m_RewardItems[1].count, m_RewardItems[1].strItemData[1]);
            }
        }
        else
        {
            UIHelper.SetVisible(m_RewardParent[1], false);
        }
        if (rewardThree != null)
        {
            m_RewardItems[2].strItemData = rewardThree.Split(',');
            if (m_RewardItems[2].strItemData.Length == 2)
            {
                UIHelper.SetLabelText(m_RewardItems[2].name, m_RewardItems[2].strItemData[0]);
                UIHelper.SetLabelText(m_RewardItems[2].count, m_RewardItems[2].strItemData[1]);
            }
        }
        else
        {
            UIHelper.SetVisible(m_RewardParent[2], false);
        }
    }
}
