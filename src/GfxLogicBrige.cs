using Shark;

/// <summary>
/// 逻辑层与渠道/资源之间共享的数据
/// </summary>
public class GfxLogicBrige
{
    public static GfxLogicBrige Instance { get; } = new GfxLogicBrige();

    public string DeviceId;
    public string DeviceSN;
    public string Idfa;
    public string UUIDInKeyChain;
    public string ChannelType;
    public string ServerName;
    public string ServerId;
    public AssetBundleManager ABManager;
}
