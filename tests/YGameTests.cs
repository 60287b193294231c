/*
 * Drives YGame through init, hot update, on-demand download and background download, against
 * packages served by the Cdn fixture. Cdn.Until plays the frame loop by calling Update, while
 * step, progress and file-system changes are watched from the test. Each game is given a whole
 * package NAME and an update package NAME-up, and saves into a folder under the fixture. The order
 * is Init first, then StartUpdateResDL, RuntimeDL or StartBgDL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TaldeRia;
using Xunit;

public class YGameTests : IClassFixture<Cdn>
{
    readonly Cdn cdn;
    static readonly Dictionary<string, string> Files = new Dictionary<string, string> { ["a.txt"] = "alpha", ["b.txt"] = "bravo", ["c.txt"] = "charlie", ["d.txt"] = "delta" };

    public YGameTests(Cdn cdn) { this.cdn = cdn; }

    /// <summary>
    /// Init has ended either way: success sets IsInit, and failure ends at the InitFail step.
    /// </summary>
    static bool Inited(YGame g) { return g.IsInit || g.GetStep() == JG_STEP.InitFail; }

    // Starts a game on the whole package NAME and the update package NAME-up, saving under a folder of its own.
    YGame Start(YGame game, string name, string dir, List<JG_STEP> steps = null)
    {
        // Passing true with the handler is expected to report the current step at once, so the
        // recorded list begins with BeginInit.
        if (steps != null) game.RegStepChangeEvent(steps.Add, true);
        game.Init($"{cdn.Url}/{name}-up/info.json", dir + "/update", $"{cdn.Url}/{name}/info.json", dir + "/res");
        Assert.True(Cdn.Until(() => Inited(game)));
        return game;
    }

    [Fact]
    public void Init_HotUpdate_RuntimeDL_BackgroundDownload_InSequence()
    {
        // The package info asks for one silent task, and this test relies on that when it pauses
        // the background download after one file.
        cdn.Pack("seq", "1.0.0.1", Files, slientTask: 1);
        cdn.Pack("seq-up", "1.0.0.2", new Dictionary<string, string>(Files) { ["b.txt"] = "bravo 2" }, whole: false);
        // The download order comes from files.txt, not from the package's list.
        var order = new[] { "d.txt", "b.txt", "a.txt", "c.txt" };
        File.WriteAllLines(cdn.Dir + "/www/seq/files.txt", order);
        var dir = cdn.Dir + "/seq";
        var game = YGame.Inst;
        var steps = new List<JG_STEP>();
        var upProgress = new List<Tuple<float, long, long>>();
        var progress = new List<float>();
        game.RegProgressChangeEvent((p, done, all) => upProgress.Add(Tuple.Create(p, done, all)), true);

        Start(game, "seq", dir, steps);
        Assert.Equal(new[] { JG_STEP.BeginInit, JG_STEP.GetWholePkgInfo, JG_STEP.DLFirstNorPkg }, steps.Take(3).ToArray());
        Assert.Equal(new[] { JG_STEP.InitSuccess, JG_STEP.NeeUpdateRes }, steps.Skip(steps.Count - 2).ToArray());
        Assert.Equal("1.0.0.2", game.CurrentResVersion);

        game.StartUpdateResDL();
        Assert.True(Cdn.Until(() => game.GetStep() == JG_STEP.ResUpdateSuccess, game));
        // Only b.txt differs from the whole package, so it is the only file the hot update
        // fetches.
        Assert.Equal(new[] { "b.txt" }, Directory.GetFiles(dir + "/update").Select(Path.GetFileName));
        Assert.Equal("bravo 2", File.ReadAllText(dir + "/update/b.txt"));
        Assert.Equal("1.0.0.2", File.ReadAllText(game.localVerFile));
        Assert.True(Cdn.Until(() => upProgress.Count == 1));
        // A worked progress report: 7 of 7 bytes, the length of "bravo 2", at ratio 1.
        Assert.Equal(Tuple.Create(1f, 7L, 7L), upProgress[0]);

        var got = new List<string>();
        game.RuntimeDL("zzz.txt", ok => got.Add("zzz " + ok));
        // A name the package does not list fails at once, before any frame runs.
        Assert.Equal(new[] { "zzz False" }, got);
        game.RuntimeDL("c.txt", ok => got.Add("c " + ok));
        Assert.True(Cdn.Until(() => got.Count == 2, game));
        Assert.Equal("c True", got[1]);
        Assert.Equal(new[] { "c.txt" }, Directory.GetFiles(dir + "/res").Select(Path.GetFileName));

        game.RegProgressChangeEvent(progress.Add, true);
        var seen = new List<string> { "c.txt" };
        Func<bool> track = () =>
        {
            // Names are added in the order they first appear; .tmp files are skipped so that
            // partial downloads do not count.
            seen.AddRange(Directory.GetFiles(dir + "/res").Select(Path.GetFileName).Except(seen).Where(f => !f.EndsWith(".tmp")));
            return game.IsFinish;
        };
        game.StartBgDL();
        game.Update();
        game.PauseDowload();
        Assert.True(Cdn.Until(() => game.GetNumOfInDL() == 0 && track() == false, game));
        // The & does not short-circuit, so track still runs on each of the 50 paused frames, and a
        // file arriving during the pause would show up in seen.
        Cdn.Until(() => false & track(), game, 50);
        // Only d.txt, the first name in files.txt, arrived before the pause took hold; c.txt was
        // already present from RuntimeDL.
        Assert.Equal(new[] { "c.txt", "d.txt" }, seen);
        game.StartBgDL();
        Assert.True(Cdn.Until(track, game));
        // After resuming, the rest follow files.txt order, and c.txt is not fetched again.
        Assert.Equal(new[] { "c.txt", "d.txt", "b.txt", "a.txt" }, seen);
        foreach (var f in Files) Assert.Equal(f.Value, File.ReadAllText(dir + "/res/" + f.Key));
        Assert.Equal(1f, game.GetProgress());
        Assert.Equal(1f, progress.Last());
        // The background download keeps its state in these two files inside the save folder.
        Assert.True(File.Exists(dir + "/bgPkgInfo.txt") && File.Exists(dir + "/bgDLResInfo.txt"));
    }

    [Fact]
    public void SecondStart_AfterFinishedBackgroundDownload_DownloadsNothing()
    {
        cdn.Pack("again", "1.0.0.1", Files);
        cdn.Pack("again-up", "1.0.0.1", Files, whole: false);
        var dir = cdn.Dir + "/again";
        var first = Start(new YGame(), "again", dir);
        first.StartBgDL();
        Assert.True(Cdn.Until(() => first.IsFinish, first));
        var times = Files.Keys.Select(f => File.GetLastWriteTimeUtc(dir + "/res/" + f)).ToArray();
        // The short sleep means any rewrite of a file would get a later write time than the ones
        // recorded.
        System.Threading.Thread.Sleep(20);

        var second = Start(new YGame(), "again", dir);
        Assert.Equal(JG_STEP.DoNotUpdateRes, second.GetStep());
        bool? got = null;
        second.RuntimeDL("a.txt", ok => got = ok);
        // The file is already on disk, so the callback reports true at once, without a frame.
        Assert.True(got);
        second.StartBgDL();
        Assert.True(Cdn.Until(() => second.IsFinish, second));
        // Unchanged write times show that the second background download rewrote nothing.
        Assert.Equal(times, Files.Keys.Select(f => File.GetLastWriteTimeUtc(dir + "/res/" + f)));
    }

    [Fact]
    public void SubfolderFiles_AreHotUpdatedAndDownloadedIntoTheirSubfolders()
    {
        var files = new Dictionary<string, string> { ["x/n.txt"] = "in x", ["y/n.txt"] = "in y" };
        cdn.Pack("sub", "1.0.0.1", files);
        cdn.Pack("sub-up", "1.0.0.2", new Dictionary<string, string>(files) { ["y/n.txt"] = "in y 2" }, whole: false);
        var dir = cdn.Dir + "/sub";
        var game = Start(new YGame(), "sub", dir);
        Assert.Equal(JG_STEP.NeeUpdateRes, game.GetStep());
        game.StartUpdateResDL();
        Assert.True(Cdn.Until(() => game.GetStep() == JG_STEP.ResUpdateSuccess, game));
        Assert.Equal("in y 2", File.ReadAllText(dir + "/update/y/n.txt"));
        game.StartBgDL();
        Assert.True(Cdn.Until(() => game.IsFinish, game));
        foreach (var f in files) Assert.Equal(f.Value, File.ReadAllText(dir + "/res/" + f.Key));
    }

    // A whole package at the default local version still gives the local list that the update is compared with.
    [Fact]
    public void WholePackageAtVersion1000_ThenAnUpdate_FetchesOnlyTheChangedFile()
    {
        cdn.Pack("v1000", "1.0.0.0", Files);
        cdn.Pack("v1000-up", "1.0.0.1", new Dictionary<string, string>(Files) { ["a.txt"] = "alpha 2" }, whole: false);
        var dir = cdn.Dir + "/v1000";
        var game = Start(new YGame(), "v1000", dir);
        Assert.Equal(JG_STEP.NeeUpdateRes, game.GetStep());
        game.StartUpdateResDL();
        Assert.True(Cdn.Until(() => game.GetStep() == JG_STEP.ResUpdateSuccess, game));
        Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(dir + "/update").Select(Path.GetFileName));
    }

    [Fact]
    public void Init_WhenTheInfoUrlDoesNotAnswer_EndsInInitFail()
    {
        // Nothing was packed as "missing", so the info request fails and init ends in InitFail.
        var game = Start(new YGame(), "missing", cdn.Dir + "/missing");
        Assert.Equal(JG_STEP.InitFail, game.GetStep());
        Assert.False(game.IsInit);
    }

    // Only the fourth number of a version is compared, as a number.
    [Theory]
    [InlineData("1.0.0.10", JG_STEP.NeeUpdateRes)]
    [InlineData("2.0.0.9", JG_STEP.DoNotUpdateRes)]
    public void UpdateIsNeeded_WhenTheFourthNumberOfItsVersionIsGreater(string updateVer, JG_STEP expected)
    {
        var name = "ver" + updateVer.Replace(".", "");
        cdn.Pack(name, "1.0.0.9", Files);
        cdn.Pack(name + "-up", updateVer, new Dictionary<string, string>(Files) { ["a.txt"] = "changed" }, whole: false);
        Assert.Equal(expected, Start(new YGame(), name, cdn.Dir + "/" + name).GetStep());
    }

    [Fact]
    public void LocalFileWithOtherMd5IsFetchedAgain_WhileAnEqualOneIsKept()
    {
        cdn.Pack("md5", "1.0.0.1", Files);
        cdn.Pack("md5-up", "1.0.0.1", Files, whole: false);
        var dir = cdn.Dir + "/md5";
        Directory.CreateDirectory(dir + "/res");
        // a.txt matches the package content and b.txt does not. The old write time on a.txt shows
        // whether it gets rewritten.
        File.WriteAllText(dir + "/res/a.txt", "alpha");
        File.WriteAllText(dir + "/res/b.txt", "stale");
        var old = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(dir + "/res/a.txt", old);

        var game = Start(new YGame(), "md5", dir);
        game.StartBgDL();
        Assert.True(Cdn.Until(() => game.IsFinish, game));
        // a.txt keeps its old time, so a file with the right MD5 is not fetched again, while b.txt
        // is replaced with the package content.
        Assert.Equal(old, File.GetLastWriteTimeUtc(dir + "/res/a.txt"));
        Assert.Equal("bravo", File.ReadAllText(dir + "/res/b.txt"));
    }
}
