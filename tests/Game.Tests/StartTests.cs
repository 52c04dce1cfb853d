/*
 * Follows a first start and a later start from the opening to the home screen. On a first start
 * the opening offers a skip tip on hold and closes on its own if left to run; entering the game
 * writes the save file. A second start, with a save written beforehand, skips the opening and
 * shows sign-in and notice popups before the home screen. One test switches the culture to check
 * how numbers are written to the save.
 */
using System.Globalization;
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsTheOpeningAndEntersTheHomeScreen() => Isolated(() =>
    {
        Player.Start();
        // Holding during the opening shows the skip tip; releasing after two seconds lets it skip
        // through to the enter button.
        Assert.Contains("label TipsLabel: Hold to skip", Play("wait 10\nhold\nwait 1\nshow"));
        Assert.Contains("button btnEnterGame", Play("wait 2\nrelease\nwait 5\nshow"));
        string home = Play("click btnEnterGame\nwait 3\nshow");
        Assert.Contains("label m_level_label: Lv.1", home);
        Assert.Contains("label GoldNum: 0", home);
        Assert.Contains("button Character", home);
        Assert.True(File.Exists(SavePath));
    });

    [Fact]
    public void AnOpeningLeftToRunClosesAtItsEnd() => Isolated(() =>
    {
        Player.Start();
        // a touch after its end would show the skip tip, were the opening still up
        string shown = Play("wait 60\nhold\nwait 1\nshow");
        Assert.Contains("button btnEnterGame", shown);
        Assert.DoesNotContain("TipsLabel", shown);
    });

    [Fact]
    public void TheSaveWritesPlainNumbersInAnyCulture() => Isolated(() =>
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("sv-SE"); // writes a minus as U+2212
        try
        {
            StartToEnterButton();
            Play("click btnEnterGame\nwait 3");
            // secondaryOid -1 must be saved with an ASCII minus, not the culture's sign.
            Assert.Contains("\"secondaryOid\":-1", Save());
        }
        finally
        {
            // The culture is restored even when an assert fails, so later tests keep the original
            // formatting.
            CultureInfo.CurrentCulture = culture;
        }
    });

    [Fact]
    public void SecondStartSkipsTheOpeningAndShowsTheSave() => Isolated(() =>
    {
        // pveExp 350 shows as Lv.3, and 1234 gold shows as 1,234 with a thousands separator.
        WriteSave("\"LS.LSAccountModule\":{\"pveExp\":350,\"_golds\":1234,\"_diamonds\":56,"
            + "\"nickName\":\"Ann\"},\"TeachingData\":{\"completeTeach\":[" + (int)E_Teach.passLevel1_5 + "]}");
        Player.Start();
        Assert.Contains("button btnEnterGame", Play("wait 8\nshow"));
        string popups = Play("click btnEnterGame\nwait 3\nshow");
        Assert.Contains("label GoldNum: 1,234", popups);
        Assert.Contains("label DiamondNum: 56", popups);
        Assert.Contains("button SevenSign", popups);
        Assert.Contains("button NoticeClose", popups);
        Assert.Contains("label Label: Close", popups); // the notice button's language key, shown as its text
        // While the popups are up, the home buttons are not shown yet.
        Assert.DoesNotContain("button Character", popups);
        // Claiming the seven-day sign-in adds 200 gold: 1234 + 200 = 1434.
        string home = Play("click SevenSign\nwait 1\nclick DropClose\nclick SevenClose\nwait 0.5\nshow");
        Assert.Contains("label m_nickName_label: Ann", home);
        Assert.Contains("label m_level_label: Lv.3", home);
        Assert.Contains("label GoldNum: 1,434", home);
    });
}
