/*
 * Covers the game's platform-facing code: payment channels, exit dialogs, update packages and
 * bundles, remote and hot resource downloads, and the statistics upload. UseChannel swaps the
 * payment channel by setting IChannel's private static _instance through reflection. WriteBundle
 * puts zip bundles under the temporary cache path. Server answers HTTP requests through the
 * function it is given while the game's downloads run in real time, so WaitFor alternates game
 * frames with short sleeps. The tests check the game's side: callback results, files written or
 * absent, and what the asset managers still hold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
    // --- channels and billing ---

    [Fact]
    public void TheConfirmBoxChannelPaysOnlyOnConfirm() => Isolated(() =>
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
        UseChannel("C_Channel_android_Dev");
        List<bool> answers = new List<bool>();
        // On this channel, doIAP asks through a UITip; the callback gets false after the left
        // button and true after the right one.
        IChannel.instance.doIAP(PlayerInfo_IAP.GetIAP(1), "Gold", (r, extras) => answers.Add(r));
        UITip tip = UnityEngine.Object.FindObjectOfType<UITip>();
        Play("wait 1\nclick " + tip.m_LeftBtn.name);
        IChannel.instance.doIAP(PlayerInfo_IAP.GetIAP(1), "Gold", (r, extras) => answers.Add(r));
        Play("wait 1\nclick " + tip.m_RightBtn.name);
        Assert.Equal(new[] { false, true }, answers);
    });

    // --- exit ---

    [Fact]
    public void EscapeInTheLobbyAsksAndQuitEndsTheProgram() => Isolated(() =>
    {
        StartToEnterButton();
        Play("click btnEnterGame\nwait 5");
        UseChannel("C_Channel_None");
        // With a channel that has no exit dialog of its own, Escape shows the game's own question.
        Assert.Contains("Do you want to leave the game?", Play("key Escape\nwait 1\nshow"));
        UITip tip = UnityEngine.Object.FindObjectOfType<UITip>();
        Assert.Contains("Quit", tip.uiRightLabel.text);
        // Player.Command returns false for the click on Quit, which the test takes as the program
        // ending.
        Assert.False(Player.Command("click " + tip.m_RightBtn.name, new StringWriter()));
    });

    [Fact]
    public void TheSdkExitDialogGoesOnWhenCancelledAndQuitsWhenConfirmed() => Isolated(() =>
    {
        StartToEnterButton();
        // With the default fakes, the exit call does not set quitRequested, so the game goes on.
        Play("click btnEnterGame\nwait 5\nkey Escape\nwait 1");
        Assert.False(PlayerLoop.quitRequested);
        // the player confirms this time: the game quits on its own thread
        AndroidJavaClass.fakes["cn.cmgame.billing.api.GameInterface"] = (name, args) => ((AndroidJavaProxy)args[1]).Invoke("onConfirmExit", null);
        Play("key Escape\nwait 1");
        Assert.True(PlayerLoop.quitRequested);
    });

    // --- asset loading ---

    [Fact]
    public void AnUpdatePackageOfANewerVersionReplacesAConfig() => Isolated(() =>
    {
        // With version 1.0.1 stored, the package is applied and TranslateLanguageID returns its
        // edited Loading text.
        C_LocalData.SetString("version", "1.0.1");
        WriteLanguagePackage();
        StartToEnterButton();
        Assert.Equal("Updating... {0}%", LanguageParser.TranslateLanguageID("Loading"));
        // the config is released once read
        Assert.False(AssetUpdateManager<TextAsset>.instance.ContainAsset("Data/language|language"));
    });

    [Fact]
    public void AnUpdatePackageIsDroppedWhenTheVersionIsNotNewer() => Isolated(() =>
    {
        WriteLanguagePackage();
        StartToEnterButton();
        // Without the stored version, the built-in text stays and the read-write asset folder is
        // absent afterwards.
        Assert.Equal("Loading... {0}%", LanguageParser.TranslateLanguageID("Loading"));
        Assert.False(Directory.Exists(GameResConfig.instance.assetBaseRWFolder));
    });

    [Fact]
    public void ABundleLoadsFromTheUpdatePackageUntilCleared() => Isolated(() =>
    {
        StartToEnterButton();
        WriteBundle("DataAsset/TextAsset/Notes.unity3d", "Notes.txt", "hello");
        AssetUpdateManager<TextAsset> manager = AssetUpdateManager<TextAsset>.instance;
        string text = null;
        // The load is asynchronous: the callback sets text, and WaitFor polls for it.
        manager.LoadGameAsset(SingletonBehavior<AssetUpdateCollection>.instance, "DataAsset/TextAsset", "Notes", "Notes", (asset, args) => text = asset.text);
        WaitFor(() => text != null);
        Assert.Equal("hello", text);
        // The bundle is held before clearing so the test can check that ClearAsset also unloads
        // it, not just removes the "path|name" entry.
        AssetBundle bundle = manager["Notes|Notes"].assetBundle;
        manager.ClearAsset();
        Assert.False(manager.ContainAsset("Notes|Notes"));
        Assert.False(bundle.Contains("Notes"));
    });

    [Fact]
    public void ASceneDependencyListLoadsAndUnloadsItsAssets() => Isolated(() =>
    {
        StartToEnterButton();
        // A dependency list is a text file with a [Prefab/GameObject] header followed by one asset
        // path per line.
        WriteBundle("DataAsset/TextAsset/Data/Dependency/Area9.unity3d", "Area9.txt", "[Prefab/GameObject]\r\nAssets/Resources/UI/UILoadingGame.prefab\r\n");
        AssetUpdateCollection collection = SingletonBehavior<AssetUpdateCollection>.instance;
        // true loads the listed assets and false unloads them; each entry is keyed as its path
        // under Resources, a bar, then the asset name.
        collection.LoadSceneDenpendencyAsset("Area9", true);
        Assert.IsType<GameObject>(AssetUpdateManager<UnityEngine.Object>.instance["UI/UILoadingGame|UILoadingGame"].assetEntity);
        collection.LoadSceneDenpendencyAsset("Area9", false);
        Assert.False(AssetUpdateManager<UnityEngine.Object>.instance.ContainAsset("UI/UILoadingGame|UILoadingGame"));
    });

    // --- downloads ---

    [Fact]
    public void ARemoteResourceIsKeptWhenItsMd5Matches() => Isolated(() =>
    {
        byte[] image = { 1, 2, 3, 4 };
        List<string> asked = new List<string>();
        using (Server server = new Server(request => { asked.Add(request.Url.PathAndQuery); return image; }, "GAME_RES_SERVER", "{0}"))
        {
            StartToEnterButton();
            string done = null;
            // The MD5 after the comma matches the served bytes, so the downloaded file is kept.
            PlayerSync.Instance.DownloadRemoteRes("notice.png", "x," + EncryptHelper.MD5_bytes(image), name => done = name);
            WaitFor(() => done != null);
            Assert.Equal("notice.png", done);
            // Exactly one request is made, to /remoteres with the resource name in the query.
            Assert.Equal(new[] { "/remoteres?remoteres=notice.png" }, asked);
            Assert.Equal(image, File.ReadAllBytes(C_LocalData.GetRemoteResLocalPath("notice.png")));
        }
    });

    [Fact]
    public void AHotResourceWithAWrongMd5IsNotKept() => Isolated(() =>
    {
        using (Server server = new Server(request => new byte[] { 9 }, "GAME_RES_SERVER", "{0}"))
        {
            StartToEnterButton();
            string done = null;
            // The given MD5 does not match the single byte 9 the server returns.
            PlayerSync.Instance.DownloadHotRes("shop.json", "0123456789abcdef0123456789abcdef", name => done = name);
            WaitFor(() => done != null);
            // The callback still fires, but no file is left at the hot resource path.
            Assert.False(File.Exists(C_LocalData.GetHotResLocalPath("shop.json")));
        }
    });

    [Fact]
    public void AManualDownloadLoadsTheSceneBundle() => Isolated(() =>
    {
        MemoryStream zip = new MemoryStream();
        // leaveOpen is true, so disposing the archive writes the zip's central directory without
        // closing the MemoryStream.
        using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (StreamWriter w = new StreamWriter(archive.CreateEntry("Area2.prefab").Open()))
            w.Write("{\"name\":\"Area2\",\"children\":[{\"name\":\"Ground\"}]}");
        using (Server server = new Server(request => zip.ToArray(), null, null))
        {
            ManualDownload download = new GameObject("Download").AddComponent<ManualDownload>();
            // Name is the local file path, and realName is the key scenePrefab is indexed by after
            // loading.
            download.Name = Path.Combine(Application.persistentDataPath, "Area2.unity3d");
            download.realName = "Area2";
            download.url = server.url + "Area2.unity3d";
            bool loaded = false;
            download.OnLoadeFinished = () => loaded = true;
            download.StartDownload();
            WaitFor(() => loaded);
            Assert.True(download.downloadFinshed);
            Assert.NotNull(ResourceManager.Instance.scenePrefab["Area2"].transform.Find("Ground"));
        }
    });

    // --- statistics ---

    [Fact]
    public void TheLoginUploadReachesTheStatisticsServer() => Isolated(() =>
    {
        using Stats stats = new Stats();
        StartToEnterButton();
        // The click alone, with no wait, is enough for the first_login upload to reach stats.
        Play("click btnEnterGame");
        Assert.True(stats.Uploaded("status=first_login"));
    });

    // --- helpers ---

    /// <summary>Makes the game use this channel class instead of the shipped one.</summary>
    static void UseChannel(string className)
    {
        // Setting the private static field changes what IChannel.instance returns for the rest of
        // the test.
        typeof(IChannel).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, Activator.CreateInstance(typeof(IChannel).Assembly.GetType(className)));
    }

    /// <summary>Writes a bundle (a zip) of one text file into the update package folder.</summary>
    static void WriteBundle(string path, string entry, string text)
    {
        // The bundle keeps its relative path under UpdatePackage in the temporary cache path, for
        // example DataAsset/TextAsset/Notes.unity3d.
        string file = Path.Combine(Application.temporaryCachePath, "UpdatePackage", path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // ZipArchiveMode.Create through ZipFile.Open fails if the file already exists, so each
        // path can be written only once per test.
        using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open()))
            w.Write(text);
    }

    static void WriteLanguagePackage()
    {
        // Reads the shipped language.json beside the test binaries and changes only the Loading
        // text, so a test can tell which copy the game read.
        string language = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Data/language.json"));
        WriteBundle("DataAsset/TextAsset/Data/language.unity3d", "language.json", language.Replace("Loading... {0}%", "Updating... {0}%"));
    }

    /// <summary>Runs frames until done (outside answers come in real time), 10 s at most.</summary>
    static void WaitFor(Func<bool> done)
    {
        // 500 rounds of a 20 ms sleep give the 10 s real-time cap; each round also plays 0.1 s of
        // game time, which comes to 50 s if every round runs.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Play("wait 0.1");
            Thread.Sleep(20);
        }
    }
}
