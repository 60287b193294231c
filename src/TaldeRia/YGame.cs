/*
 * Downloads game resources in two modes: a background download of a full package's files, and a
 * hot update that replaces changed files in a separate folder. Both modes read a JSON package
 * description from a URL. They then fetch the package's JSON file list through an HTTP byte-range
 * request on the package URL, and fetch each file as its own byte range of that same package,
 * checking an MD5 when the description asks for it. Init starts BeginInit, which builds the queues
 * and dictionary, compares versions and stored lists, and reports progress as JG_STEP values to
 * subscribers; nothing downloads until it ends with IsInit set. After that, Update must be called
 * repeatedly, by the host or by StartTask, to start downloads for the current step, and completion
 * callbacks put failed files back in a queue. The queues, nOfDL and the step are shared between
 * Update callers, thread-pool work and asynchronous download continuations.
 */
using LitJson;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TaldeRia
{
    /// <summary>
    /// 游戏中的资源更新
    /// </summary>
    public sealed class YGame
    {
        /// <summary>
        /// Single shared instance; every caller works on the same queues, step and files.
        /// </summary>
        public static YGame Inst { get; private set; } = new YGame();
        /// <summary>
        /// Set in BeginInit: first to the stored local version, then to the full package version
        /// when the update folder is rebuilt, then to the update package version when an update is
        /// needed; empty until BeginInit reaches that point.
        /// </summary>
        public string CurrentResVersion { get; private set; } = string.Empty;
        //Range请求的超时时间
        const int TIME_SPAN = 60; // 秒
        /// <summary>
        /// URL of the full background package description, read by GetWholePkgInfo.
        /// </summary>
        string mPkgInfoUrl;
        /// <summary>
        /// Root folder for background-downloaded files; the three bookkeeping files below are
        /// placed in its parent folder through "/../", so deleting this folder in ReInit leaves
        /// them on disk.
        /// </summary>
        string mPkgResSaveDir;
        //所有待下载的资源列表
        ConcurrentDictionary<string, DLResInfo> mDict;
        //普通下载队列
        ConcurrentQueue<DLResInfo> mDLQueue;
        //下载失败的队列
        ConcurrentQueue<DLResInfo> mDLFailQueue;
        //优先下载队列
        ConcurrentQueue<DLResInfo> mPriorityQueue;
        //正在下载的文件列表
        ConcurrentDictionary<string, DLResInfo> mInDLDict;
        /// <summary>
        /// Written through SetJGStep everywhere except ReInit, which resets it to None without
        /// raising the event; IsFinish, IsPause, IsInDL and IsInUpdate are all read from it.
        /// </summary>
        JG_STEP mJGCurStep;
        /// <summary>
        /// 当前的下载任务数
        /// </summary>
        int nOfDL;
        /// <summary>
        /// Saved full-package description; it is written only by SaveBgDLPkgInfo after OnDLFinish,
        /// so its presence means an earlier background download reached completion.
        /// </summary>
        private string _localBgDLPkgInfo = "bgPkgInfo.txt";
        /// <summary>
        /// Saved list of every background file with its status, written together with the
        /// description above.
        /// </summary>
        private string _localDLResInfo = "bgDLResInfo.txt";
        /// <summary>
        /// Marker holding the resVer of a background download that was started but not finished;
        /// BeginInit reads it to skip hashing files already on disk, and SaveBgDLPkgInfo deletes it
        /// on completion.
        /// </summary>
        private string _lastDLPkgResVersionFile = "lastDLVersion.txt";
        /// <summary>
        /// Optional callback taking (fn, md); files for which it returns true are never queued for
        /// download and so count as done in GetProgress.
        /// </summary>
        Func<string, string, bool> _IsPackAsset;
        /// <summary>
        /// Full package description; its pkgUrl, useMd5, crazyTask, slientTask, dlOrderUrl and
        /// resVer drive the background download.
        /// </summary>
        PkgInfo mPkInfo;
        private string localBgDLPkgInfo { get { return mPkgResSaveDir + "/../" + _localBgDLPkgInfo; } }
        private string LocalBgDlResInfo { get { return mPkgResSaveDir + "/../" + _localDLResInfo; } }
        private string LastDLPkgResVersionFile { get { return mPkgResSaveDir + "/../" + _lastDLPkgResVersionFile; } }
        /// <summary>
        /// Receives GetProgress values, and during BeginInit the fraction of files checked so far.
        /// </summary>
        event Action<float> OnProgressChangeEvent;
        event Action<JG_STEP> OnJGStepChangeEvent;
        /// <summary>
        /// Returns -1 before BeginInit has created the dictionary, otherwise the number of
        /// background downloads started and not yet reported finished; hot update downloads are not
        /// added to it.
        /// </summary>
        public int GetNumOfInDL()
        {
            if (null == mInDLDict) return -1;
            return mInDLDict.Count;
        }
        public JG_STEP GetStep()
        {
            return mJGCurStep;
        }
        /// <summary>
        /// Set only at the end of a successful BeginInit; until then Update does nothing and the
        /// progress and finish checks report 0 or false.
        /// </summary>
        public bool IsInit { get; private set; }
        public bool IsFinish { get { return mJGCurStep == JG_STEP.BgDownloadFinish; } }
        public bool IsPause { get { return mJGCurStep == JG_STEP.PauseBgDownload; } }
        public bool IsInDL { get { return mJGCurStep == JG_STEP.StartBgDL; } }
        /// <summary>
        /// Concurrency limit: crazyTask while any priority request waits, otherwise slientTask, so
        /// runtime requests and retries get more parallel slots; with crazyTask 8 and slientTask 2,
        /// one queued priority item lets up to 8 downloads run.
        /// </summary>
        int maxDL { get { return (mPriorityQueue.Count > 0 ? mPkInfo.crazyTask : mPkInfo.slientTask); } }
        /// <summary>
        /// Overload for the plain background progress; hot update progress uses the three-argument
        /// overload further down.
        /// </summary>
        public void RegProgressChangeEvent(Action<float> act, bool isRegister)
        {
            if (isRegister)
            {
                OnProgressChangeEvent += act;
            }
            else
            {
                OnProgressChangeEvent -= act;
            }
        }
        public void RegStepChangeEvent(Action<JG_STEP> act, bool isRegister)
        {
            if (isRegister)
            {
                OnJGStepChangeEvent += act;
            }
            else
            {
                OnJGStepChangeEvent -= act;
            }
        }
        /// <summary>
        /// The field is stored before the event fires, so handlers that call GetStep or IsInDL see
        /// the new value; handlers run on whichever thread calls this, which can be a thread-pool
        /// thread or a download continuation.
        /// </summary>
        void SetJGStep(JG_STEP step)
        {
            mJGCurStep = step;
            OnJGStepChangeEvent?.Invoke(step);
        }
        /// <summary>
        /// Deletes every downloaded background file and runs initialisation again; IsInit is
        /// cleared first because BeginInit skips all version and list work while it is true.
        /// </summary>
        internal void ReInit()
        {
            if (Directory.Exists(mPkgResSaveDir)) Directory.Delete(mPkgResSaveDir, true);
            IsInit = false;
            mJGCurStep = JG_STEP.None;
            BeginInit();
        }
        /// <summary>
        /// Full path of a background file under mPkgResSaveDir; throws ArgumentException when the
        /// name resolves outside that folder.
        /// </summary>
        string GetAssetPath(string fileName)
        {
            return PathInDir(mPkgResSaveDir + "/", fileName);
        }
        /// <summary>
        /// Resolves dir + fileName to an absolute path and requires it to begin, by ordinal
        /// comparison, with the absolute folder path, so a name such as "../other.bin" that climbs
        /// out of the folder is rejected before anything is read, written or deleted.
        /// </summary>
        private static string PathInDir(string dir, string fileName)
        {
            string path = dir + fileName;
            if (!Path.GetFullPath(path).StartsWith(Path.GetFullPath(dir), StringComparison.Ordinal))
                throw new ArgumentException("file name leaves its folder: " + fileName);
            return path;
        }
        public bool IsDLFinish()
        {
            if (!IsInit) return false;
            // Progress of exactly 1 means every file is accounted for.
            return GetProgress() - 1 >= 0;
        }
        /// <summary>
        /// A file counts as done unless it waits in the normal, failed or priority queue or is
        /// downloading. Files marked EXISTS and packed files therefore count as done from the
        /// start. For example, 200 files with 50 queued, 0 failed, 2 priority and 3 running give
        /// (200-50-0-2-3)/200 = 0.715; an empty list counts as complete.
        /// </summary>
        public float GetProgress()
        {
            if (!IsInit) return 0;
            if (mDict.Count > 0)
            {
                var downloaded = (mDict.Count - mDLQueue.Count - mDLFailQueue.Count - mPriorityQueue.Count - nOfDL) * 1f / mDict.Count;
                return downloaded;
            }
            else
            {
                return 1;
            }
        }
        void SyncProgress()
        {
            SyncProgress(GetProgress());
        }
        void SyncProgress(float progress)
        {
            OnProgressChangeEvent?.Invoke(progress);
        }
        /// <summary>
        /// Fetches and parses the full package description with a new HttpClient per pass using the
        /// TIME_SPAN timeout; the counter starts at 3, drops before each pass, and the check after
        /// the pass throws once it goes below zero, which is at the end of the fourth pass.
        /// </summary>
        async Task<PkgInfo> GetWholePkgInfo(string pkgUrl)
        {
            SetJGStep(JG_STEP.GetWholePkgInfo);
            PkgInfo pkInfo = null;
            int nCnt = 3;
            DateTime curTime = DateTime.Now;
            while (pkInfo == null)
            {
                nCnt -= 1;
                try
                {
                    using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(TIME_SPAN) })
                    {
                        HttpResponseMessage response = await client.GetAsync(pkgUrl);
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        // EnsureSuccessStatusCode already throws for non-2xx answers, so only
                        // other 2xx codes reach the else branch.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            pkInfo = JsonMapper.ToObject<PkgInfo>(result);
                        }
                        else
                        {
                            LogUtil.Error(string.Format("{0}, {1}", response.StatusCode, pkgUrl));
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error(string.Format("GetNorPkgInfo UseTime:{0} {1}, {2}", (DateTime.Now - curTime).Seconds, pkgUrl, e.Message));
                }
                if (nCnt < 0) throw new Exception("GetWholePkgInfo 多次获取信息失败");
            }
            return pkInfo;
        }
        /// <summary>
        /// Reads a package's file list, stored as ASCII JSON inside the package file at offset for
        /// size bytes. It accepts UpdatePkgInfo, and mPkInfo is passed too, so PkgInfo derives from
        /// it. It throws only from the catch block, rethrowing the exception of the fourth failed
        /// pass.
        /// </summary>
        async Task<DLResInfo[]> GetPkgResInfo(UpdatePkgInfo pkInfo)
        {
            DateTime curTime = DateTime.Now;
            SetJGStep(JG_STEP.GetNorResLst);
            DLResInfo[] resInfoLst = null;
            int nCnt = 3;
            while (resInfoLst == null)
            {
                nCnt -= 1;
                try
                {
                    using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(TIME_SPAN) })
                    {
                        // HTTP ranges include both ends, hence the -1: offset 1000 and size 250
                        // request bytes 1000 through 1249.
                        client.DefaultRequestHeaders.Range = new System.Net.Http.Headers.RangeHeaderValue(pkInfo.offset, pkInfo.offset + pkInfo.size - 1);
                        HttpResponseMessage response = await client.GetAsync(pkInfo.pkgUrl);
                        response.EnsureSuccessStatusCode();
                        byte[] result = await response.Content.ReadAsByteArrayAsync();
                        // 206 is the usual answer to a range request; a plain 200 is accepted as
                        // well.
                        if (response.StatusCode == System.Net.HttpStatusCode.PartialContent || response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var str = Encoding.ASCII.GetString(result);
                            resInfoLst = JsonMapper.ToObject<DLResInfo[]>(str);
                        }
                        else
                        {
                            LogUtil.Error(string.Format("{0}, {1}", response.StatusCode, mPkInfo.pkgUrl));
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error(string.Format("GetPkgResInfo Usetime:{0} {1}, {2}", (DateTime.Now - curTime).Seconds, pkInfo.pkgUrl, e.Message));
                    if (nCnt < 0)
                    {
                        throw e;
                    }
                }
            }
            return resInfoLst;
        }
        /// <summary>
        /// Downloads one background file as a byte range of the package URL into name.tmp, and
        /// moves it to its final name only after the whole range arrived and, when useMd5 is set,
        /// its hash matched. Failures are pushed to mDLFailQueue for the completion callback. Being
        /// async void, it returns to the caller at the first await. The caller has already raised
        /// nOfDL, and dlFinish, called from finally, lowers it.
        /// </summary>
        async void DownOneRes(string fileName, Action<DLResInfo, bool> dlFinish)
        {
            DateTime curTime = DateTime.Now;
            var info = mDict[fileName];
            try
            {
                // Marked in flight and IN_DL before the first await, so RuntimeDL and the queue
                // readers see the file as busy and do not start it a second time.
                mInDLDict.TryAdd(info.fn, info);
                info.Status = DL_FILE_STATUS.IN_DL;
                var start = info.offset;
                var end = info.offset + info.size - 1;
                using (WebClientEx client = new WebClientEx(start, end))
                {
                    string newFilePath = GetAssetPath(info.fn);
                    Directory.CreateDirectory(Path.GetDirectoryName(newFilePath));
                    string tmpDownloadPath = newFilePath + ".tmp";
                    // Removes a partial file left by an earlier interrupted attempt before
                    // writing.
                    if (File.Exists(tmpDownloadPath)) File.Delete(tmpDownloadPath);
                    await client.DownloadFileTaskAsync(mPkInfo.pkgUrl, tmpDownloadPath);
                    bool IsContinue = false;
                    if (mPkInfo.useMd5)
                    {
                        var cFileMD5 = HashUtil.GetMD5Hash(tmpDownloadPath);
                        // Compared against the md value from the package's file list.
                        IsContinue = info.md == cFileMD5;
                    }
                    else
                    {
                        IsContinue = true;
                    }
                    if (IsContinue)
                    {
                        File.Move(tmpDownloadPath, newFilePath);
                    }
                    else
                    {
                        mDLFailQueue.Enqueue(info);
                        if (File.Exists(tmpDownloadPath)) File.Delete(tmpDownloadPath);
                    }
                    info.Status = IsContinue ? DL_FILE_STATUS.DL_SUCCESS : DL_FILE_STATUS.DL_FAILD;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(string.Format("DownOneRes UseTime:{0} {1} {2} {3} ", (DateTime.Now - curTime).Seconds, mPkInfo.pkgUrl, fileName, e.ToString()));
                info.Status = DL_FILE_STATUS.DL_FAILD;
                mDLFailQueue.Enqueue(info);
                // Removing the partial file has its own try because GetAssetPath throws
                // ArgumentException for a name outside the folder; the failure is already
                // recorded, so that exception is ignored.
                try
                {
                    var tmpDownloadPath = GetAssetPath(fileName) + ".tmp";
                    if (File.Exists(tmpDownloadPath)) File.Delete(tmpDownloadPath);
                }
                catch (ArgumentException)
                {
                }
            }
            finally
            {
                // The client reference on the info is released before reporting; dlFinish receives
                // the result of IsDLSuccess, based on the status set above.
                info.CacheClient(null);
                dlFinish?.Invoke(info, info.IsDLSuccess());
            }
        }
        /// <summary>
        /// Called once every file counts as done while the background download runs: marks
        /// completion, reports final progress and saves the description and list so the next start
        /// can reuse them.
        /// </summary>
        void OnDLFinish()
        {
            SetJGStep(JG_STEP.BgDownloadFinish);
            SyncProgress();
            SaveBgDLPkgInfo();
        }
        /// <summary>
        /// Saves mPkInfo and every entry of mDict with its current status, then deletes the
        /// unfinished-version marker; if any step fails, both saved files are deleted so the next
        /// BeginInit does not read a half-written pair.
        /// </summary>
        void SaveBgDLPkgInfo()
        {
            try
            {
                var path = localBgDLPkgInfo;
                var jsonStr = JsonMapper.ToJson(mPkInfo);
                if (File.Exists(path)) File.Delete(path);
                File.WriteAllText(path, jsonStr);
                jsonStr = JsonMapper.ToJson(mDict.Values.ToArray());
                path = LocalBgDlResInfo;
                if (File.Exists(path)) File.Delete(path);
                File.WriteAllText(path, jsonStr);
                DelLastPkgDLVersion();
            }
            catch (Exception)
            {
                File.Delete(localBgDLPkgInfo);
                File.Delete(LocalBgDlResInfo);
            }
        }
        PkgInfo GetLocalBgDlPkgInfo()
        {
            PkgInfo pkgInfo = null;
            var path = localBgDLPkgInfo;
            if (File.Exists(path))
            {
                var jsonStr = File.ReadAllText(path);
                pkgInfo = JsonMapper.ToObject<PkgInfo>(jsonStr);
            }
            return pkgInfo;
        }
        private DLResInfo[] GetLocalBgDlRes()
        {
            var path = LocalBgDlResInfo;
            if (!File.Exists(path)) return null;
            var jsonStr = File.ReadAllText(path);
            return JsonMapper.ToObject<DLResInfo[]>(jsonStr);
        }
        string GetLastPkgDLVersion()
        {
            string version = "1.0.0.0";
            var verFile = LastDLPkgResVersionFile;
            if (File.Exists(verFile))
                version = File.ReadAllText(verFile).Split('\n')[0].Trim('\n').Trim('\r');
            return version;
        }
        /// <summary>
        /// Overwrites the unfinished-version marker with the given resVer.
        /// </summary>
        void SetLastPkgDLVersion(string resVer)
        {
            var verFile = LastDLPkgResVersionFile;
            if (File.Exists(verFile))
                File.Delete(verFile);
            File.WriteAllText(verFile, resVer);
        }
        void DelLastPkgDLVersion()
        {
            var verFile = LastDLPkgResVersionFile;
            if (File.Exists(verFile))
                File.Delete(verFile);
        }
        /// <summary>
        /// Reads the same saved list file as GetLocalBgDlRes, returning null when it is absent.
        /// </summary>
        DLResInfo[] GetLocalBgDLResLst()
        {
            DLResInfo[] ls = null;
            var verFile = LocalBgDlResInfo;
            if (File.Exists(verFile))
            {
                var jsonStr = File.ReadAllText(verFile);
                ls = JsonMapper.ToObject<DLResInfo[]>(jsonStr);
            }
            return ls;
        }
        /// <summary>
        /// Keys the list by fn; a later entry with the same name replaces an earlier one.
        /// </summary>
        Dictionary<string, DLResInfo> ParseArrayToDict(DLResInfo[] array)
        {
            Dictionary<string, DLResInfo> dict = new Dictionary<string, DLResInfo>();
            foreach (var item in array)
            {
                dict[item.fn] = item;
            }
            return dict;
        }
        /// <summary>
        /// 设置一个方法, 用来询问文件是不是打包里面有
        /// </summary>
        /// <param name="action"></param>
        public void SetPackAssetAction(Func<string, string, bool> action)
        {
            _IsPackAsset = action;
        }
        private bool IsPackAsset(string fn, string md)
        {
            // Without a callback no file counts as packed, so all files can be queued.
            return _IsPackAsset != null && _IsPackAsset(fn, md);
        }

        /// <summary>
        /// 下载开始了
        /// </summary>
        /// <param name="pkgInfoUrl"></param>
        /// <param name="pkgResSaveDir"></param>
        public void Init(string upPkgInfoUrl, string updateResSaveDir, string pkgInfoUrl, string pkgResSaveDir)
        {
            mUpdatePkgInfoUrl = upPkgInfoUrl;
            mUpdateResSaveDir = updateResSaveDir;

            mPkgInfoUrl = pkgInfoUrl;
            mPkgResSaveDir = pkgResSaveDir;
            mUpdateResSaveDirTmp = mUpdateResSaveDir.TrimEnd('\\') + "_tmp";
            BeginInit();
        }
        /// <summary>
        /// Runs three phases: prepare the background list in one of three branches, check the
        /// update folder against the full package version, then compare with the update package.
        /// Fresh queues and an empty dictionary are created on every call. Any exception ends in
        /// InitFail with IsInit left false; otherwise IsInit is set and the final step tells
        /// whether hot update files wait.
        /// </summary>
        async void BeginInit()
        {
            try
            {
                mPriorityQueue = new ConcurrentQueue<DLResInfo>();
                mDLFailQueue = new ConcurrentQueue<DLResInfo>();
                mDLQueue = new ConcurrentQueue<DLResInfo>();
                mInDLDict = new ConcurrentDictionary<string, DLResInfo>();

                mUpdateDLQueue = new ConcurrentQueue<DLResInfo>(); // 更新内容

                mDict = new ConcurrentDictionary<string, DLResInfo>();
                SetJGStep(JG_STEP.BeginInit);
                HashUtil.CreateDirIfNotExist(mPkgResSaveDir);
                HashUtil.CreateDirIfNotExist(mUpdateResSaveDir);
                // When IsInit is already true, only the empty queues are created, and the method
                // reports InitSuccess and then DoNotUpdateRes.
                if (!IsInit)
                {
                    mPkInfo = await GetWholePkgInfo(mPkgInfoUrl);
                    DLResInfo[] resInfoLst = null;
                    // This file exists only after an earlier background download finished.
                    if (File.Exists(localBgDLPkgInfo))
                    {
                        var localPkgInfo = GetLocalBgDlPkgInfo();
                        // The server package is newer than the finished one: the fresh list is
                        // compared with the saved list so that only changed files download again.
                        if (IsNewResVersion(localPkgInfo.resVer, mPkInfo.resVer))
                        {
                            SetJGStep(JG_STEP.UpgradeNorPkg);
                            resInfoLst = await GetPkgResInfo(mPkInfo);
                            // The checks touch the disk for every file, so they run on the thread
                            // pool instead of the caller's thread.
                            await Task.Run(() =>
                            {
                                try
                                {
                                    for (int i = 0; i < resInfoLst.Length; i++)
                                    {
                                        DLResInfo info = resInfoLst[i];
                                        mDict[info.fn] = info;
                                        info.Status = DL_FILE_STATUS.READY;
                                    }
                                    SetJGStep(JG_STEP.CheckPkgResMd5);
                                    DLResInfo[] localbgRes = GetLocalBgDLResLst();
                                    Dictionary<string, DLResInfo> dicLocal = ParseArrayToDict(localbgRes);
                                    for (int i = 0; i < resInfoLst.Length; i++)
                                    {
                                        // Dividing by length + 1 keeps the checking progress below
                                        // 1: with 4 files the reports are 0.2, 0.4, 0.6 and 0.8.
                                        SyncProgress((i + 1) * 1f / (resInfoLst.Length + 1));
                                        DLResInfo info = resInfoLst[i];
                                        // A file keeps its copy only when it is in the saved list,
                                        // exists on disk and the saved md equals the new one; the
                                        // saved md is compared rather than hashing the file. A
                                        // stale copy is deleted, and every file not packed with
                                        // the app is queued.
                                        if (dicLocal.TryGetValue(info.fn, out DLResInfo file))
                                        {
                                            var path = GetAssetPath(info.fn);
                                            if (File.Exists(path))
                                            {
                                                if (file.md == info.md)
                                                {
                                                    info.Status = DL_FILE_STATUS.EXISTS;
                                                    continue;
                                                }
                                                else
                                                {
                                                    File.Delete(path);
                                                }
                                            }
                                        }
                                        if (!IsPackAsset(info.fn, info.md))
                                            mDLQueue.Enqueue(info);
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogUtil.Exception(e);
                                    throw e;
                                }
                            });
                        }
                        else
                        {
                            // Same version as the finished download: the saved list, with its
                            // saved statuses, becomes mDict and nothing is queued. A missing or
                            // empty saved list makes it delete the saved description and start
                            // BeginInit again, which then takes the first-download branch; the
                            // return ends this run.
                            var localbgRes = GetLocalBgDlRes();
                            if (localbgRes == null || localbgRes.Length == 0)
                            {
                                if (File.Exists(localBgDLPkgInfo))
                                {
                                    File.Delete(localBgDLPkgInfo);
                                    BeginInit();
                                }
                                return;
                            }
                            foreach (var item in localbgRes)
                            {
                                mDict[item.fn] = item;
                            }
                        }
                    }
                    else
                    {
                        // No finished download is recorded, so the queue is built from the fresh
                        // list.
                        SetJGStep(JG_STEP.DLFirstNorPkg);
                        resInfoLst = await GetPkgResInfo(mPkInfo);
                        SetJGStep(JG_STEP.CheckPkgResMd5);
                        // The marker holds the resVer of a download started earlier. When it
                        // matches, files already on disk are accepted without hashing, because
                        // DownOneRes moves a file to its final name only after its download
                        // completed.
                        var lastResVer = GetLastPkgDLVersion();
                        var IsSameVersion = lastResVer == mPkInfo.resVer;
                        await Task.Run(() =>
                        {
                            for (int i = 0; i < resInfoLst.Length; i++)
                            {
                                var info = resInfoLst[i];
                                mDict[info.fn] = info;
                                info.Status = DL_FILE_STATUS.READY;
                                var path = GetAssetPath(info.fn);
                                if (File.Exists(path))
                                {
                                    if (IsSameVersion)
                                    {
                                        info.Status = DL_FILE_STATUS.EXISTS;
                                    }
                                    else
                                    {
                                        if (HashUtil.GetMD5Hash(path) == info.md)
                                            info.Status = DL_FILE_STATUS.EXISTS;
                                        else
                                            File.Delete(path);
                                    }
                                }
                                // Progress is reported only when files are actually hashed.
                                if (!IsSameVersion) SyncProgress((i + 1) * 1f / (resInfoLst.Length + 1));
                            }
                        });
                        // The order list names files one per line. Files named there are queued
                        // first, in listed order; after them comes every remaining file, in
                        // dictionary order. duplicateFiles holds the files not yet queued by the
                        // order list. Unknown names and empty lines are ignored, and only READY,
                        // unpacked files are queued.
                        SetJGStep(JG_STEP.GetOrderResLst);
                        using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(TIME_SPAN) })
                        {
                            // This request has no retry loop; any failure leads to InitFail.
                            HttpResponseMessage response = await client.GetAsync(mPkInfo.dlOrderUrl);
                            response.EnsureSuccessStatusCode();
                            var content = await response.Content.ReadAsStringAsync();
                            await Task.Run(() =>
                            {
                                var fElements = content.Replace("\r", "").Split('\n');
                                var duplicateFiles = new HashSet<DLResInfo>(mDict.Values);
                                foreach (var fn in fElements)
                                {
                                    if (mDict.TryGetValue(fn, out DLResInfo info))
                                    {
                                        if (!IsPackAsset(fn, info.md))
                                        {
                                            if (info.IsReady())
                                            {
                                                mDLQueue.Enqueue(info);
                                                duplicateFiles.Remove(info);
                                            }
                                        }
                                    }
                                }
                                foreach (var item in duplicateFiles)
                                {
                                    if (!IsPackAsset(item.fn, item.md))
                                    {
                                        if (item.IsReady())
                                        {
                                            mDLQueue.Enqueue(item);
                                        }
                                    }
                                }
                            });
                        }
                        // The marker is written only when something is left to download, so a
                        // restart after an interruption can take the IsSameVersion shortcut.
                        if (mDLQueue.Count > 0)
                        {
                            SetLastPkgDLVersion(mPkInfo.resVer);
                        }
                    }
                    SetJGStep(JG_STEP.CheckLocalWithNorPkgInfoVer);
                    // 保存当前资源版本
                    string localVersion = GetLocalResVer();
                    CurrentResVersion = localVersion;
                    // The update folder is rebuilt when the full package is newer than the
                    // recorded local version or when the local file list is missing. The folder is
                    // emptied, and the full package's resVer and file list are recorded as the
                    // local baseline for the update comparison below.
                    if (IsNewResVersion(localVersion, mPkInfo.resVer) || !File.Exists(localReslstFile))
                    {
                        // 清空所有资源
                        SetJGStep(JG_STEP.CleanUpdateResCache);
                        HashUtil.DelAndCreateDir(mUpdateResSaveDir);
                        localVersion = mPkInfo.resVer;
                        // resInfoLst is still null after the branch that reused the saved list, so
                        // the list is fetched here.
                        if (resInfoLst == null)
                            resInfoLst = await GetPkgResInfo(mPkInfo);
                        SetLocalVersion(localVersion, resInfoLst);
                        CurrentResVersion = mPkInfo.resVer;
                    }
                    SetJGStep(JG_STEP.CheckLocalVerWithUpdatePkgInfoVer);
                    mUpdatePkgInfo = await GetUpdatePkgInfo(mUpdatePkgInfoUrl);
                    // Only the fourth version component is compared; see VersionCheck.
                    var NeedUpdate = IsNewResVersion(localVersion, mUpdatePkgInfo.resVer);
                    if (NeedUpdate)
                    {
                        CurrentResVersion = mUpdatePkgInfo.resVer;
                        NeedUpdateAllSize = 0;
                        // Empties the staging folder; update files are downloaded there and moved
                        // into the update folder only when all of them have finished.
                        HashUtil.DelAndCreateDir(mUpdateResSaveDirTmp);
                        SetJGStep(JG_STEP.GetUpdateResLst);
                        resInfoLst = await GetPkgResInfo(mUpdatePkgInfo);
                        DLResInfo[] updatePkgResLst = resInfoLst;
                        await Task.Run(() =>
                        {
                            var localResList = GetLocalResLst();
                            if (updatePkgResLst != null && updatePkgResLst.Length > 0)
                            {
                                for (int i = 0; i < updatePkgResLst.Length; i++)
                                {
                                    var item = updatePkgResLst[i];
                                    // A file is queued when the local list lacks it or records a
                                    // different md; NeedUpdateAllSize sums their sizes, so changed
                                    // files of 300 and 700 bytes give 1000.
                                    if (!localResList.TryGetValue(item.fn, out BaseFileInfo info) || info.md != item.md)
                                    {
                                        if (NeedUpdate)
                                        {
                                            mUpdateDLQueue.Enqueue(item);
                                            item.Status = DL_FILE_STATUS.READY;
                                            NeedUpdateAllSize += item.size;
                                        }
                                    }
                                }
                            }
                        });
                    }
                    SetJGStep(JG_STEP.CheckUpdateFinish);
                }
            }
            catch (Exception e)
            {
                // Any failure in the three phases, including retries that ran out, ends here;
                // IsInit stays false and Update stays idle.
                SetJGStep(JG_STEP.InitFail);
                LogUtil.Exception(e);
                return;
            }
            IsInit = true;
            SetJGStep(JG_STEP.InitSuccess);

            // NeeUpdateRes when the update queue holds files, DoNotUpdateRes otherwise.
            if (mUpdateDLQueue.Count > 0)
            {
                SetJGStep(JG_STEP.NeeUpdateRes);
            }
            else
            {
                SetJGStep(JG_STEP.DoNotUpdateRes);
            }
        }
        /// <summary>
        /// Only sets the step; Update starts normal-queue downloads only while the step is
        /// StartBgDL.
        /// </summary>
        public void StartBgDL()
        {
            SetJGStep(JG_STEP.StartBgDL);
        }
        public void PauseDowload()
        {
            // Running downloads continue and priority requests still start; only new normal-queue
            // downloads stop.
            SetJGStep(JG_STEP.PauseBgDownload);
        }
        /// <summary>
        /// Calls Update in a loop on a thread-pool thread, without sleeping, until the step becomes
        /// BgDownloadFinish, which includes the time spent paused or in a hot update.
        /// </summary>
        internal void StartTask()
        {
            Task.Run(() =>
            {
                while (!IsFinish)
                {
                    Update();
                }
            });
        }
        /// <summary>
        /// Starts as many downloads as the current mode allows and returns without waiting for
        /// them. A hot update blocks all background work. Priority requests are served next, even
        /// when paused or not started. Only then do finish, pause or the not-started state stop
        /// normal downloads.
        /// </summary>
        public void Update()
        {
            if (!IsInit) return;
            if (IsInUpdate)
            {
                // Hot update files download one at a time because the loop stops once nOfDL
                // reaches 1; nOfDL also counts background downloads, so a running one holds this
                // loop back as well.
                while ((mUpdateDLQueue.Count > 0 || mDLFailQueue.Count > 0) && nOfDL < 1)
                {
                    AutoDLUpdateRes();
                }
                // When every update file is accounted for and StartUpdateResDL has set
                // BeginUpdateResBegin, the staged files are installed.
                if (IsUpDLFinish() && mJGCurStep == JG_STEP.BeginUpdateResBegin)
                {
                    UpdateLocalResLst();
                }
                return;
            }
            if (nOfDL < maxDL && mPriorityQueue.Count > 0)
            {
                while (mPriorityQueue.Count > 0 && nOfDL < maxDL)
                {
                    AutoDLPriorityRes();
                }
                return;
            }
            else if (IsFinish) return;
            else if (IsPause) return;
            else if (!IsInDL) return;
            // Starts at most one normal download per call even when more slots are free; when no
            // slot or queued file is left, it checks for completion instead.
            if (IsInDL && nOfDL < maxDL && mDLQueue.Count > 0)
            {
                AutoDLNormalRes();
            }
            else
            {
                CheckBgDLFinish();
            }
        }
        void CheckBgDLFinish()
        {
            if (IsInDL && IsDLFinish())
            {
                OnDLFinish();
            }
        }
        /// <summary>
        /// Takes one priority item; an item that is no longer READY, such as one already
        /// downloading or done, is dropped from this queue without using a slot.
        /// </summary>
        void AutoDLPriorityRes()
        {
            if (mPriorityQueue.Count > 0)
            {
                if (mPriorityQueue.TryDequeue(out DLResInfo info))
                {
                    if (info.IsReady())
                    {
                        // Raised before the download starts so the loop condition in Update sees
                        // the slot as taken; OnDLResFinish lowers it.
                        Interlocked.Increment(ref nOfDL);
                        DownOneRes(info.fn, OnDLResFinish);
                    }
                }
            }
        }
        void AutoDLNormalRes()
        {
            if (mDLQueue.TryDequeue(out DLResInfo info))
            {
                if (info.IsReady())
                {
                    Interlocked.Increment(ref nOfDL);
                    DownOneRes(info.fn, OnDLResFinish);
                }
            }
        }
        /// <summary>
        /// Runs after each background download, on the download's continuation. Every failure
        /// waiting in mDLFailQueue whose result is NotFound is logged and dropped, so it then
        /// counts as done in GetProgress. Any other failure is reset to READY and put in the
        /// priority queue, which places retries ahead of the normal queue and raises maxDL to
        /// crazyTask. nOfDL is lowered after this.
        /// </summary>
        void OnDLResFinish(DLResInfo info, bool IsSuccess)
        {
            mInDLDict.TryRemove(info.fn, out DLResInfo tmpInfo);
            if (IsSuccess)
            {
                // Only a successful download calls RaiseEvent on the info.
                info.RaiseEvent();
            }
            while (mDLFailQueue.Count > 0)
            {
                DLResInfo item;
                if (mDLFailQueue.TryDequeue(out item))
                {
                    if (item.result == System.Net.HttpStatusCode.NotFound)
                    {
                        LogUtil.Warning("dl missing " + item.fn);
                    }
                    else
                    {
                        item.Status = DL_FILE_STATUS.READY;
                        mPriorityQueue.Enqueue(item);
                    }
                }
            }
            Interlocked.Decrement(ref nOfDL);
            SyncProgress();
        }
        /// <summary>
        /// Handles a runtime request for one file. A file already downloaded answers true at once,
        /// and an unknown name answers false. Otherwise the callback is added to onDLFinishHandler.
        /// The file is queued for priority download unless it is running or not READY. A file also
        /// waiting in the normal queue then sits in both, and the second dequeue finds it not READY
        /// and skips it.
        /// </summary>
        public void RuntimeDL(string fileName, Action<bool> dlFinish)
        {
            if (mDict.TryGetValue(fileName, out DLResInfo info))
            {
                if (info.IsDLSuccess())//bg 已经下载了
                {
                    if (dlFinish != null) dlFinish(true);
                }
                else
                {
                    info.onDLFinishHandler += dlFinish;
                    if (info.IsReady() && !mInDLDict.ContainsKey(fileName))
                    {
                        mPriorityQueue.Enqueue(info); // 优先下载队列
                    }
                }
            }
            else
            {
                LogUtil.Warning(fileName + ",not in pkg，" + mPkInfo.pkgUrl);
                if (dlFinish != null) dlFinish(false);
            }
        }
        /// <summary>
        /// 获取当前正在下载的信息
        /// </summary>
        /// <returns></returns>
        public string GetInDLABInfo()
        {
            // Returns an empty string when nothing is downloading, otherwise a header line and one
            // size-tab-name line per background download in flight.
            if (mInDLDict == null || mInDLDict.Count <= 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("### PrintInDL");
            foreach (var dl in mInDLDict.Values)
            {
                builder.AppendLine(string.Format("{0}\t{1}", dl.size, dl.fn));
            }
            return builder.ToString();
        }

        #region 热更新
        /// <summary>
        /// 资源全量更新需要的总大小
        /// </summary>
        public long NeedUpdateAllSize { get; private set; }
        /// <summary>
        /// 已下载大小
        /// </summary>
        public long downLoadedSize { get; private set; }
        /// <summary>
        /// The update folder's version and list files are placed in its parent folder, so
        /// DelAndCreateDir on the update folder leaves them in place.
        /// </summary>
        public string localVerFile { get { return mUpdateResSaveDir + "/../" + _localVerFile; } }
        public string localReslstFile { get { return mUpdateResSaveDir + "/../" + _localResLstFile; } }
        private string _localVerFile = "PkgVersionInfo.txt";
        private string _localResLstFile = "PkgUpdateInfo.txt";
        /// <summary>
        /// Receives the update progress fraction, the bytes downloaded and the total bytes needed.
        /// </summary>
        event Action<float, long, long> OnUpdateProgressEvent;
        public void RegProgressChangeEvent(Action<float, long, long> act, bool isRegister)
        {
            if (isRegister)
            {
                OnUpdateProgressEvent += act;
            }
            else
            {
                OnUpdateProgressEvent -= act;
            }
        }
        string GetLocalResVer()
        {
            string version = "1.0.0.0";
            var verFile = localVerFile;
            if (File.Exists(verFile))
                version = File.ReadAllText(verFile).Split('\n')[0].Trim('\n').Trim('\r');
            return version;
        }
        /// <summary>
        /// Writes the version, then the JSON list; DLResInfo[] is also passed, so DLResInfo derives
        /// from BaseFileInfo. A failure deletes the whole update folder and rethrows, which ends
        /// BeginInit in InitFail.
        /// </summary>
        void SetLocalVersion(string resVer, BaseFileInfo[] ResInfo)
        {
            try
            {
                var verFile = localVerFile;
                if (File.Exists(verFile))
                    File.Delete(verFile);
                File.WriteAllText(verFile, resVer);
                var flsFile = localReslstFile;
                if (File.Exists(flsFile))
                    File.Delete(flsFile);
                File.WriteAllText(flsFile, JsonMapper.ToJson(ResInfo));
            }
            catch (Exception e)
            {
                Directory.Delete(mUpdateResSaveDir, true);
                LogUtil.Exception(e);
                throw;
            }
        }
        Dictionary<string, BaseFileInfo> GetLocalResLst()
        {
            // Throws when the list file is missing; BeginInit makes sure it exists before the
            // update comparison. Entries are keyed by fn, and a later duplicate replaces an
            // earlier one.
            var resInfo = JsonMapper.ToObject<BaseFileInfo[]>(File.ReadAllText(localReslstFile));
            Dictionary<string, BaseFileInfo> dict = new Dictionary<string, BaseFileInfo>();
            foreach (var item in resInfo)
            {
                dict[item.fn] = item;
            }
            return dict;
        }
        /// <summary>
        /// Retries like GetPkgResInfo: four passes, rethrowing the last exception. It parses a
        /// PkgInfo and returns it as UpdatePkgInfo.
        /// </summary>
        async Task<UpdatePkgInfo> GetUpdatePkgInfo(string pkgUrl)
        {
            DateTime curTime = DateTime.Now;
            UpdatePkgInfo pkInfo = null;
            int nCnt = 3;
            while (pkInfo == null)
            {
                nCnt -= 1;
                try
                {
                    using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(TIME_SPAN) })
                    {
                        HttpResponseMessage response = await client.GetAsync(pkgUrl);
                        response.EnsureSuccessStatusCode();
                        string result = await response.Content.ReadAsStringAsync();
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            pkInfo = JsonMapper.ToObject<PkgInfo>(result);
                        }
                        else
                        {
                            LogUtil.Error(string.Format("{0}, {1}", response.StatusCode, pkgUrl));
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtil.Error(string.Format("GetUpdatePkgInfo UseTime:{0} {1}, {2}", (DateTime.Now - curTime).Seconds, pkgUrl, e.Message));
                    if (nCnt < 0) throw e;
                }
            }
            return pkInfo;
        }
        string mUpdatePkgInfoUrl;
        string mUpdateResSaveDir;
        /// <summary>
        /// Staging folder for hot update downloads, set in Init from the update folder path.
        /// </summary>
        string mUpdateResSaveDirTmp;
        UpdatePkgInfo mUpdatePkgInfo;
        string GetUpdateResSaveDir(string fileName)
        {
            // Final path in the update folder, joined with a backslash; throws ArgumentException
            // for a name that leaves it.
            return PathInDir(mUpdateResSaveDir + "\\", fileName);
        }
        string GetUpdateResTmpPath(string fileName)
        {
            // Staging path of an update file; the same folder check applies.
            return PathInDir(mUpdateResSaveDirTmp + "\\", fileName);
        }
        /// <summary>
        /// 所有的待下载的更新列表
        /// </summary>
        ConcurrentQueue<DLResInfo> mUpdateDLQueue; // 所有热更内容
        /// <summary>
        /// 是否正在下载更新
        /// </summary>
        public bool IsInUpdate { get { return mJGCurStep >= JG_STEP.ResVerNotEq && mJGCurStep <= JG_STEP.BeginUpdateResSuccess; } }
        /// <summary>
        /// 热更新所有的资源下载
        /// </summary>
        public void StartUpdateResDL()
        {
            // Update installs the staged files only while the step is exactly this value.
            SetJGStep(JG_STEP.BeginUpdateResBegin); // 开启更新下载
        }
        /// <summary>
        /// 更新资源下载完成
        /// </summary>
        /// <returns></returns>
        public bool IsUpDLFinish()
        {
            if (!IsInit) return false;
            return GetUpResProgress() - 1 >= 0;
        }
        /// <summary>
        /// 热更资源的下载进度
        /// </summary>
        /// <returns></returns>
        public float GetUpResProgress()
        {
            if (!IsInit) return 0;
            // Counted against resCnt, the total number of files in the update package, so
            // unchanged files count as done from the start: resCnt 500, 20 queued and 1 running
            // give 479/500 = 0.958; nOfDL also includes any background downloads still running.
            var downloaded = (mUpdatePkgInfo.resCnt - mUpdateDLQueue.Count - nOfDL) * 1f / mUpdatePkgInfo.resCnt;
            return downloaded;
        }
        void SyncUpResProgress()
        {
            // Reports the file fraction together with bytes so far and bytes needed.
            OnUpdateProgressEvent?.Invoke(GetUpResProgress(), downLoadedSize, NeedUpdateAllSize);
        }
        /// <summary>
        /// 自动更新下载
        /// </summary>
        void AutoDLUpdateRes()
        {
            // A file that is no longer READY is dropped without taking a slot.
            if (mUpdateDLQueue.TryDequeue(out DLResInfo info))
            {
                if (info.IsReady())
                {
                    Interlocked.Increment(ref nOfDL);
                    DownUpdateRes(info, OnUpDLResFinish);
                }
            }
        }

        /// <summary>
        /// Like OnDLResFinish, but failures other than NotFound go back to the update queue instead
        /// of the priority queue, and there is no in-flight dictionary or RaiseEvent.
        /// </summary>
        void OnUpDLResFinish(DLResInfo info, bool IsSuccess)
        {
            while (mDLFailQueue.Count > 0)
            {
                if (mDLFailQueue.TryDequeue(out DLResInfo item))
                {
                    if (item.result == System.Net.HttpStatusCode.NotFound)
                    {
                        LogUtil.Warning("Update res Not Found: " + item.fn);
                    }
                    else
                    {
                        item.Status = DL_FILE_STATUS.READY; // 文件下载失败的内容标记为未下载
                        mUpdateDLQueue.Enqueue(item);
                    }
                }
            }
            Interlocked.Decrement(ref nOfDL);
            SyncUpResProgress();
        }
        /// <summary>
        /// Same byte-range download and MD5 check as DownOneRes, but from the update package URL,
        /// into the staging folder, and with the file's size added to downLoadedSize after a
        /// successful move.
        /// </summary>
        async void DownUpdateRes(DLResInfo info, Action<DLResInfo, bool> dlFinish)
        {
            DateTime curTime = DateTime.Now;
            try
            {
                info.Status = DL_FILE_STATUS.IN_DL;
                var start = info.offset;
                var end = info.offset + info.size - 1;
                using (WebClientEx client = new WebClientEx(start, end))
                {
                    //需要保存到的本地路径,
                    string newFilePath = GetUpdateResTmpPath(info.fn);
                    Directory.CreateDirectory(Path.GetDirectoryName(newFilePath));
                    string tmpDownloadPath = newFilePath + ".tmp";
                    if (File.Exists(tmpDownloadPath)) File.Delete(tmpDownloadPath);
                    await client.DownloadFileTaskAsync(mUpdatePkgInfo.pkgUrl, tmpDownloadPath);
                    bool IsContinue = false;
                    if (mUpdatePkgInfo.useMd5)
                    {
                        var cFileMD5 = HashUtil.GetMD5Hash(tmpDownloadPath);
                        IsContinue = info.md == cFileMD5;
                    }
                    else
                    {
                        IsContinue = true;
                    }
                    if (IsContinue)
                    {
                        File.Move(tmpDownloadPath, newFilePath);
                        downLoadedSize += info.size;
                    }
                    else
                    {
                        mDLFailQueue.Enqueue(info);
                        if (File.Exists(tmpDownloadPath)) File.Delete(tmpDownloadPath);
                    }
                    info.Status = IsContinue ? DL_FILE_STATUS.DL_SUCCESS : DL_FILE_STATUS.DL_FAILD;
                }
            }
            catch (Exception e)
            {
                LogUtil.Error(string.Format("DownUpdateRes UseTime:{0} {1} {2} {3}", (DateTime.Now - curTime).Seconds, mPkInfo.pkgUrl, info.fn, e.ToString()));
                info.Status = DL_FILE_STATUS.DL_FAILD;
                mDLFailQueue.Enqueue(info);
                try
                {
                    var tmpDownloadPath = GetUpdateResTmpPath(info.fn) + ".tmp";
                    if (File.Exists(tmpDownloadPath)) File.Delete(tmpDownloadPath);
                }
                catch (ArgumentException)
                {
                }
            }
            finally
            {
                info.CacheClient(null);
                dlFinish?.Invoke(info, info.IsDLSuccess());
            }
        }
        /// <summary>
        /// 比较 资源 版本 oldversion < newversion 返回值
        /// </summary>
        /// <returns></returns>
        bool IsNewResVersion(string oldVersion, string newVersion)
        {
            // Compares only the fourth component (index 3) of the two versions.
            return VersionCheck(oldVersion, newVersion, 3); // 比较res版本 和 普通包版本
        }
        /// <summary>
        /// 比较 资源 版本 oldVersion < newVersion 返回值
        /// </summary>
        /// <returns></returns>
        bool VersionCheck(string oldVersion, string newVersion, int nIdx)
        {
            bool bRet = false;
            string[] arrOld = oldVersion.Split('.');
            string[] arrnew = newVersion.Split('.');
            try
            {
                if (nIdx < arrOld.Length && nIdx < arrnew.Length)
                    if (int.Parse(arrnew[nIdx]) > int.Parse(arrOld[nIdx]))
                        bRet = true;
            }
            catch (Exception)
            {
                LogUtil.Error(string.Format("oldVer:{0}, newVer:{1}, idx:{2}", oldVersion, newVersion, nIdx));
            }
            return bRet;
        }

        void UpdateLocalResLst()
        {
            // Moves every staged file into the update folder and records the update package
            // version with the merged file list.
            SetJGStep(JG_STEP.BeginUpdateLocalResLst);
            var resLst = GetLocalResLst();
            var files = Directory.GetFiles(mUpdateResSaveDirTmp, "*", SearchOption.AllDirectories);
            // Version and list files are deleted before any file moves; if the process stops
            // midway, the next BeginInit finds no list file and rebuilds the update folder from
            // the full package baseline.
            File.Delete(localVerFile);
            File.Delete(localReslstFile);
            foreach (var item in files)
            {
                // Built from the staged file path and the staging root; its fn is the key in the
                // list and the relative name for the final path, where an older copy is replaced
                // and other list entries are kept.
                BaseFileInfo fileInfo = new BaseFileInfo(item, mUpdateResSaveDirTmp);
                var path = GetUpdateResSaveDir(fileInfo.fn);
                if (File.Exists(path)) File.Delete(path);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.Move(item, path);
                resLst[fileInfo.fn] = fileInfo;
            }
            // The new version and list are written only after every staged file is in place.
            SetLocalVersion(mUpdatePkgInfo.resVer, resLst.Values.ToArray());

            SetJGStep(JG_STEP.UpdateLocalResLstSuccess);
            OnUpdateResSuccess();
        }
        void OnUpdateResSuccess()
        {
            // Final step of a hot update.
            SetJGStep(JG_STEP.ResUpdateSuccess);
        }
        #endregion
    }
}
