/*
 * Builds the consumables page of the backpack: a clipped, draggable grid of item entries with a
 * shared details popup. Awake sizes the clip area and drag collider for the screen aspect before
 * anything is laid out. Start then positions the grid and resets the scroll. ShowPropItem adds one
 * entry per item template and routes its click to ShowTips, which fills and opens the popup.
 * CloseTips hides the popup again.
 */
using UnityEngine;
using System;

public class UIBackPack_Consumable : MonoBehaviour {

    public GameObject DragPanel;
    public BoxCollider DragBox;
    public GameObject uiPropGrid;

    /// <summary>
    /// Holds the popup widgets, assigned in the inspector; [Serializable] lets Unity show this
    /// nested class's fields there.
    /// </summary>
    [Serializable]
    public class Tips
    {
        public GameObject root;
        public GameObject black;
        public UILabel m_itemName;
        public UILabel m_itemNum;
        public UILabel m_haveItemNum;
        public UILabel m_Comms;
        public UISprite m_itemIcon;
        public UISprite m_itemQIcon;
        public UIButton m_ConfirmBtn;
    }

    public Tips m_Tips;

    void Awake()
    {
        // The clip range is center (0,0) with a 1040x490 area, or 1240x490 on 16:9 screens. The
        // box collider gets the same size so drags register across the whole visible area.
        if (!UIRoot.is_16_9)
        {
            DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1040, 490);
            DragBox.size = new Vector2(1040, 490);
        }
        else
        {
            DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1240, 490);
            DragBox.size = new Vector2(1240, 490);
        }
    }


    void Start()
    {
        // The grid is laid out before ResetPosition so the scroll bounds are computed from the
        // placed children.
        uiPropGrid.GetComponent<UIGrid>().Reposition();
        DragPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        //重置弹性拖动的默认方向
        DragPanel.GetComponent<UIDraggablePanel>().scale.y = 0;
    }




    void Update()
    {

    }

    void OnEnable()
    {
        ShowPropItems();
    }

    void ShowPropItems()
    {
    }

    /// <summary>
    /// Returns silently when the template lookup fails or the entry prefab cannot be loaded from
    /// "Charact/". Otherwise the new entry is parented under the grid. Its count label is "*" plus
    /// the owned amount, e.g. 3 owned gives "*3".
    /// </summary>
    void ShowPropItem(int propId, int index)
    {
        ItemTemplate itemTemp = GetNormalItemTemp(propId);
        if (itemTemp != null)
        {
            UIBpPropItem propItem = ResourcesLoad.LoadUI_RemovePanel<UIBpPropItem>("Charact/");
            if (propItem != null)
            {
                ResourcesLoad.AddToParent<UIBpPropItem>(uiPropGrid, propItem);
                propItem.template = itemTemp;
                propItem.ShowByItemTemplate(itemTemp);
                propItem.OnClickArea = ShowTips;
                UIHelper.SetLabelText(propItem.number, "*" + PlayerInfo.GetItemCount(itemTemp.id));
                UIHelper.SetLabelText(propItem.name, itemTemp.name);
            }
        }

    }

    /// <summary>
    /// Turns the try-get lookup into a nullable result: null whenever Item.GetItemTemplate reports
    /// failure.
    /// </summary>
    ItemTemplate GetNormalItemTemp(int itemId)
    {
        ItemTemplate temp = null;
        if (Item.GetItemTemplate(itemId, out temp))
        {
            return temp;
        }
        return null;
    }

    void ShowTips(ItemTemplate m_Template)
    {
        // Only type 7 forces the icon to 96x96. Other types keep whatever size the icon already
        // has, including 96 left from an earlier type-7 display.
        if (m_Template.type == 7)
        {
            m_Tips.m_itemIcon.width = 96;
            m_Tips.m_itemIcon.height = 96;
        }

        UIHelper.SetVisible(m_Tips.black, true);
        m_Tips.m_itemIcon.atlasBundleName = m_Template.LoadAtlasName();
        UIHelper.SetSprite(m_Tips.m_itemIcon, m_Template.icon);
        UIHelper.SetSprite(m_Tips.m_itemQIcon, m_Template.coloricon);
		UIHelper.SetLabelText (m_Tips.m_Comms, LanguageParser.TranslateLanguageID(m_Template.desc));
        UIHelper.SetLabelText(m_Tips.m_itemName, m_Template.name);
        UIHelper.SetLabelText(m_Tips.m_itemNum, PlayerInfo.GetItemCount(m_Template.id).ToString());
		// The localized string looked up by this ID is used as a format string with the owned
		// count as its single argument.
		UIHelper.SetLabelText (m_Tips.m_haveItemNum, string.Format(LanguageParser.TranslateLanguageID("07200006"), PlayerInfo.GetItemCount(m_Template.id).ToString()));
        UIHelper.SetVisible(m_Tips.root, true);
        // Both the confirm button and the dark backdrop close the popup.
        UIHelper.AddBtnClickEventListener(m_Tips.m_ConfirmBtn, CloseTips);
        UIHelper.AddBtnClickEventListener(m_Tips.black, CloseTips);
    }

    /// <summary>
    /// Resets the TweenScale and re-enables it after hiding, so the scale tween is back at its
    /// start for the next time the popup opens.
    /// </summary>
    void CloseTips(GameObject go)
    {
        UIHelper.SetVisible(m_Tips.root, false);
        m_Tips.root.GetComponent<TweenScale>().Reset();
        m_Tips.root.GetComponent<TweenScale>().enabled = true;
        UIHelper.SetVisible(m_Tips.black, false);
    }
}
