/*
 * Packs every non-.zip file under a directory into one package file by concatenating them. It then
 * appends a JSON index giving each file's relative name, MD5, size and byte offset, and a separate
 * JSON info file records where that index sits. Extraction reverses this: the info gives the
 * index's offset and size, and the index gives each file's byte range. Files are then either cut
 * from a local package or fetched by HTTP Range requests against the package URL. Writers and
 * readers share one layout: file bytes first, the ASCII index last, and the info's offset and size
 * pointing at that index.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using LitJson;
using System.Security.Cryptography;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using System.Threading.Tasks;

namespace TaldeRia {
    public sealed  class PkgTool         {

         /// <summary>
         /// Downloads the info JSON, then the index with one Range request, then each file with its
         /// own Range request on a fresh HttpClient, writing into unZipDir. With isClean false,
         /// files already in unZipDir are kept unless an entry overwrites them. Ranges are
         /// inclusive, so an entry at offset 100 with size 50 asks for bytes 100-149. Entries run
         /// one after another in index order. An exception on any file is logged and rethrown, so
         /// later files are not fetched.
         /// </summary>
         public static async Task UnzipCDNPkg(string unZipDir, string pkgInfoUrl, bool isClean = true) {
            LogUtil.Log("UnzipCDNPkg Start");
            if (isClean && Directory.Exists(unZipDir))
                Directory.Delete(unZipDir, true);
            Directory.CreateDirectory(unZipDir);

            PkgInfo pkInfo;
            using (var client = new HttpClient()) {
                HttpResponseMessage response = await client.GetAsync(pkgInfoUrl);
                response.EnsureSuccessStatusCode();
                var respStr = await response.Content.ReadAsStringAsync();

                pkInfo = LitJson.JsonMapper.ToObject<PkgInfo>(respStr);

            }
            ResFileInfo[] srcLst;
            using (var client = new HttpClient()) {
                client.DefaultRequestHeaders.Range = new RangeHeaderValue(pkInfo.offset, pkInfo.offset + pkInfo.size - 1);
                HttpResponseMessage response = await client.GetAsync(pkInfo.pkgUrl);
                response.EnsureSuccessStatusCode();

                byte[] result = await response.Content.ReadAsByteArrayAsync();
                // The build writes the index as ASCII bytes, so it is decoded with the same
                // encoding here.
                string s = Encoding.ASCII.GetString(result);
                srcLst = LitJson.JsonMapper.ToObject<ResFileInfo[]>(s);
            }

            var length = srcLst.Length;
            for (var i = 0; i < length; i++) {
                var info = srcLst[i];
                // Names that resolve outside unZipDir, for example through ..\ segments, are
                // skipped with a warning instead of failing the whole run.
                if (!IsInsideDir(unZipDir, unZipDir + @"\" + info.fn)) {
                    LogUtil.Warning("Invalid file name: " + info.fn);
                    continue;
                }
                try {
                    Directory.CreateDirectory(Path.GetDirectoryName(unZipDir + @"\" + info.fn));
                    using (var client = new HttpClient()) {
                        var from = info.offset;
                        var to = info.offset + info.size - 1;
                        client.DefaultRequestHeaders.Range = new RangeHeaderValue(from, to);
                        HttpResponseMessage response = await client.GetAsync(pkInfo.pkgUrl);
                        response.EnsureSuccessStatusCode();
                        Stream result = await response.Content.ReadAsStreamAsync();

                        // EnsureSuccessStatusCode has already thrown for non-2xx codes, so the
                        // else branch only sees other 2xx codes such as 204, which are logged and
                        // leave the file unwritten.
                        if (response.StatusCode == HttpStatusCode.OK ||
                            response.StatusCode == HttpStatusCode.PartialContent) {
                            // With useMd5 set, the body is hashed before writing, and a mismatch
                            // only logs both hashes and leaves that file unwritten. Without
                            // useMd5, the body is written unchecked.
                            if (pkInfo.useMd5) {
                                var md = HashUtil.GetMD5Hash(result);
                                if (info.md == md) {
                                    using (FileStream outStream = File.Create(unZipDir + @"\" + info.fn)) {
                                        // Rewinds the downloaded stream so the copy starts at its
                                        // first byte wherever hashing left it; the new file starts
                                        // at 0.
                                        result.Position = outStream.Position = 0;
                                        result.CopyTo(outStream);
                                        result.Flush();
                                    }
                                } else {
                                    LogUtil.Warning(info.fn + "," + md + "-" + info.md);
                                }
                            } else {
                                using (FileStream outStream = File.Create(unZipDir + @"\" + info.fn)) {
                                    result.Position = outStream.Position = 0;
                                    result.CopyTo(outStream);
                                    result.Flush();
                                }
                            }
                        } else {
                            LogUtil.Error($"{response.StatusCode}, {pkInfo.pkgUrl}");
                        }
                    }
                } catch (Exception e) {
                    LogUtil.Error("下载失败: " + e.Message);
                    throw;
                }
            }
            LogUtil.Log("UnzipCDNPkg End");
         }

         /// <summary>
         /// Extracts a local package. The output directory is always deleted and recreated, the
         /// index is first copied out of the package, and each entry is then copied from its offset
         /// and checked against its MD5. A missing package or info file makes it return before the
         /// output directory is touched. Any exception is logged and rethrown.
         /// </summary>
         public static void UnzipPkg(string pkgFile, string unZipDir, string pkgInfoFile) {

            try {
                LogUtil.Log("UnzipPkg Start");

                if (!File.Exists(pkgFile))
                    return;
                if (!File.Exists(pkgInfoFile))
                    return;

                if (Directory.Exists(unZipDir))
                    Directory.Delete(unZipDir, true);
                Directory.CreateDirectory(unZipDir);

                string pkgInfoContent = File.ReadAllText(pkgInfoFile);
                PkgInfo pkgInfo = LitJson.JsonMapper.ToObject<PkgInfo>(pkgInfoContent);

                using (var inStream = File.OpenRead(pkgFile)) {
                    var tempBytes = new byte[1024 * 1024];
                    // The index is staged inside the output directory itself, so pkgInfo.txt
                    // appears among the extracted files.
                    var tempFile = unZipDir + "/pkgInfo.txt";
                    using (var tempOutStream = File.Create(tempFile)) {
                        inStream.Seek(pkgInfo.offset, SeekOrigin.Begin);
                        var total = 0;
                        // Copies pkgInfo.size bytes in chunks of at most 1 MB; a size of 2,500,000
                        // gives reads of 1,048,576, 1,048,576 and 402,848. A zero-byte read means
                        // the package ended early, and the loop stops with what it has.
                        while (total < pkgInfo.size) {
                            var thisSize = tempBytes.Length;
                            if (pkgInfo.size - total < tempBytes.Length) {
                                thisSize = (int) (pkgInfo.size - total);
                            }

                            var readCnt = inStream.Read(tempBytes, 0, thisSize);
                            total = total + readCnt;
                            if (readCnt > 0) {
                                tempOutStream.Write(tempBytes, 0, readCnt);
                                tempOutStream.Flush();
                            } else {
                                break;
                            }
                        }
                    }

                    if (!File.Exists(tempFile))
                        return;

                    var srcLst = LitJson.JsonMapper.ToObject<ResFileInfo[]>(File.ReadAllText(tempFile));

                    inStream.Seek(0, SeekOrigin.Begin);
                    // Entries are processed from last to first. Each one seeks to its own offset,
                    // so the order only changes which file is written first.
                    for (var i = srcLst.Length - 1; i >= 0; --i) {
                        var srcInfo = srcLst[i];
                       
                        inStream.Seek(srcInfo.offset, SeekOrigin.Begin);
                        var destFile = unZipDir + @"\" + srcInfo.fn;
                        if (!IsInsideDir(unZipDir, destFile)) {
                            LogUtil.Warning("Invalid file name: " + srcInfo.fn);
                            continue;
                        }
                        string destMd5;
                        Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                        using (var outStream = File.Create(destFile)) {
                            var total = 0;
                            while (total < srcInfo.size) {
                                var thisSize = tempBytes.Length;
                                if (srcInfo.size - total < tempBytes.Length) {
                                    thisSize = (int) (srcInfo.size - total);
                                }

                                var readCnt = inStream.Read(tempBytes, 0, thisSize);
                                total = total + readCnt;
                                if (readCnt > 0) {
                                    outStream.Write(tempBytes, 0, readCnt);
                                } else {
                                    break;
                                }
                            }
                            outStream.Flush();
                        }

                        // The written file's hash is compared with the index. A mismatch,
                        // including a short copy from a truncated package, logs a warning and
                        // deletes the file, and extraction goes on with the next entry.
                        destMd5 = HashUtil.GetMD5Hash(destFile);
                        if (destMd5 != srcInfo.md) {
                            LogUtil.Warning($"Equal: {destMd5 == srcInfo.md}, {destMd5},{srcInfo.fn}");
                            File.Delete(destFile);
                        }
                    }
                }

            } catch (Exception e) {
                LogUtil.Exception(e);
                throw;
            }
            LogUtil.Log("UnzipPkg End");
         }

        /// <summary>
        /// 资源打包接口
        /// </summary>
         public static void BuildUpdatePkg(string SrcFileDir, string pkgFile, string pkgInfoFile, string resVer, string pkgUrl, int crazyTask = 5, bool usedMd5 = true) {
            // Concatenates the source files through BuildPkg, appends the index to the same
            // package, and writes the info JSON plus files.txt beside the package. Files of 100
            // and 50 bytes get offsets 0 and 100, so the index offset is 150. An index of 200
            // bytes then gives size 200 and pkgSize 350. A missing source directory makes it
            // return with nothing written.
            LogUtil.Log("BuildUpdatePkg Start");
            if (!Directory.Exists(SrcFileDir))
                return;
            if (File.Exists(pkgFile))
                File.Delete(pkgFile);

            var resLst = BuildPkg(SrcFileDir, pkgFile);

            // OpenWrite opens the package BuildPkg just closed without truncating it, so its
            // Length is the end of the file data and becomes the index offset.
            using (var pkgStream = File.OpenWrite(pkgFile)) {
                PkgInfo pkgInfo = new PkgInfo();
                pkgInfo.offset = pkgStream.Length;
                pkgInfo.pkgUrl = pkgUrl;
                pkgInfo.crazyTask = crazyTask;
                pkgInfo.useMd5 = usedMd5;
                pkgInfo.resVer = resVer;
                pkgInfo.resCnt = resLst.Count;

                var resLstStr = LitJson.JsonMapper.ToJson(resLst);

                // size counts these ASCII bytes, and UnzipCDNPkg decodes the index with ASCII as
                // well.
                var bytes = Encoding.ASCII.GetBytes(resLstStr);
                pkgInfo.size = bytes.Length;
                pkgStream.Seek(pkgStream.Length, SeekOrigin.Begin);
                pkgStream.Write(bytes, 0, bytes.Length);
                pkgStream.Flush();
                pkgInfo.pkgSize = pkgStream.Length;
                pkgInfo.resVer = resVer;
                using (var outStream = File.Create(pkgInfoFile)) {
                    var jsonData = LitJson.JsonMapper.ToJson(pkgInfo);
                    var writer = new StreamWriter(outStream, System.Text.Encoding.UTF8);
                    writer.Write(jsonData);
                    writer.Flush();
                }

                // files.txt in the package's directory lists one relative name per line in index
                // order, and it is overwritten on each build.
                var files2Sb = new StringBuilder();
                foreach (var item in resLst) {
                    files2Sb.AppendLine(item.fn);
                }

                File.WriteAllText(Path.GetDirectoryName(pkgFile) + "\\files.txt", files2Sb.ToString(), Encoding.UTF8);
            }
            LogUtil.Log("BuildUpdatePkg End");
        }
        
        /// <summary>
        /// 资源打包接口
        /// </summary>
        public static void BuildAllResPkg(string SrcFileDir, string pkgFile, string pkgInfoFile, string resVer, string pkgUrl, string dlOrderUrl, int slientTask = 2, int crazyTask = 5, bool usedMd5 = true) {
            // Same packaging as BuildUpdatePkg, except the info also records dlOrderUrl and
            // slientTask.
            LogUtil.Log("BuildAllResPkg Start");
            if (!Directory.Exists(SrcFileDir))
                return;

            if (File.Exists(pkgFile))
                File.Delete(pkgFile);

            var resLst = BuildPkg(SrcFileDir, pkgFile);

            using (var pkgStream = File.OpenWrite(pkgFile)) {
                PkgInfo pkgInfo = new PkgInfo();
                pkgInfo.offset = pkgStream.Length;
                pkgInfo.pkgUrl = pkgUrl;
                pkgInfo.dlOrderUrl = dlOrderUrl;
                pkgInfo.slientTask = slientTask;
                pkgInfo.crazyTask = crazyTask;
                pkgInfo.useMd5 = usedMd5;
                pkgInfo.resVer = resVer;
                pkgInfo.resCnt = resLst.Count;


                var resLstStr = LitJson.JsonMapper.ToJson(resLst);

                var bytes = Encoding.ASCII.GetBytes(resLstStr);
                pkgInfo.size = bytes.Length;
                pkgStream.Seek(pkgStream.Length, SeekOrigin.Begin);
                pkgStream.Write(bytes, 0, bytes.Length);
                pkgStream.Flush();

                pkgInfo.pkgSize = pkgStream.Length;
                using (var outStream = File.Create(pkgInfoFile)) {
                    var jsonData = LitJson.JsonMapper.ToJson(pkgInfo);
                    var writer = new StreamWriter(outStream, System.Text.Encoding.UTF8);
                    writer.Write(jsonData);
                    writer.Flush();
                }

                var files2Sb = new StringBuilder();
                foreach (var item in resLst) {
                    files2Sb.AppendLine(item.fn);
                }

                File.WriteAllText(Path.GetDirectoryName(pkgFile) + "\\files.txt", files2Sb.ToString(), Encoding.UTF8);
            }
            LogUtil.Log("BuildAllResPkg End");
        }

        private static bool IsInsideDir(string dir, string path) {
            // The base gets exactly one trailing separator so that a sibling such as C:\out2 does
            // not pass as inside C:\out. GetFullPath resolves . and .. before the ordinal prefix
            // test, so dir C:\out with name ..\x becomes C:\x and is rejected.
            var baseDir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.Ordinal);
        }

        private static List<ResFileInfo> BuildPkg(string ResDir, string pkgFile) {
            // Includes every file under ResDir recursively except names ending in .zip. The order
            // is whatever Directory.GetFiles returns, and offsets follow that order.
            var files = Directory.GetFiles(ResDir, "*", SearchOption.AllDirectories).Where((f) => !f.EndsWith(".zip"));

            var resLst = new List<ResFileInfo>();
            // File.Create truncates any existing package, so offsets start at 0 and each file's
            // offset is the stream position before its bytes are copied.
            using (var pkgStream = File.Create(pkgFile)) {
                var tempBytes = new byte[1024 * 1024];
                foreach (var file in files) {
                    var resInfo = new ResFileInfo(file, ResDir);
                    var offset = pkgStream.Position;
                    using (var inStream = File.OpenRead(file)) {
                        var total = 0;
                        // Copies the file into the package in chunks of at most 1 MB. readCnt
                        // advances total, so the loop ends once the file's full length has been
                        // copied.
                        while (total  < inStream.Length) {
                            var thisSize = tempBytes.Length;
                            if (inStream.Length - total  < tempBytes.Length) {
                                thisSize = (int)inStream.Length - total ;
                            }

                            var readCnt = inStream.Read(tempBytes, 0, thisSize);
                            total = total + readCnt;
                            if (readCnt > 0) {
                                pkgStream.Write(tempBytes, 0, readCnt);
                            }
                        }

                        resInfo.size = inStream.Length;
                        resInfo.offset = offset;
                    }

                    // The MD5 is taken from the source file on disk. Both extractors compare
                    // against it, UnzipCDNPkg only when useMd5 is set.
                    var md = HashUtil.GetMD5Hash(file);
                    resInfo.md = md;
                    resLst.Add(resInfo);
                }

                pkgStream.Flush();
            }

            return resLst;
        }
    }

    /// <summary>
    /// Index entry fields: fn is the relative name with forward slashes, md the MD5 string from
    /// HashUtil, and size the byte length. LitJson serializes these public fields into the index.
    /// </summary>
    public class BaseFileInfo {
        public string fn;
        public string md;
        public long size;

        public BaseFileInfo() { }

        /// <summary>
        /// Fills all three fields from the file on disk. filePath must start with dir so that
        /// GetName can strip it.
        /// </summary>
        public BaseFileInfo(string filePath, string dir) {
            var fileInfo = new FileInfo(filePath);
            fn = GetName(filePath, dir);
            size = fileInfo.Length;
            md = HashUtil.GetMD5Hash(filePath);
        }

        /// <summary>
        /// 文件在目录中的相对路径, 用 / 分隔
        /// </summary>
        protected static string GetName(string filePath, string dir) {
            return filePath.Substring(dir.Length).TrimStart('\\', '/').Replace('\\', '/');
        }
    }

    /// <summary>
    /// Index entry that also carries the entry's byte position in the package; offset stays -1
    /// until BuildPkg sets it.
    /// </summary>
    class ResFileInfo : BaseFileInfo {
        public long offset = -1;

        public ResFileInfo() { }
        /// <summary>
        /// Sets only fn. The base default constructor runs, so md and size stay unset until
        /// BuildPkg fills them.
        /// </summary>
        public ResFileInfo(string filePath, string resDir) {
            fn = GetName(filePath, resDir);
        }
    }

    /// <summary>
    /// Download bookkeeping for one entry. IsDLSuccess counts EXISTS as success as well as
    /// DL_SUCCESS.
    /// </summary>
    class DLResInfo : ResFileInfo {
        public DL_FILE_STATUS Status;
        public HttpStatusCode result;
        public event Action<bool> onDLFinishHandler;
        public bool IsReady() {
            return Status == DL_FILE_STATUS.READY;
        }

        public bool IsDLSuccess() {
            return Status == DL_FILE_STATUS.DL_SUCCESS || Status == DL_FILE_STATUS.EXISTS;
        }

        public void CacheClient(HttpClient tClient) {
            
        }

        /// <summary>
        /// Invokes the handlers once with IsDLSuccess and then clears them, so a second call does
        /// nothing until handlers subscribe again.
        /// </summary>
        public void RaiseEvent() {
            if (onDLFinishHandler != null) {
                onDLFinishHandler.Invoke(IsDLSuccess());
                onDLFinishHandler = null;
            }
        }
    }

    /// <summary>
    /// WebClient that adds a Range header for the inclusive byte span from..to to every request it
    /// creates.
    /// </summary>
    public class WebClientEx : WebClient {
        private readonly long from;
        private readonly long to;
        public WebClientEx(long from, long to) {
            this.from = from;
            this.to = to;
        }

        protected override WebRequest GetWebRequest(Uri address) {
            // The cast assumes an http or https address. Another scheme gives a different
            // WebRequest type, and the cast throws InvalidCastException.
            var request = (HttpWebRequest)base.GetWebRequest(address);
            request.AddRange(from, to);
            return request;
        }
    }
}
