/*
 * Entry screen for the destroy battle mode. It shows the remaining play count from
 * PlayerInfo_Destroy.consume and disables the enter button when that count is below 1. Entering
 * sets the game mode and the standby caller, opens UIStandBy and hides this screen, which
 * returnCallback shows again. The return button destroys the screen.
 */
using UnityEngine;





public class UIZombieMode : UIBase
{
    [UnityEngine.HideInInspector]
    public static int m_TempID = 10;

    public UIButton enterZombieLevelBtn;
    public UIButton returnBtn;
    public UILabel playTimesLeftLabel;

    void Start()
    {
        RegisterEvent();

        UIHelper.SetLabelText(playTimesLeftLabel, string.Format(LanguageParser.TranslateLanguageID("play_times_left"), PlayerInfo_Destroy.consume));

        // Zero or negative counts leave the button visible but disabled.
        if (PlayerInfo_Destroy.consume < 1)
        {
            enterZombieLevelBtn.isEnabled = false;
        }
    }

    protected override void RegisterEvent()
    {
        UIHelper.AddBtnClickEventListener(enterZombieLevelBtn, OnClickEnterLevelBtn);
        UIHelper.AddBtnClickEventListener(returnBtn, OnClickReturnBtn);
    }

    void OnClickEnterLevelBtn(GameObject go)
    {
        GameMode.CurGameMode = eGameMode.DestroyBattle;
        UIStandBy.caller = "OnDestroyBattle";

        GameObject obj = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIStandBy");

        obj.GetComponent<UIBase>().setReturn(returnCallback);
        UIManager.SetUIVisible("UIBiochemical_model", false);
    }

    public static void returnCallback()
    {
        UIManager.SetUIVisible("UIBiochemical_model", true);
    }

    void OnClickReturnBtn(GameObject go)
    {
        HandleReturnLogic();
        UIManager.DestroyUI("UIBiochemical_model");
    }
}
