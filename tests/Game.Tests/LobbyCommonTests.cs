using System.Collections.Generic;
using System.IO;
using Xunit;

public class LobbyCommonTests : GameTest
{
    static string EnterHome(string modules = null)
    {
        if (modules != null)
            WriteSave(modules);
        StartToEnterButton();
        return Play("click btnEnterGame\nwait 3\nshow");
    }

    [Fact]
    public void AScreenOpenedByNameChangesWhatItShowsOnAClick() => Isolated(() =>
    {
        EnterHome();
        UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UISevenDay_signin");
        string before = Play("wait 0.1\nshow");
        Assert.Contains("sprite SevenSign: Ten_Buy", before);
        Assert.DoesNotContain("button SevenClose", before);
        string after = Play("click SevenSign\nwait 1\nshow");
        Assert.Contains("sprite SevenSign: Btn_Gray", after);
        Assert.Contains("button SevenClose", after);
        Assert.Contains("label uiNum: x200", after);
        Assert.Equal(200, PlayerInfo.golds);
    });

    [Fact]
    public void TopBarNavigatesReturnsGoesHomeAndOffersQuickBuy() => Isolated(() =>
    {
        Assert.Contains("button Option", EnterHome("\"LS.LSAccountModule\":{\"nickName\":\"Ann\"}"));
        string month = Play("click MonthSign_Btn\nwait 0.1\nshow");
        Assert.Contains("button MonthClose", month);
        Assert.Contains("button Home", month);
        Assert.DoesNotContain("button Character", month);
        string back = Play("click Return\nwait 0.1\nshow");
        Assert.Contains("button Character", back);
        Assert.DoesNotContain("button MonthClose", back);
        Assert.Contains("label Title: Buy gold", Play("click GoldAdd\nwait 0.1\nshow"));
        Assert.DoesNotContain("QuickBuyClose", Play("click QuickBuyClose\nclick MonthSign_Btn\nwait 0.1\nclick Home\nwait 0.1\nshow"));
        Assert.Contains("button Character", Play("show"));
    });

    [Fact]
    public void MonthSignSignsRepairsAndShowsTheReward() => Isolated(() =>
    {
        EnterHome("\"LS.LSAccountModule\":{\"_diamonds\":40}");
        string signed = Play("click MonthSign_Btn\nwait 0.1\nclick SignBtn\nwait 1\nshow");
        Assert.Contains("label m_sign_label: Signed 1 days", signed);
        Assert.Contains("label uiNum: x100", signed);
        Assert.Contains("label Label: Signed", signed);
        Assert.Equal(100, PlayerInfo.golds);
        if (PlayerInfo.getServerTime().Day > 1)
        {
            Assert.Contains("label m_sign_label: Signed 2 days", Play("click DropClose\nclick RepairBtn\nwait 1\nshow"));
            Assert.Equal(20, PlayerInfo.diamonds);
        }
    });

    [Fact]
    public void MessageBoxAndErrorToastOpenAndClose() => Isolated(() =>
    {
        EnterHome();
        Assert.False(PlayerInfo.CheckItems(new Dictionary<int, int> { { 1002, 1 } }, true));
        string box = Play("wait 0.1\nshow");
        Assert.Contains("label Title: Not enough", box);
        Assert.Contains("label Content1: Spend diamonds to continue?", box);
        Assert.DoesNotContain("button leftBtn", Play("click leftBtn\nshow"));
        UIHelper.ShowErrorInfo("id#422");
        Assert.Contains("label ErrorInfo: Chest slots are full", Play("wait 0.5\nshow"));
        Assert.DoesNotContain("Chest slots are full", Play("wait 3\nshow"));
    });

    [Fact]
    public void TutorialTalkStepsTheRunningTeaching() => Isolated(() =>
    {
        EnterHome("\"TeachingData\":{\"curTeach\":" + (int)E_Teach.weaponUpgrade + "}");
        Assert.Equal(E_Teach.weaponUpgrade, TeachController.CurTeach);
        UITeach_Talk talk = ResourcesLoad.LoadUI<UITeach_Talk>("UITeach/UITeach_Talk");
        talk.ShowTalk(E_Teach_Talk.Shield, null);
        Assert.Contains("label Content: Follow the arrow to continue.", Play("wait 2\nshow"));
        Play("click Continue\nwait 0.1");
        Assert.True(TeachController.IsComplete(E_Teach.weaponUpgrade));
        Assert.DoesNotContain("button Continue", Play("show"));
    });

    [Fact]
    public void HomeButtonsOpenAfterNamingAndAfterABackButton() => Isolated(() =>
    {
        EnterHome();
        Assert.Contains("button Part1", Play("type Input Bob\nclick StartGameBtn\nwait 1\nclick Armor\nwait 1\nshow"));
        Assert.Contains("button Part1", Play("click backBtn\nwait 1\nclick Task\nwait 1\nclick returnBtn\nwait 1\nclick Armor\nwait 1\nshow"));
    });

    [Fact]
    public void ReturningFromTheInheritScreenShowsTheWeaponPageAgain() => Isolated(() =>
    {
        EnterHome("\"LS.LSAccountModule\":{\"nickName\":\"Ann\"},\"LS.LSWeaponModule\":{\"Weapons\":{\"1\":{\"Oid\":1,\"itemTemplateID\":1001},\"2\":{\"Oid\":2,\"itemTemplateID\":1006,\"weaponAdvanceLv\":3}},\"nextOid\":3,\"mainOid\":1},\"TeachingData\":{\"completeTeach\":[7,8,9,10]}");
        Assert.Contains("button btnInherit", Play("click Character\nwait 1\nclick swUpgradeBtn\nwait 1\nclick TabInherit\nclick AdvanceInheritBtn\nwait 1\nshow"));
        Assert.Contains("button AdvanceInheritBtn", Play("click btnBack\nwait 1\nshow"));
    });
}
