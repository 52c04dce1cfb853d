/*
 * Fills a grid with one UIChest per slot of a chest category and opens a dialog for the chest the
 * player clicks. Awake keeps the grid's first child as a template, deletes the other children and
 * clones the template until there is one copy per slot. It then binds each copy to the category's
 * slot with the same index. OnEnable refreshes all chests and shows a pending chest gain for this
 * category. While a chest tutorial step is active, InitTutorial puts an overlay and a click hint
 * over the first chest, and OnClickChest removes them on the first click. The static
 * C_UIChestSlots points to this instance between Start and OnDestroy.
 */
using UnityEngine;

public class UIChestSlots : MonoBehaviour {
    public enum Category {
        /// <summary>
        /// Its integer value indexes PlayerInfo.chestSystem.categories.
        /// </summary>
        PVP,
    }

    public UIGrid container;
    public Category categoryType;
    public static UIChestSlots C_UIChestSlots;
    ChestCategory category;
    UIChestGain uiChestGain;
    UIChestDialogBox dialogBox;

    /// <summary>
    /// Loads a fresh dialog on each call and keeps it in dialogBox. The dialog starts hidden until
    /// one of its Show methods runs, and both its unlock and open callbacks refresh every chest.
    /// </summary>
    UIChestDialogBox CreateChestDialogBox() {
        UIChestDialogBox go = ResourcesLoad.LoadUI_RemovePanel<UIChestDialogBox>("ChestSystem/");

        go.transform.SetParent(transform, false);
        go.gameObject.SetActive(false);

        go.unlockSuccess = UpdateChests;
        go.openSuccess = UpdateChests;

        dialogBox = go;

        return go;
    }

    void Awake() {
        category = PlayerInfo.chestSystem.categories[(int)categoryType];
        // Chest count comes from config by category id; category.Slots must have at least this
        // many entries.
        int numChests = ChestConfig.categoryChestLimit[category.id];

        GameObject[] chests = new GameObject[numChests];

        // The first child is the template and becomes chests[0]; it is hidden while the clones are
        // made so they copy it inactive.
        GameObject prefab = container.transform.GetChild(0).gameObject;
        prefab.SetActive(false);
        chests[0] = prefab;
        // 销毁旧的UIChest
        for (int i = container.transform.childCount - 1; i >= 1; i--) {
            DestroyImmediate(container.transform.GetChild(i).gameObject);
        }

        for (int i = 1; i < numChests; i++) {
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.SetParent(container.transform, false);
            chests[i] = go;
        }

        for (int i = 0; i < chests.Length; i++) {
            UIChest uiChest = chests[i].GetComponent<UIChest>();
            if (uiChest != null) {
                // Binds grid position i to slot i, so the grid order matches the slot order.
                uiChest.slot = category.Slots[i];
            }

            chests[i].SetActive(true);
        }

        // Lays out the grid again after the children were replaced.
        container.Reposition();
    }

    void Start() {
        C_UIChestSlots = this;
        // Passing true includes inactive chests, so every chest gets the click listener.
        foreach (UIChest chest in container.GetComponentsInChildren<UIChest>(true)) {
            UIHelper.AddBtnClickEventListener(chest.gameObject, OnClickChest);
        }

        // 新手引导
        InitTutorial();
    }
    /// <summary>
    /// Clears the static reference so it does not point at a destroyed object.
    /// </summary>
    void OnDestroy() {
        C_UIChestSlots = null;
    }
    /// <summary>
    /// OnEnable runs after Awake, so category is already set here.
    /// </summary>
    void OnEnable() {
        UpdateChests();

        ChestSlot chestGain = PlayerInfo.chestSystem.chestGain;

        // The Unity object comparison is true when uiChestGain was never created or has been
        // destroyed, so at most one gain view exists at a time.
        if (chestGain != null && chestGain.Category == category && uiChestGain == false) {
            uiChestGain = ResourcesLoad.LoadUI_RemovePanel<UIChestGain>("ChestSystem/"); ;
            uiChestGain.transform.SetParent(transform, false);
            uiChestGain.category = category;
            uiChestGain.slots = this;
            uiChestGain.Show(chestGain);
        }
    }

