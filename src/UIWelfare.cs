/*
 * Welfare screen listing one UIWelfareItem per entry of PlayerInfo_Welfare.listWelfareDatas. Start
 * wires the return button and builds the list. OnChangeWelfare updates the single row whose
 * welfareId matches. RefreshAllWelfare destroys every row and builds new ones from the current
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWelfare : UIBase {
    [SerializeField]
    private UIButton btnReturn;
    [SerializeField]
    private GameObject objWelfareItemsRoot;

    /// <summary>
    /// Created on the first refresh, so OnChangeWelfare does nothing before Start has run.
    /// </summary>
    private List<UIWelfareItem> listWelfareItems;

    void Start() {
        UIHelper.AddBtnClickEventListener(btnReturn, OnClickReturn);

        RefreshAllWelfare();
    }

    public void OnChangeWelfare(C_WelfareData welfare_data) {
        if (listWelfareItems != null) {
            for (int a = 0; a < listWelfareItems.Count; a++) {
                // Only the first row with the matching id is updated.
                if (listWelfareItems[a].welfareId == welfare_data.config.welfareId) {
                    listWelfareItems[a].UpdateWelfare(welfare_data);
                    break;
                }
            }
        }
    }

    public void RefreshAllWelfare() {
        if (listWelfareItems != null) {
            for (int a = 0; a < listWelfareItems.Count; a++) {
                Destroy(listWelfareItems[a].gameObject);
            }
            listWelfareItems.Clear();
        } else {
            // Sized to the current data count; later refreshes reuse the list after clearing it.
            listWelfareItems = new List<UIWelfareItem>(PlayerInfo_Welfare.listWelfareDatas.Count);
        }

        Vector3 startingPos = new Vector3(0, 180, 0);

        for (int a = 0; a < PlayerInfo_Welfare.listWelfareDatas.Count; a++) {
            C_WelfareData welfare_data = PlayerInfo_Welfare.listWelfareDatas[a];

            UIWelfareItem uiItem = ResourcesLoad.LoadUI_RemovePanel<UIWelfareItem>();
            if (uiItem != null) {
                ResourcesLoad.AddToParent(objWelfareItemsRoot, uiItem.gameObject);
                // Rows are stacked 140 units apart from y=180: row 0 at 180, row 2 at -100. A row
                // that fails to load leaves a gap at its index.
                uiItem.transform.localPosition = new Vector3(startingPos.x, startingPos.y - 140 * a, startingPos.z);

                uiItem.ShowWelfare(welfare_data);

                listWelfareItems.Add(uiItem);
            }
        }
    }

    void OnClickReturn(GameObject go) {
        this.HandleReturnLogic();
        // The return logic runs before the screen is destroyed by name.
        UIManager.DestroyUI("UIWelfare");
    }
}
