/*
 * Builds packages with PkgTool into the shared Cdn fixture's web folder, then checks the package
 * layout, the info.json fields and the download order file. It also unpacks the packages from disk
 * and over HTTP. IClassFixture gives every test in the class one Cdn, so each test packs under a
 * name of its own. The disk tests read res.pkg locally; the CDN tests fetch it through the nginx
 * server.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using LitJson;
using TaldeRia;
using Xunit;

public class PkgToolTests : IClassFixture<Cdn>
{
    readonly Cdn cdn;
    /// <summary>
    /// The contents are 5, 6 and 7 bytes long, which is where the 18-byte data section checked
    /// below comes from.
    /// </summary>
    static readonly Dictionary<string, string> Files = new Dictionary<string, string> { ["a.txt"] = "alpha", ["b.txt"] = "bravo!", ["c.txt"] = "charlie" };

    public PkgToolTests(Cdn cdn) { this.cdn = cdn; }

    static JsonData Info(string infoFile) { return JsonMapper.ToObject(File.ReadAllText(infoFile)); }

    [Fact]
    public void BuildAllResPkg_PutsFilesBackToBackThenTheListAndWritesInfoAndOrder()
    {
        cdn.Pack("all", "1.0.0.3", Files);
        var dir = cdn.Dir + "/www/all";
        var pkg = File.ReadAllBytes(dir + "/res.pkg");
        var info = Info(dir + "/info.json");
        Assert.Equal(cdn.Url + "/all/files.txt", (string)info["dlOrderUrl"]);
        Assert.Equal(2, (int)info["slientTask"]);
        Assert.Equal(5, (int)info["crazyTask"]);
        Assert.True((bool)info["useMd5"]);
        Assert.Equal("1.0.0.3", (string)info["resVer"]);
        Assert.Equal(3, (int)info["resCnt"]);
        Assert.Equal(pkg.Length, (int)info["pkgSize"]);
        // The file list starts at byte 18, right after the three contents laid back to back (5 + 6
        // + 7).
        Assert.Equal(18, (int)info["offset"]);
        var list = JsonMapper.ToObject(Encoding.ASCII.GetString(pkg, 18, (int)info["size"]));
        // The list is the last thing in the package, so the package size is 18 plus the list's
        // size.
        Assert.Equal(pkg.Length, 18 + (int)info["size"]);
        var order = new List<string>();
        long next = 0;
        foreach (JsonData e in list)
        {
            var fn = (string)e["fn"];
            order.Add(fn);
            // Each entry's offset equals the sum of the sizes of the entries before it: 0, then 5
            // or 6 or 7, and so on, in list order.
            Assert.Equal(next, (int)e["offset"]);
            Assert.Equal(Files[fn], Encoding.ASCII.GetString(pkg, (int)e["offset"], (int)e["size"]));
            Assert.Equal(HashUtil.GetMD5Hash(cdn.Dir + "/src-all/" + fn), (string)e["md"]);
            next += (int)e["size"];
        }
        // files.txt holds the same names in the same order as the package's list.
        Assert.Equal(order, File.ReadAllLines(dir + "/files.txt"));
    }

    [Fact]
    public void BuildUpdatePkg_WritesPackageInfoAndOrder()
    {
        cdn.Pack("up", "1.0.0.4", Files, whole: false);
        var dir = cdn.Dir + "/www/up";
        var info = Info(dir + "/info.json");
        Assert.Equal(cdn.Url + "/up/res.pkg", (string)info["pkgUrl"]);
        Assert.Equal("1.0.0.4", (string)info["resVer"]);
        Assert.Equal(3, (int)info["resCnt"]);
        Assert.Equal(new FileInfo(dir + "/res.pkg").Length, (int)info["pkgSize"]);
        // The update package's order file is compared after sorting, so only the set of names is
        // checked.
        Assert.Equal(Files.Keys.OrderBy(k => k), File.ReadAllLines(dir + "/files.txt").OrderBy(k => k));
    }

    [Fact]
    public void UnzipPkg_GivesBackEveryFile()
    {
        cdn.Pack("disk", "1.0.0.1", Files);
        var dir = cdn.Dir + "/www/disk";
        PkgTool.UnzipPkg(dir + "/res.pkg", cdn.Dir + "/out-disk", dir + "/info.json");
        foreach (var f in Files) Assert.Equal(f.Value, File.ReadAllText(cdn.Dir + "/out-disk/" + f.Key));
    }

    [Fact]
    public void UnzipCDNPkg_GivesBackEveryFileThroughByteRanges()
    {
        var url = cdn.Pack("cdn", "1.0.0.1", Files);
        UnzipCDN(cdn.Dir + "/out-cdn", url);
        foreach (var f in Files) Assert.Equal(f.Value, File.ReadAllText(cdn.Dir + "/out-cdn/" + f.Key));
    }

    static void UnzipCDN(string dir, string url)
    {
        // Wait returns false after ten seconds, so a stalled download fails the test instead of
        // hanging it.
        Assert.True(PkgTool.UnzipCDNPkg(dir, url).Wait(10000));
    }

    [Fact]
    public async Task UnzipCDNPkg_WhenTheInfoUrlFails_HandsTheErrorToItsCaller()
    {
        // Nothing was packed under "none", so the info request gets an HTTP error, and the task
        // ends with that exception.
        await Assert.ThrowsAsync<HttpRequestException>(() => PkgTool.UnzipCDNPkg(cdn.Dir + "/out-none", cdn.Url + "/none/info.json"));
    }

    [Fact]
    public void Unzip_KeepsEachFileInItsSubfolder_FromDiskAndFromCdn()
    {
        var files = new Dictionary<string, string> { ["top.txt"] = "top", ["x/n.txt"] = "in x", ["y/n.txt"] = "in y" };
        var url = cdn.Pack("sub", "1.0.0.1", files);
        PkgTool.UnzipPkg(cdn.Dir + "/www/sub/res.pkg", cdn.Dir + "/sub-disk", cdn.Dir + "/www/sub/info.json");
        UnzipCDN(cdn.Dir + "/sub-cdn", url);
        foreach (var f in files)
        {
            Assert.Equal(f.Value, File.ReadAllText(cdn.Dir + "/sub-disk/" + f.Key));
            Assert.Equal(f.Value, File.ReadAllText(cdn.Dir + "/sub-cdn/" + f.Key));
        }
    }

    [Fact]
    public void Unzip_SkipsListedNameThatLeavesTheFolder_FromDiskAndFromCdn()
    {
        // A package made by hand: one file listed as "../evil.txt", then "good.txt".
        var dir = cdn.Dir + "/www/evil";
        Directory.CreateDirectory(dir);
        const string data = "evilgood";
        // Each md value is the MD5 of that entry's four bytes, so the good entry passes its hash
        // check.
        var md = HashUtil.GetMD5Hash(new MemoryStream(Encoding.ASCII.GetBytes("evil")));
        var mdGood = HashUtil.GetMD5Hash(new MemoryStream(Encoding.ASCII.GetBytes("good")));
        var list = $"[{{\"fn\":\"../evil.txt\",\"md\":\"{md}\",\"size\":4,\"offset\":0}},{{\"fn\":\"good.txt\",\"md\":\"{mdGood}\",\"size\":4,\"offset\":4}}]";
        File.WriteAllText(dir + "/res.pkg", data + list);
        // This info.json carries only what unpacking reads: pkgUrl, useMd5, and where the list
        // begins (byte 8, after "evilgood") and how long it is.
        File.WriteAllText(dir + "/info.json", $"{{\"pkgUrl\":\"{cdn.Url}/evil/res.pkg\",\"useMd5\":true,\"offset\":8,\"size\":{list.Length}}}");

        PkgTool.UnzipPkg(dir + "/res.pkg", cdn.Dir + "/x/disk", dir + "/info.json");
        UnzipCDN(cdn.Dir + "/x/cdn", cdn.Url + "/evil/info.json");

        // "../evil.txt" from either output folder would land in x/, so its absence shows the entry
        // was not written.
        Assert.False(File.Exists(cdn.Dir + "/x/evil.txt"));
        Assert.Equal("good", File.ReadAllText(cdn.Dir + "/x/disk/good.txt"));
        Assert.Equal("good", File.ReadAllText(cdn.Dir + "/x/cdn/good.txt"));
    }
}
