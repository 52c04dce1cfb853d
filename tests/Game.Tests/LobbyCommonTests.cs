/*
 * Checks lobby screens through the Player's commands, each test in an isolated run that may first
 * write a save: top bar navigation and quick buy, month sign-in with a repair, a tutorial talk
 * step, home buttons after naming and after back buttons, and the return from the inherit screen.
 * EnterHome writes the optional save, starts the game, enters the home screen and returns what it
 * shows.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

public class LobbyCommonTests : GameTest
{
    static string EnterHome(string modules = null)
    {
        // The save is written before the start so the starting game reads it.
        if (modules != null)
            WriteSave(modules);
        StartToEnterButton();
        return Play("click btnEnterGame\nwait 3\nshow");
    }

    [Fact]
    public void TopBarNavigatesReturnsGoesHomeAndOffersQuickBuy() => Isolated(() =>
    {
        Assert.Contains("button Option", EnterHome("\"LS.LSAccountModule\":{\"nickName\":\"Ann\"}"));
        // Month sign hides Character and shows MonthClose and Home; Return brings the home buttons
        // back.
        string month = Play("click MonthSign_Btn\nwait 0.1\nshow");
        Assert.Contains("button MonthClose", month);
        Assert.Contains("button Home", month);
        Assert.DoesNotContain("button Character", month);
        string back = Play("click Return\nwait 0.1\nshow");
        Assert.Contains("button Character", back);
        Assert.DoesNotContain("button MonthClose", back);
        Assert.Contains("label Title: Buy gold", Play("click GoldAdd\nwait 0.1\nshow"));
        // Closes the quick buy, reopens month sign and leaves it by the top bar's Home button.
        Assert.DoesNotContain("QuickBuyClose", Play("click QuickBuyClose\nclick MonthSign_Btn\nwait 0.1\nclick Home\nwait 0.1\nshow"));
        Assert.Contains("button Character", Play("show"));
    });

    [Fact]
    public void MonthSignSignsRepairsAndShowsTheReward() => Isolated(() =>
    {
        // The save gives 40 diamonds; the repair costs 20 of them, leaving 20.
        EnterHome("\"LS.LSAccountModule\":{\"_diamonds\":40}");
        string signed = Play("click MonthSign_Btn\nwait 0.1\nclick SignBtn\nwait 1\nshow");
        Assert.Contains("label m_sign_label: Signed 1 days", signed);
        Assert.Contains("label uiNum: x100", signed);
        Assert.Contains("label Label: Signed", signed);
        Assert.Equal(100, PlayerInfo.golds);
        // the server goes by the login day: on the 3rd, day 1 or 2 is missed whatever today is
        LS.LSAccountModuleData account = LS.LSAccountModule.Inst.GetAccountData();
        // The login day is moved to the 3rd of its month before the repair request is sent.
        account.lastLoginTime = new System.DateTime(account.lastLoginTime.Year, account.lastLoginTime.Month, 3);
        LS.LocalServer.Inst.Request(new LS.MsgMonthSign { Sign = 2 });
        Play("click DropClose\nwait 1");
        Assert.Equal(20, PlayerInfo.diamonds);
        // Reads the first two 2-bit fields of monthSign (bits 0-1 and bits 2-3); one of them must
        // equal 2 after the repair.
        Assert.Contains(2ul, new[] { account.monthSign & 3, account.monthSign >> 2 & 3 });
    });

    [Fact]
    public void TutorialTalkStepsTheRunningTeaching() => Isolated(() =>
    {
        EnterHome("\"TeachingData\":{\"curTeach\":" + (int)E_Teach.weaponUpgrade + "}");
        Assert.Equal(E_Teach.weaponUpgrade, TeachController.CurTeach);
        // The talk is loaded and shown by hand, with no callback, while the weaponUpgrade lesson
        // runs.
        UITeach_Talk talk = ResourcesLoad.LoadUI<UITeach_Talk>("UITeach/UITeach_Talk");
        talk.ShowTalk(E_Teach_Talk.Shield, null);
        Assert.Contains("label Content: Follow the arrow to continue.", Play("wait 2\nshow"));
        Play("click Continue\nwait 0.1");
        // Continue completes the running lesson and closes the talk.
        Assert.True(TeachController.IsComplete(E_Teach.weaponUpgrade));
        Assert.DoesNotContain("button Continue", Play("show"));
    });

    [Fact]
    public void HomeButtonsOpenAfterNamingAndAfterABackButton() => Isolated(() =>
    {
        EnterHome();
        // A fresh account types a name into Input and starts, after which Armor opens Part1.
        Assert.Contains("button Part1", Play("type Input Bob\nclick StartGameBtn\nwait 1\nclick Armor\nwait 1\nshow"));
        // Armor still opens after leaving it by backBtn and the Task screen by returnBtn.
        Assert.Contains("button Part1", Play("click backBtn\nwait 1\nclick Task\nwait 1\nclick returnBtn\nwait 1\nclick Armor\nwait 1\nshow"));
    });

    [Fact]
    public void ReturningFromTheInheritScreenShowsTheWeaponPageAgain() => Isolated(() =>
    {
        // The save names the account, holds weapons 1001 and 1006 (the latter at advance level 3)
        // with Oid 1 as main, and marks four lessons complete.
        EnterHome("\"LS.LSAccountModule\":{\"nickName\":\"Ann\"},\"LS.LSWeaponModule\":{\"Weapons\":{\"1\":{\"Oid\":1,\"itemTemplateID\":1001},\"2\":{\"Oid\":2,\"itemTemplateID\":1006,\"weaponAdvanceLv\":3}},\"nextOid\":3,\"mainOid\":1},\"TeachingData\":{\"completeTeach\":[7,8,9,10]}");
        Assert.Contains("button btnInherit", Play("click Character\nwait 1\nclick swUpgradeBtn\nwait 1\nclick TabInherit\nclick AdvanceInheritBtn\nwait 1\nshow"));
        Assert.Contains("button AdvanceInheritBtn", Play("click btnBack\nwait 1\nshow"));
    });
}
