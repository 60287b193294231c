using System;
using System.Runtime.InteropServices;
using LitJson;

/// <summary>
/// 苹果的平台包装: 调用原生插件导出的 BGSdkCall(方法名, json数组参数), 返回值为字符串(原生端 strdup)
/// </summary>
public class IOSPlatformWrapper : BasePlatformWrapper
{
    [DllImport("__Internal")]
    private static extern string BGSdkCall(string method, string argsJson);

    public IOSPlatformWrapper(ChanConnector connector)
    {
    }

    protected override void Call(string method, params object[] args)
    {
        BGSdkCall(method, JsonMapper.ToJson(args));
    }

    protected override T Call<T>(string method, params object[] args)
    {
        var result = BGSdkCall(method, JsonMapper.ToJson(args));
        return string.IsNullOrEmpty(result) ? default(T) : (T)Convert.ChangeType(result, typeof(T));
    }
}
