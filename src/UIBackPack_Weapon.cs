/*
 * Builds the weapons page of the backpack from every entry in PlayerInfo.allWeapons, once per
 * grid, inside a clipped draggable panel. Each card's show button calls OnClickShowBtn. That sets
 * the rebuild screen's static weapon id and page, opens it, pushes returnCallback onto its return
 * stack and hides the backpack. returnCallback shows the backpack again.
 */
using UnityEngine;

public class UIBackPack_Weapon : MonoBehaviour
{

    public GameObject uiWeaponGrid;
    public GameObject DragPanel;
    public BoxCollider DragBox;

    void Awake()
    {
        // The weapon page is 510 high, against 490 on the other backpack pages; width is 1040, or
        // 1240 on 16:9.
        if (!UIRoot.is_16_9)
        {
            DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1040, 510);
            DragBox.size = new Vector2(1040, 510);
        }
        else
        {
            DragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 1240, 510);
            DragBox.size = new Vector2(1240, 510);
        }
    }


    void Start()
    {
        uiWeaponGrid.GetComponent<UIGrid>().Reposition();
        DragPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        //重置弹性拖动的默认方向
        DragPanel.GetComponent<UIDraggablePanel>().scale.y = 0;
    }


    void Update()
    {


    }

    void OnEnable()
    {
        ShowWeaponItems();
    }

    void ShowWeaponItems()
    {
        // Filled only while the grid has no children; re-enabling keeps the existing cards.
        if (uiWeaponGrid.gameObject.transform.childCount != 0) return;

        int primaryWeaponIndex = 0;
        int secondaryWeaponIndex = 0;

        // Pistol, sniper and DUSTFOOT subtypes share one counter and all others the other. Each
        // counter is incremented before use, so the first weapon in each group gets 1. Cards
        // appear in the dictionary's enumeration order.
        foreach (WeaponData data in PlayerInfo.allWeapons.Values)
        {
            if (data.subtype == E_WEAPON.PISTOL || data.subtype == E_WEAPON.SNIPE || data.subtype == E_WEAPON.DUSTFOOT)
            {
                primaryWeaponIndex++;
                ShowWeaponItem(data, primaryWeaponIndex);
            }
            else
            {
                secondaryWeaponIndex++;
                ShowWeaponItem(data, secondaryWeaponIndex);
            }
        
        }
    }

    void ShowWeaponItem(WeaponData weapon, int len)
    {
        UIBpWeaponItem weaponItem = ResourcesLoad.LoadUI_RemovePanel<UIBpWeaponItem>("Charact/");
        if (weaponItem != null)
        {
            ResourcesLoad.AddToParent<UIBpWeaponItem>(uiWeaponGrid, weaponItem);
            weaponItem.showinfo(weapon);
            weaponItem.ClickShowBtn = OnClickShowBtn;
        }
    }

    /// <summary>
    /// The statics are set before ShowUI so the new screen can read the chosen weapon and start on
    /// page 0. The callback is pushed onto that screen's UIBase stack.
    /// </summary>
    void OnClickShowBtn(int oid)
    {
        UnityEditorDebugLog.PrintLog("on click show compare ui");

        //创建武器升级UI
        UIEquipRebuilds.mCurWeaponId = oid;
        UIEquipRebuilds.m_iCurPage = 0;
        GameObject ui = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIEquipRebuilds");
        ui.GetComponent<UIBase>().setReturn(returnCallback); //记录返回
        UIManager.SetUIVisible("UIBackPack", false); //隐藏背包UI
    }

    void returnCallback()
    {
        UIManager.SetUIVisible("UIBackPack", true);
    }
}
