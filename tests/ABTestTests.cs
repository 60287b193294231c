/*
 * Tests ABTest in bundle mode. Each test gives the player a fresh temp folder as
 * persistentDataPath, then builds bundles and tables and lays out the scene through the
 * ABTestScene helpers. It runs frames with Engine, clicks IMGUI controls through GUILayout.Click
 * and reads the last finished OnGUI pass from GUILayout.Drawn. Dispose tears down the objects and
 * static state that a test leaves behind, then deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using GameFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// ABTest in bundle mode, in the scene the Player lays out, on bundles and tables made here.
public class ABTestTests : IDisposable
{
    /// <summary>
    /// The folder name is unique per instance, and xUnit creates a new instance for each test, so
    /// tests never share files.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "abtest-" + Guid.NewGuid().ToString("N"));
    ABTest test;

    public ABTestTests() { Application.persistentDataPath = data; }

    /// <summary>
    /// Relies on test having been set; every test here sets it through Start or ABTestScene.Lay.
    /// The manager and the four tables are static and outlive this instance, so each is reset here
    /// before the next test.
    /// </summary>
    public void Dispose()
    {
        UnityEngine.Object.Destroy(test.gameObject);
        UnityEngine.Object.Destroy(test.mPrefabRoot.transform.parent.gameObject);
        GfxLogicBrige.Instance.ABManager = null;
        DataInstance<Tab_UIInfo>.Instance.Load(null);
        DataInstance<Tab_UISubPanelPath>.Instance.Load(null);
        DataInstance<Tab_SceneClass>.Instance.Load(null);
        DataInstance<Tab_Atlas>.Instance.Load(null);
        Directory.Delete(data, true);
    }

    /// <summary>
    /// Gives the controls of the last finished pass as strings, such as "Button[Login]" or
    /// "Label[1/2]".
    /// </summary>
    static string[] Screen => GUILayout.Drawn.Select(c => c.ToString()).ToArray();
    /// <summary>
    /// First throws if the pass drew no TextArea.
    /// </summary>
    static string Log => GUILayout.Drawn.First(c => c.kind == "TextArea").text;
    static string[] Rows(string prefix) => Screen.Where(s => s.StartsWith("Button[" + prefix)).ToArray();

    /// <summary>
    /// The assert makes a mistyped text fail the test; otherwise the click would match nothing and
    /// be dropped at the end of the pass. The click takes effect in the next pass, and Drawn shows
    /// the result only after a later pass, so at least two frames are needed.
    /// </summary>
    static void Click(string text, int frames = 3)
    {
        Assert.Contains(GUILayout.Drawn, c => c.text == text);
        GUILayout.Click(text);
        Engine.Frames(frames);
    }

    /// <summary>
    /// Runs enough frames for Start and the first OnGUI passes to finish before a test reads the
    /// screen.
    /// </summary>
    void Start()
    {
        test = ABTestScene.Lay();
        Engine.Frames(3);
    }

    // 25 UI prefabs P01..P25 and a row without a bundle; 3 sub panels T1..T3.
    void StartPaged()
    {
        // Builds tab-separated rows, e.g. i = 3 gives "P03\tP03\n".
        var ui = string.Concat(Enumerable.Range(1, 25).Select(i => $"P{i:00}\tP{i:00}\n"));
        for (var i = 1; i <= 25; i++) ABTestScene.Prefab($"Assets/BundleData/UI/P{i:00}");
        for (var i = 1; i <= 3; i++) ABTestScene.Prefab($"Assets/BundleData/UI/T{i}");
        ABTestScene.Tables("Name\tPath\tResName\n", "Name\tPath\n" + ui + "Gone\tGone\n", "Path\nT1\nT2\nT3\n", "Name\tPath\n");
        Start();
    }

    [Fact]
    public void StartUp_WithoutList_ShowsOnlyABInit_ThenLoadsTablesFromPack()
    {
        ABTestScene.Make(data);
        var list = data + "/AssetBundles/" + Shark.AssetBundleManager.ListFile;
        // Moves the list file aside so that startup finds none, then moves it back before ABInit
        // so that init can read it.
        File.Move(list, list + ".off");
        Start();
        Assert.Equal(new[] { "Button[ABInit]" }, Screen);
        File.Move(list + ".off", list);
        Click("ABInit");
        Assert.Equal(2, DataInstance<Tab_SceneClass>.Instance.ListData.Count);
        Assert.Equal("LoginPanel", DataInstance<Tab_UIInfo>.Instance.ListData[0].Path);
        Assert.Equal(2, DataInstance<Tab_UISubPanelPath>.Instance.ListData.Count);
        Assert.Equal("Atlas/Common", DataInstance<Tab_Atlas>.Instance.ListData[0].Path);
        Assert.Contains("Button[Login]", Screen);
    }

    [Fact]
    public void Listing_PagesTwentyRows_AndShowsStatus()
    {
        StartPaged();
        // There are 25 rows with bundles at 20 rows per page, so page 1 holds P01–P20 and page 2
        // holds P21–P25; Gone has no bundle and adds no row.
        Assert.Equal(20, Rows("P").Length);
        Assert.Contains("Label[1/2]", Screen);
        Click(">>");
        Assert.Equal(new[] { "Button[P21]", "Button[P22]", "Button[P23]", "Button[P24]", "Button[P25]" }, Rows("P"));
        Assert.Contains("Label[2/2]", Screen);
        // Thirty frames at FrameStep 1/30 move Time.time on by one second.
        Engine.Frames(30);
        Assert.Matches(@"^Label\[<color=red>\d+-type:UI-mem:[\d.]+M/[\d.]+M</color>\]$", Screen[1]);
    }

    [Fact]
    public void LoadOneOfEachKind_ThenRelease()
    {
        ABTestScene.Make(data);
        Start();
        var prefabRoot = test.mPrefabRoot.transform;
        Click("Login");
        Assert.Contains("TextField[UI/LoginPanel]", Screen);
        Click("Load");
        var panel = prefabRoot.Cast<Transform>().Single().gameObject;
        // Layer 5 is "UI" in LayerMask.NameToLayer.
        Assert.Equal(("LoginPanel(Clone)", 5), (panel.name, panel.layer));
        Assert.Contains("UseTime:", Log);
        Click("Release");
        // Object's bool conversion is false once the panel has been destroyed.
        Assert.False(panel);
        Assert.Equal(0, prefabRoot.childCount);

        Click("Sub");
        Click("Sub/ItemTip");
        Click("Load");
        Assert.Equal("ItemTip(Clone)", prefabRoot.Cast<Transform>().Single().gameObject.name);

        Click("Scene");
        Click("Town");
        // Two frames more than the default, because the stub's scene operation takes one frame to
        // reach 0.9 and another to activate.
        Click("Load", 5);
        Assert.Contains("ActiveScene:", Log);
        Click("Release");
        // Once the bundle is unloaded, no loaded bundle holds Town, so the stub returns null.
        Assert.Null(SceneManager.LoadSceneAsync("Town"));

        Click("Atlas");
        Click("Common");
        Click("Load");
        Assert.Equal("btn_ok", test.mSprite.spriteName);
        Assert.Equal(new[] { "btn_ok", "btn_close" }, test.mSprite.atlas.spriteList.Select(s => s.name));
        Assert.Same(prefabRoot.parent, test.mSprite.atlas.transform.parent);
    }

    [Fact]
    public void Auto_LoadsEachRowASecondApart_AndWritesReportSlowestFirst()
    {
        StartPaged();
        Click("Sub");
        Click("T1");
        Click("Auto");
        // AutoLoad waits before its first load, so nothing is under the root yet. The 100 frames
        // that follow are 3.33 seconds of game time, which covers three loads a second apart.
        Click("AutoLoad", 25);
        Assert.Empty(test.mPrefabRoot.transform);
        Engine.Frames(100);
        var lines = File.ReadAllLines(data + "/ABTest_SubUI.txt");
        // Paths are sorted before comparing, because the report is ordered by time, not by row.
        Assert.Equal(new[] { "UI/T1", "UI/T2", "UI/T3" }, lines.Select(l => l.Split('\t')[0]).OrderBy(p => p));
        var ticks = lines.Select(l => long.Parse(l.Split('\t')[1])).ToArray();
        // The tick column must already be in descending order, slowest first.
        Assert.Equal(ticks.OrderByDescending(t => t), ticks);
        Assert.All(lines, l => Assert.Equal(4, l.Split('\t').Length));
    }

    // The rules the jobs rest on.

    [Fact]
    public void Start_OnAnObjectThatAlreadyHasAnAssetBundleManager_InitsThatOne()
    {
        ABTestScene.Make(data);
        test = ABTestScene.Lay();
        // The component is added before the first frame, so ABTest's Start sees it and must init
        // that instance.
        var manager = test.gameObject.AddComponent<Shark.AssetBundleManager>();
        Engine.Frames(3);
        Assert.Same(manager, GfxLogicBrige.Instance.ABManager);
        Assert.Contains("Button[Login]", Screen);
    }

    [Fact]
    public void TypeWithoutRows_StillShowsTheTypeButtons()
    {
        ABTestScene.Prefab("Assets/BundleData/UI/T1");
        ABTestScene.Tables("Name\tPath\tResName\n", "Name\tPath\nGone\tGone\n", "Path\nT1\n", "Name\tPath\n");
        Start();
        // The only UI row has no bundle; the test checks that paging on an empty list still leaves
        // the Sub button usable.
        Click(">>");
        Click("Sub");
        Assert.Equal(new[] { "Button[T1]" }, Rows("T"));
    }

    [Fact]
    public void Paging_StopsAtItsEdges_AndStartsAgainAfterATypeChange()
    {
        StartPaged();
        // "<<" on the first page stays on page 1.
        Click("<<");
        Assert.Contains("Label[1/2]", Screen);
        Click(">>");
        // A second ">>" on the last page stays on page 2.
        Click(">>");
        Assert.Contains("Label[2/2]", Screen);
        Assert.Equal(5, Rows("P").Length);
        // A type change goes back to page 1, and two frames are enough for Drawn to show it.
        Click("Sub", 2);
        Assert.Contains("Label[1/1]", Screen);
        Assert.Equal(new[] { "Button[T1]", "Button[T2]", "Button[T3]" }, Rows("T"));
    }

    [Fact]
    public void RowWithoutBundle_IsLeftOut()
    {
        ABTestScene.Make(data);
        Start();
        // Each tuple gives a type button, a row that has a bundle and a row that has none.
        foreach (var (type, row, gone) in new[] { ("UI", "Login", "Shop"), ("Sub", "Sub/ItemTip", "Sub/Missing"), ("Scene", "Town", "Castle"), ("Atlas", "Common", "Icons") })
        {
            Click(type);
            Assert.Contains("Label[0/1]", Screen);
            Assert.Contains($"Button[{row}]", Screen);
            Assert.DoesNotContain($"Button[{gone}]", Screen);
        }
    }
}
