using System.IO;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    static string Enter()
    {
        StartToEnterButton();
        return Play("click btnEnterGame\nwait 5");
    }

    static void Dump(string name, string text) { File.WriteAllText("/tmp/lobby1/" + name + ".txt", text); }

    static void Seed(string json)
    {
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Local"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Local/save.json"), json);
    }

    [Fact]
    public void Scratch() => Isolated(() =>
    {
        Seed("{\"LS.LSAccountModule\":{\"nickName\":\"Bob\",\"_golds\":5000,\"_diamonds\":500,\"_hejin\":100},\"LS.LSItemModule\":{\"dictItems\":{\"201\":3}},\"LS.LSWeaponModule\":{\"Weapons\":{\"1\":{\"Oid\":1,\"itemTemplateID\":1001}},\"nextOid\":2,\"mainOid\":1,\"secondaryOid\":-1},\"TeachingData\":{\"completeTeach\":[7,8,9,10]}}");
        Enter();
        string s = Play("click Character\nwait 1\nclick swUpgradeBtn\nwait 1\nshow\nclick AdvanceBtn\nwait 1\nshow\nclick CloseBtn\nwait 1\nclick AdvanceDiamondBtn\nwait 1\nshow\nclick CloseBtn\nclick TabStar\nwait 1\nclick StarBtn\nwait 1\nclick CloseBtn\nclick StarDiamondBtn\nwait 1\nshow\nclick CloseBtn\nclick TabInherit\nclick AdvanceInheritBtn\nwait 1\nshow\nclick TabAdvance\nwait 1\nclick UIEquipRebuildMenuBtn\nwait 1\nshow\nclick Go0\nwait 1\nshow");
        Dump("equip", s + File.ReadAllText(Path.Combine(Application.persistentDataPath, "Local/save.json")));
    });
}
