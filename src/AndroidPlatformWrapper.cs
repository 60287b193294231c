using UnityEngine;

/// <summary>
/// 安卓的平台包装: 调用java端ZySdk插件对外提供的类 BGSdkInterface
/// </summary>
public class AndroidPlatformWrapper : BasePlatformWrapper
{
    private readonly AndroidJavaClass m_SdkInterface = new AndroidJavaClass("com.zysdk.BGSdkInterface");

    public AndroidPlatformWrapper(ChanConnector connector)
    {
    }

    protected override void Call(string method, params object[] args)
    {
        // This is a static call by name, so the Java class needs a static method with this exact
        // name and parameter types.
        m_SdkInterface.CallStatic(method, args);
    }

    protected override T Call<T>(string method, params object[] args)
    {
        return m_SdkInterface.CallStatic<T>(method, args);
    }
}
