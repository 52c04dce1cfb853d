/*
 * Confirmation popup whose label is set through UpdateInfo. Cancel only destroys it; Sure destroys
 * it, opens UICharacter with a return callback that shows UISelect again, and hides UISelect.
 */
using UnityEngine;

public class Tooltip : MonoBehaviour
{
    public delegate void Tooltip_delegate();
    public Tooltip_delegate m_Tooltip_Delegate;

    public UILabel PromptInfo;

    public GameObject CancelBtn;
    public GameObject SureBtn;

    void Start()
    {
        UIEventListener.Get(CancelBtn).onClick = Cancel;
        UIEventListener.Get(SureBtn).onClick = Sure;
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateInfo(string info)
    {
        PromptInfo.text = info;
    }
    void Cancel(GameObject btn)
    {
        Object.Destroy(gameObject);
    }

    void Sure(GameObject btn)
    {
        // Unity destroys the object at the end of the frame, so the lines after this still run.
        Object.Destroy(gameObject);
        GameObject obj = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UICharacter");
        obj.GetComponent<UIBase>().setReturn(new ReturnCallback(returnCallback));
        UIManager.SetUIVisible("UISelect", false);
    }

    static void returnCallback()
    {
        UIManager.SetUIVisible("UISelect", true);
    }
}
