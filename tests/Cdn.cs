using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TaldeRia;

// The CDN for the tests: Debian's nginx on a free port over a temp folder's www/, stopped by its process id.
public sealed class Cdn : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "cdn-" + Guid.NewGuid().ToString("N"));
    public readonly string Url;
    readonly Process nginx;

    public Cdn()
    {
        Directory.CreateDirectory(Dir + "/www");
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = "http://127.0.0.1:" + port;
        File.WriteAllText(Dir + "/nginx.conf", "daemon off; master_process off; pid nginx.pid; error_log stderr;\nevents {}\n" +
                                               $"http {{ access_log off; server {{ listen 127.0.0.1:{port}; root www; }} }}\n");
        nginx = Process.Start(new ProcessStartInfo("nginx", $"-p {Dir} -c {Dir}/nginx.conf") { UseShellExecute = false });
        for (var i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) return; }
            catch (SocketException) { Thread.Sleep(50); }
        }
    }

    /// <summary>Writes the files into a folder and packs it as the whole package (or, without an order, the update package) NAME under www/NAME.</summary>
    public string Pack(string name, string resVer, IDictionary<string, string> files, bool whole = true, int slientTask = 2)
    {
        var src = Dir + "/src-" + name;
        HashUtil.DelAndCreateDir(src);
        foreach (var f in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(src + "/" + f.Key));
            File.WriteAllText(src + "/" + f.Key, f.Value);
        }
        var www = Dir + "/www/" + name;
        HashUtil.CreateDirIfNotExist(www);
        if (whole)
            PkgTool.BuildAllResPkg(src, www + "/res.pkg", www + "/info.json", resVer, $"{Url}/{name}/res.pkg", $"{Url}/{name}/files.txt", slientTask);
        else
            PkgTool.BuildUpdatePkg(src, www + "/res.pkg", www + "/info.json", resVer, $"{Url}/{name}/res.pkg");
        return $"{Url}/{name}/info.json";
    }

    /// <summary>Calls Update as a frame loop would, until the condition holds or the frames (ten seconds' worth) pass.</summary>
    public static bool Until(Func<bool> done, YGame game = null, int frames = 2000)
    {
        for (var i = 0; i < frames && !done(); i++)
        {
            game?.Update();
            Thread.Sleep(5);
        }
        return done();
    }

    public void Dispose()
    {
        nginx.Kill();
        nginx.WaitForExit();
        Directory.Delete(Dir, true);
    }
}
