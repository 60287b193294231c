// The host's part for PkgTool and YGame: packs a folder into the CDN's folder, unpacks it from disk
// and from the CDN, then runs YGame's init, hot update, runtime and background download against it.
// Usage: PkgDemo <folder to pack> <work folder, whose www/ the CDN serves> <CDN url>
using System;
using System.IO;
using System.Linq;
using System.Threading;
using TaldeRia;

static class Program
{
    static void Main(string[] args)
    {
        // The CDN url must serve work/www, so a path under www and the same path under the url
        // name one file. For example, www/pkg/all.json is fetched as url/pkg/all.json.
        string src = args[0], work = args[1], cdn = args[2], www = Path.Combine(work, "www");
        // Taken before anything is written, so at the end a file last written at or after this
        // time was fetched in this run.
        var start = DateTime.Now;

        // The update package holds the same files, the first one changed.
        var upSrc = Path.Combine(work, "update-src");
        HashUtil.DelAndCreateDir(upSrc);
        // The source folder must hold at least one file. names[0] is the first name in sorted
        // order and is the only file that differs in the update.
        var names = Directory.GetFiles(src).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        foreach (var n in names) File.Copy(Path.Combine(src, n), Path.Combine(upSrc, n));
        File.AppendAllText(Path.Combine(upSrc, names[0]), "\n// changed in the update\n");
        HashUtil.CreateDirIfNotExist(www + "/pkg");
        HashUtil.CreateDirIfNotExist(www + "/update");
        PkgTool.BuildAllResPkg(src, www + "/pkg/all.pkg", www + "/pkg/all.json", "1.0.0.1", cdn + "/pkg/all.pkg", cdn + "/pkg/files.txt");
        PkgTool.BuildUpdatePkg(upSrc, www + "/update/update.pkg", www + "/update/update.json", "1.0.0.2", cdn + "/update/update.pkg");
        Console.WriteLine("packed: " + File.ReadAllText(www + "/pkg/all.json"));

        PkgTool.UnzipPkg(www + "/pkg/all.pkg", work + "/unzip-disk", www + "/pkg/all.json");
        Console.WriteLine("unpacked from disk: " + Directory.GetFiles(work + "/unzip-disk").Length + " files (with pkgInfo.txt)");
        PkgTool.UnzipCDNPkg(work + "/unzip-cdn", cdn + "/pkg/all.json").Wait();
        Console.WriteLine("unpacked from the CDN: " + Directory.GetFiles(work + "/unzip-cdn").Length + " files");

        var game = YGame.Inst;
        game.RegStepChangeEvent(step => Console.WriteLine("step: " + step), true);
        game.RegProgressChangeEvent((p, done, all) => Console.WriteLine($"update progress: {p:0.00} {done}/{all} bytes"), true);
        game.RegProgressChangeEvent(p => Console.WriteLine($"download progress: {p:0.00}"), true);
        game.Init(cdn + "/update/update.json", work + "/game/update", cdn + "/pkg/all.json", work + "/game/res");
        // Wait gives up after 3000 frames, so the step may be neither InitFail nor finished. Only
        // InitFail ends the run here.
        Wait(game, () => game.IsInit || game.GetStep() == JG_STEP.InitFail);
        if (game.GetStep() == JG_STEP.InitFail) return;
        if (game.GetStep() == JG_STEP.NeeUpdateRes)
        {
            game.StartUpdateResDL();
            Wait(game, () => game.GetStep() == JG_STEP.ResUpdateSuccess);
            Console.WriteLine("hot update: " + string.Join(", ", Directory.GetFiles(work + "/game/update").Select(Path.GetFileName)) +
                              ", version " + File.ReadAllText(game.localVerFile));
        }

        var first = File.ReadAllLines(www + "/pkg/files.txt")[0];
        bool? got = null;
        game.RuntimeDL(first, ok => got = ok);
        game.RuntimeDL("not-in-pkg.txt", ok => Console.WriteLine("RuntimeDL not-in-pkg.txt: " + ok));
        // Only the first call is awaited. The second prints whenever its callback comes.
        Wait(game, () => got != null);
        Console.WriteLine($"RuntimeDL {first}: {got}");

        game.StartBgDL();
        Wait(game, () => game.GetProgress() > 0.5f || game.IsFinish);
        game.PauseDowload();
        // Waits for downloads already started to end, so they do not raise the count taken below.
        Wait(game, () => game.GetNumOfInDL() == 0);
        var paused = Directory.GetFiles(work + "/game/res").Length;
        // A condition that never holds runs exactly 50 frames.
        Wait(game, () => false, 50);
        Console.WriteLine($"paused at {paused} files, {Directory.GetFiles(work + "/game/res").Length} after 50 more frames");
        game.StartBgDL();
        Wait(game, () => game.IsFinish);
        Console.WriteLine("GetProgress: " + game.GetProgress());
        var fetched = Directory.GetFiles(work + "/game/res").Count(f => File.GetLastWriteTime(f) >= start);
        Console.WriteLine($"background download finished: {Directory.GetFiles(work + "/game/res").Length} files, {fetched} fetched in this run");
    }

    // Calls Update as the game's frame loop would, until the condition holds.
    static void Wait(YGame game, Func<bool> done, int frames = 3000)
    {
        // The condition is checked before each frame, so one that already holds runs no frame. The
        // default 3000 frames, with a 10 ms sleep each, is about 30 seconds plus Update time.
        for (var i = 0; i < frames && !done(); i++)
        {
            game.Update();
            Thread.Sleep(10);
        }
    }
}
