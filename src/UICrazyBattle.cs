/*
 * Entry panel for the mode: shows how many plays remain, disables entering when fewer than one
 * remain, and hands control to the standby screen. The callback given to that screen switches the
 * game to peace mode and shows the UICrazyModeEnter panel again. Both buttons hide that panel.
 */
using UnityEngine;

public class UICrazyBattle : UIBase
{
    [HideInInspector]
    public static int m_TempID = 100001;

    public UILabel labelLefeEnterCount;
    public UIButton btnEnter;
    public UIButton btnReturn;
    static void returnCallback()
    {
        GameMode.CurGameMode = eGameMode.Peace;
        UIManager.SetUIVisible("UICrazyModeEnter", true);
    }


    protected override void Awake()
    {
        RegisterEvent();
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(btnEnter, OnClickBtn_Enter);
        UIHelper.AddBtnClickEventListener(btnReturn, OnClickBtn_Return);
    }

    void Start()
    {
        UIHelper.SetLabelText(labelLefeEnterCount, string.Format(LanguageParser.TranslateLanguageID("play_times_left"), PlayerInfo_Crazy.consume));
        if (PlayerInfo_Crazy.consume < 1)
        {
            btnEnter.isEnabled = false;
        }
    }

    void OnClickBtn_Return(GameObject go)
    {
        HandleReturnLogic();
        UIManager.SetUIVisible("UICrazyModeEnter", false);
    }

    void OnClickBtn_Enter(GameObject go)
    {
        // Tells the standby screen which flow opened it before the screen is shown.
        UIStandBy.caller = "OnCrazyBattle";
        GameObject tempEnterObj = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIStandBy");
        tempEnterObj.GetComponent<UIBase>().setReturn(returnCallback);
        UIManager.SetUIVisible("UICrazyModeEnter", false);
    }

}
