/*
 * Builds the materials page of the backpack. It lists every material the player owns at least one
 * of in a draggable, clipped grid. Awake sizes the clip area and collider for the aspect ratio.
 * Start lays out the grid and resets the scroll. OnEnable fills the grid once through
 * ShowMaterialItems, which calls ShowMaterialItem per owned id. Each entry's click opens the
 * shared details popup in ShowTips, and CloseTips dismisses it.
 */
using UnityEngine;
using System;

public class UIBackPack_Material : MonoBehaviour {

    public GameObject DragPanel;
    public BoxCollider DragBox;
    public GameObject uiMaterialGrid;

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
        // Visible area is 1040x490, widened to 1240x490 on 16:9 screens; the drag collider is kept
        // the same size as the clip range.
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
        // Reposition must run before ResetPosition so the scroll bounds include the laid-out
        // entries.
        uiMaterialGrid.GetComponent<UIGrid>().Reposition();
        DragPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        //重置弹性拖动的默认方向
        DragPanel.GetComponent<UIDraggablePanel>().scale.y = 0;
    }




    void Update()
    {

    }

    void OnEnable()
    {
        ShowMaterialItems();
    }

    /// <summary>
    /// Because of the early return, the grid is filled only while it is empty. Later enables keep
    /// the existing entries and their count labels as they were.
    /// </summary>
    void ShowMaterialItems()
    {
        if (uiMaterialGrid.transform.childCount != 0) return;
        int itemCount = Item.MaterailItem.Count;
        int showCount = 0;
        // Walks Item.MaterailItem in order and shows only ids with a positive count. showCount
        // numbers the shown entries; e.g. counts 0, 5, 2 give two entries with indices 0 and 1.
        for (int i = 0; i < itemCount; i++)
        {
            if (PlayerInfo.GetItemCount((Item.MaterailItem[i])) > 0)
            {
                ShowMaterialItem((Item.MaterailItem[i]), showCount);
                showCount++;
            }
        }
    }

    /// <summary>
    /// Skips the id when no template is found or the prefab fails to load. Otherwise the entry is
    /// parented to the grid and labeled "*" plus the owned count.
    /// </summary>
    void ShowMaterialItem(int materialId, int index)
    {
        ItemTemplate itemTemp = GetNormalItemTemp(materialId);
        if (itemTemp != null)
        {
            UIBpMaterailItem propItem = ResourcesLoad.LoadUI_RemovePanel<UIBpMaterailItem>("Charact/");
            if (propItem != null)
            {
                ResourcesLoad.AddToParent<UIBpMaterailItem>(uiMaterialGrid, propItem);
                propItem.ShowByItemTemplate(itemTemp);
                propItem.OnClickArea = ShowTips;
                UIHelper.SetLabelText(propItem.number, "*" + PlayerInfo.GetItemCount(itemTemp.id));
                UIHelper.SetLabelText(propItem.name, itemTemp.name);
            }
        }
    }

    /// <summary>
    /// Returns null whenever Item.GetItemTemplate reports failure, otherwise the found template.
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
        // Type 7 sets the icon to 96x96; other types leave the icon at its current size.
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
		// The language ID selects a format string; the owned count is inserted as argument {0}.
		UIHelper.SetLabelText (m_Tips.m_haveItemNum, string.Format(LanguageParser.TranslateLanguageID("07200006"),PlayerInfo.GetItemCount(m_Template.id).ToString()));
        UIHelper.SetVisible(m_Tips.root, true);
        // Confirm button and dark backdrop both route to CloseTips.
        UIHelper.AddBtnClickEventListener(m_Tips.m_ConfirmBtn, CloseTips);
        UIHelper.AddBtnClickEventListener(m_Tips.black, CloseTips);
    }

    /// <summary>
    /// Hides the root, then rewinds and re-enables its TweenScale so the scale animation starts
    /// from the beginning on the next open.
    /// </summary>
    void CloseTips(GameObject go)
    {
        UIHelper.SetVisible(m_Tips.root, false);
        m_Tips.root.GetComponent<TweenScale>().Reset();
        m_Tips.root.GetComponent<TweenScale>().enabled = true;
        UIHelper.SetVisible(m_Tips.black, false);
    }
}
