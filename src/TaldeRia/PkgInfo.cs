/*
 * Plain data types for downloading and updating resource packages. They hold the info read about
 * an update package and about a whole package (which adds the download order address and
 * slientTask), the download state of a single file, and the steps that the download and update
 * flow goes through. Nothing here has any behaviour of its own.
 */
namespace TaldeRia
{
    /// <summary>
    /// 更新包的信息文件: 包的地址, 资源版本, 文件列表在包中的位置
    /// </summary>
    public class UpdatePkgInfo
    {
        public string pkgUrl;
        public int crazyTask;
        public bool useMd5;
        public string resVer;
        public int resCnt;
        public long offset;
        public long size;
        public long pkgSize;
    }

    /// <summary>
    /// 整包的信息文件, 另有下载顺序和后台下载的任务数
    /// </summary>
    public class PkgInfo : UpdatePkgInfo
    {
        public string dlOrderUrl;
        public int slientTask;
    }

    /// <summary>
    /// READY is the first member and so has the value 0, which means a default or unset
    /// DL_FILE_STATUS reads as READY.
    /// </summary>
    public enum DL_FILE_STATUS
    {
        READY,
        IN_DL,
        DL_SUCCESS,
        DL_FAILD,
        EXISTS,
    }

    /// <summary>
    /// 下载的步骤; ResVerNotEq 到 BeginUpdateResSuccess 之间是热更新
    /// </summary>
    public enum JG_STEP
    {
        /// <summary>
        /// None is the first member, so a default JG_STEP value is None until a step is set.
        /// </summary>
        None,
        BeginInit,
        GetWholePkgInfo,
        GetNorResLst,
        UpgradeNorPkg,
        DLFirstNorPkg,
        CheckPkgResMd5,
        GetOrderResLst,
        CheckLocalWithNorPkgInfoVer,
        CleanUpdateResCache,
        CheckLocalVerWithUpdatePkgInfoVer,
        GetUpdateResLst,
        CheckUpdateFinish,
        InitFail,
        InitSuccess,
        NeeUpdateRes,
        DoNotUpdateRes,
        ResVerNotEq,
        BeginUpdateResBegin,
        BeginUpdateLocalResLst,
        BeginUpdateResSuccess,
        UpdateLocalResLstSuccess,
        ResUpdateSuccess,
        StartBgDL,
        PauseBgDownload,
        BgDownloadFinish,
    }
}
