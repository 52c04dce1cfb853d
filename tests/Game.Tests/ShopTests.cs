/*
 * Drives the game through scripted screen input to check the shop side: the backpack tabs, the
 * weapon shop, the discount mall, paid recharges and the activity centre. Each test runs inside
 * Isolated and begins with StartWithSave, which writes a save before the start and then enters the
 * home screen. Each later Play script carries on from the screen the previous script left open.
 * Results are read from the text that show returns, from live state such as PlayerInfo, and from
 * the save text, so each purchase is checked both in memory and as saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>Writes a save (module name: its data as JSON) before the start, then enters the home screen.</summary>
    static string StartWithSave(string modules)
    {
        WriteSave(modules);
        StartToEnterButton();
        return Play("click btnEnterGame\nwait 5\nshow");
    }


    [Fact]
    public void TheBackpackTabsListTheSavedWeaponsAndMaterials() => Isolated(() =>
    {
        // Template 1003 is the one weapon, with Oid 1, and nextOid 2 is the Oid that follows it;
        // item 201 has a count of 7, which the material tab shows in its number label.
        StartWithSave("\"LS.LSWeaponModule\":{\"Weapons\":{\"1\":{\"Oid\":1,\"itemTemplateID\":1003}},\"nextOid\":2},\"LS.LSItemModule\":{\"dictItems\":{\"201\":7}}");
        string weapons = Play("click Package\nwait 1\nshow");
        string materials = Play("click Material\nwait 1\nshow");
        Assert.Contains("Boar Shotgun", weapons);
        Assert.Contains("label number: *7", materials);
        // No consumable item exists in the configs, so the save holds none and that tab lists nothing.
        Assert.DoesNotContain("label number:", Play("click Consumable\nwait 1\nshow"));
    });

    [Fact]
    public void TheWeaponShopBuysWithGoldAndRefusesWhatTheDiamondsDoNotCover() => Isolated(() =>
    {
        // 3000 gold and 100 diamonds are enough gold for the sniper but too few diamonds for the
        // heavy weapon.
        StartWithSave("\"LS.LSAccountModule\":{\"_golds\":3000,\"_diamonds\":100}");
        // weapon_4 costs 500 diamonds: the buy is refused and the quick buy offered.
        Assert.Contains("button QuickBuyBtn", Play("click Shop\nwait 1\nclick Heavy\nclick purchase\nwait 1\nclick Buy\nwait 1\nshow"));
        // The refused buy leaves the diamonds at 100.
        Assert.Equal(100, PlayerInfo.diamonds);
        // Closes the quick buy and the item panel before the Sniper tab is picked.
        Play("click QuickBuyClose\nclick returnBtn\nwait 1\nclick Sniper\nclick purchase\nwait 1\nclick Buy\nwait 1");
        // 3000 - 1000 = 2000 gold spent on the sniper, and template 1001 is owned afterwards.
        Assert.Equal(1000, PlayerInfo.golds);
        Assert.True(LS.LSWeaponModule.Inst.HasWeaponByTemplateID(1001));
        Assert.Contains("\"_golds\":1000", Save());
    });

    [Fact]
    public void TheMallTipsCountUpAndDownAndBuyTheBoxes() => Isolated(() =>
    {
        StartWithSave("\"LS.LSAccountModule\":{\"_diamonds\":1000}");
        // Two adds and one sub leave the count one above where it started; the price and bought
        // labels are read before the buy.
        string tips = Play("click Shop\nwait 1\nclick Discount\nwait 1\nclick m_tips_btn\nclick add\nclick add\nclick sub\nshow");
        Assert.Contains("label price: 160", tips);
        Assert.Contains("label buyCount: Bought: 2", tips);
        // After the buy, the restriction label reads 3/5 and the save records 2 under discount 1.
        Assert.Contains("label m_purchaseRestrictions_label: 3/5", Play("click buy\nwait 1\nshow"));
        Assert.Contains("\"BuyDiscountInfo\":{\"1\":2}", Save());
    });

    [Fact]
    public void PaymentsGrantTheProductOnlyWhenTheBillingAnswersPaid() => Isolated(() =>
    {
        StartWithSave("");
        // answerPaid is not set yet, so the first recharge click grants nothing.
        Play("click Shop\nwait 1\nclick Recharge\nwait 1\nclick RechargeCell(Clone)\nwait 1");
        bool upgraded = false;
        // The upgrade callback is a second check: it must not run while no payment has been
        // answered.
        Protocol_UpgradeArmor.OneKeyUpgradeAsync(() => upgraded = true);
        Play("wait 1");
        Assert.Equal(0, PlayerInfo.diamonds);
        Assert.False(upgraded);
        // From here on the billing answers paid, so the same cell grants its 60 diamonds, which
        // are also saved.
        CmBillingAndroid.answerPaid = true;
        Play("click RechargeCell(Clone)\nwait 1");
        Assert.Equal(60, PlayerInfo.diamonds);
        Assert.Contains("\"_diamonds\":60", Save());
    });

    [Fact]
    public void TheActivityCentreGivesTheLevelAwardAndTheNoticeButtonJumpsToItsNotice() => Isolated(() =>
    {
        // With pveExp 1000 the level award can be claimed, and the save then lists it as 5.
        StartWithSave("\"LS.LSAccountModule\":{\"pveExp\":1000}");
        // The second login notice's button says "0": the notification tab, opened on that notice.
        Assert.Contains("label m_Title: Double Gold", Play("click NoticeClose\nwait 1\nclick NoticeBtn\nwait 1\nshow"));
        // Closes the notice, opens the activity centre and claims the award; its x1000 label
        // matches the gold read just after.
        string award = Play("click m_close_btn\nwait 1\nclick Activity_Btn\nwait 1\nclick m_btn\nwait 1\nshow");
        Assert.Contains("label uiNum: x1000", award);
        Assert.Equal(1000, PlayerInfo.golds);
        Assert.Contains("\"LevelAward\":[5]", Save());
    });
}
