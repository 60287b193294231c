/// <summary>
/// 本地保存的玩家数据
/// </summary>
public static class GfxPlayerPrefsData
{
    public static int DeviceActivationStep;
}
