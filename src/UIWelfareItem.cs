/*
 * Draws one welfare row: icon, name, up to two reward items and one action button chosen by task
 * status. btnOpr[0] is shown for a finished task and calls OnClickGet, btnOpr[1] for a taken task
 * without a handler, and btnOpr[2] for any other status and calls OnClickGo. ShowWelfare fills a
 * new row. UpdateWelfare changes only the button for a new status.
 */
using UnityEngine;

public class UIWelfareItem : MonoBehaviour {
    [SerializeField]
    private UIButton[] btnOpr;
    [SerializeField]
    private GameObject rootItem1;
    [SerializeField]
    private UISprite spriteItem1;
    [SerializeField]
    private UILabel labelItem1;
    [SerializeField]
    private GameObject rootItem2;
    [SerializeField]
    private UISprite spriteItem2;
    [SerializeField]
    private UILabel labelItem2;
    [SerializeField]
    private UISprite spriteWelfare;
    [SerializeField]
    private UILabel labelWelfare;

    [HideInInspector]
    public int welfareId;

    private void OnClickGet(GameObject go) {

    }

    private void OnClickGo(GameObject go) {

    }

    public void UpdateWelfare(C_WelfareData welfare_data) {
        for (int a = 0; a < btnOpr.Length; a++) {
            // All handlers are cleared and all buttons hidden first, so only the button for the
            // new status stays visible and clickable.
            UIEventListener.Get(btnOpr[a].gameObject).onClick = null;
            UIHelper.SetVisible(btnOpr[a].gameObject, false);
        }

        if (welfare_data.takeStatus == (int)GU_welfareConfig.welfareTaskStatus.TASK_FINISH) {
            UIHelper.AddBtnClickEventListener(btnOpr[0], OnClickGet);
            UIHelper.SetVisible(btnOpr[0].gameObject, true);
        } else if (welfare_data.takeStatus == (int)GU_welfareConfig.welfareTaskStatus.TASK_TAKEN) {
            UIHelper.SetVisible(btnOpr[1].gameObject, true);
        } else {
            UIHelper.AddBtnClickEventListener(btnOpr[2], OnClickGo);
            UIHelper.SetVisible(btnOpr[2].gameObject, true);
        }
    }

    public void ShowWelfare(C_WelfareData welfare_data) {
        welfareId = welfare_data.config.welfareId;

        // Unlike UpdateWelfare, nothing is reset first; UIWelfare calls this on newly loaded rows.
        if (welfare_data.takeStatus == (int)GU_welfareConfig.welfareTaskStatus.TASK_FINISH) {
            UIHelper.AddBtnClickEventListener(btnOpr[0], OnClickGet);
            UIHelper.SetVisible(btnOpr[0].gameObject, true);
        } else if (welfare_data.takeStatus == (int)GU_welfareConfig.welfareTaskStatus.TASK_TAKEN) {
            UIHelper.SetVisible(btnOpr[1].gameObject, true);
        } else {
            UIHelper.AddBtnClickEventListener(btnOpr[2], OnClickGo);
            UIHelper.SetVisible(btnOpr[2].gameObject, true);
        }

        UIHelper.SetSprite(spriteWelfare, welfare_data.config.icon);
        UIHelper.SetLabelText(labelWelfare, welfare_data.config.name);

        // Both reward slots are shown first, then hidden below when there are fewer than two
        // items.
        UIHelper.SetVisible(rootItem1, true);
        UIHelper.SetVisible(rootItem2, true);
        // Only the first two items are shown; extra items have no slot.
        if (welfare_data.config.items.Count >= 2) {
            ItemTemplate itemTemp = null;
            Item.GetItemTemplate(welfare_data.config.items[0].id, out itemTemp);
            // The atlas bundle name is assigned before the sprite name.
            spriteItem1.atlasBundleName = itemTemp.LoadAtlasName();
            UIHelper.SetSprite(spriteItem1, itemTemp.icon);
            // A reward of 5 shows as "X5".
            UIHelper.SetLabelText(labelItem1, string.Format("X{0}", welfare_data.config.items[0].number));

            Item.GetItemTemplate(welfare_data.config.items[1].id, out itemTemp);
            spriteItem2.atlasBundleName = itemTemp.LoadAtlasName();
            UIHelper.SetSprite(spriteItem2, itemTemp.icon);
            UIHelper.SetLabelText(labelItem2, string.Format("X{0}", welfare_data.config.items[1].number));
        } else if (welfare_data.config.items.Count >= 1) {
            ItemTemplate itemTemp = null;
            Item.GetItemTemplate(welfare_data.config.items[0].id, out itemTemp);
            spriteItem1.atlasBundleName = itemTemp.LoadAtlasName();
            UIHelper.SetSprite(spriteItem1, itemTemp.icon);
            UIHelper.SetLabelText(labelItem1, string.Format("X{0}", welfare_data.config.items[0].number));
            // With exactly one item, the second slot is hidden.
            UIHelper.SetVisible(rootItem2, false);
        } else {
            UIHelper.SetVisible(rootItem1, false);
            UIHelper.SetVisible(rootItem2, false);
        }
    }
}