    public void UpdateChests() {
        // Without true, only active chests are refreshed.
        foreach (UIChest chest in container.GetComponentsInChildren<UIChest>()) {
            chest.UpdateUI();
        }
    }

    void OnClickChest(GameObject go) {
        if (go == null) {
            return;
        }

        UIChest uiChest = go.GetComponent<UIChest>();

        ChestSlot slot = uiChest.slot;
        ChestData chestData = slot.ChestData;

        // The first click during these tutorial steps undoes what InitTutorial added. The chest's
        // extra UIPanel, the "m_Go" overlay and the click hint are removed; when no overlay
        // exists, the shield from the 1103 step is hidden.
        if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest) || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest)) {
            if (uiChest != null) {
                Destroy(uiChest.gameObject.GetComponent<UIPanel>());
                if (gameObject.transform.FindChild("m_Go")) {
                    Destroy(gameObject.transform.FindChild("m_Go").gameObject);
                }
                else
                {
                    UITeach_Sheld.Hide();
                }
                if (uiChest.gameObject.transform.FindChild("UITeach_Click(Clone)")) {
                    Destroy(uiChest.gameObject.transform.FindChild("UITeach_Click(Clone)").gameObject);
                }
            }
        }

        // State 2 shows the standby dialog with the slot position, 3 the in-progress dialog and 4
        // the unlocking dialog; 1 and any other value open nothing.
        switch (uiChest.State) {
            case 1: break;
            // 打开界面
            case 2:
                this.CreateChestDialogBox().ShowStandby(chestData, slot.position);
                break;
            // 宝箱开启，出现倒计时，点击可立即开启
            case 3:
                this.CreateChestDialogBox().ShowProgressing(chestData);
                break;
            // 宝箱解锁，界面显示开启按钮，倒计时，花费宝石开启
            case 4:
                this.CreateChestDialogBox().ShowUnlocking(chestData);
                break;
            // 宝箱打开，不用点击
            default: break;
        }
    }

    public void InitTutorial() {
        if (
           PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1101_Chest)
           || PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1102_Chest)
           ) {
            // Only when the category has chests and no chest gain is pending. The first chest gets
            // its own UIPanel at depth 50, above a dark full-screen texture at depth 49.
            if (category.ChestCount > 0 && PlayerInfo.chestSystem.chestGain == null) {
                UIChest[] uichests = container.transform.GetComponentsInChildren<UIChest>();
                uichests[0].gameObject.AddComponent<UIPanel>().depth = 50;
                UIHelper.SetVisible(uichests[0].gameObject, false);

                GameObject go_panel = new GameObject();
                go_panel.name = "m_Go";
                go_panel.transform.parent = gameObject.transform;
                go_panel.transform.localPosition = new Vector3(640, 360, 0);
                UIHelper.SetVisible(uichests[0].gameObject, true);

                UITexture ui_texture = go_panel.gameObject.AddComponent<UITexture>();
                // The collider covers the whole 1280x720 overlay and catches clicks outside the
                // highlighted chest.
                BoxCollider bc = go_panel.gameObject.AddComponent<BoxCollider>();
                ui_texture.color = new Color(0, 0, 0, 0.5882353f);
                ui_texture.height = 720;
                ui_texture.width = 1280;
                ui_texture.depth = 49;
                bc.size = new Vector3(1280, 720, 0);

                UITeach_Click ui_click = ResourcesLoad.LoadUI<UITeach_Click>("UITeach/UITeach_Click");
                ui_click.ShowClick(uichests[0].transform, E_Teach_Click.Chest);
            }
        }
        else if (PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_1103_Chest)) {
            if (category.ChestCount > 0) {
                UIChest[] uichests = container.transform.GetComponentsInChildren<UIChest>();
                // Step 1103 uses UITeach_Sheld on the first chest instead of the overlay;
                // OnClickChest hides it again.
                UITeach_Sheld.showSheld(uichests[0].gameObject, true, null, true);
            }
        }
    }
}
