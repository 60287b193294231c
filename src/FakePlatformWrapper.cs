using UnityEngine;

/// <summary>
/// PC端(没有渠道SDK)的平台包装: 每次调用只写日志, 按没有SDK的PC回答 (空串/0/false)
/// </summary>
public class FakePlatformWrapper : BasePlatformWrapper
{
    public FakePlatformWrapper(ChanConnector connector)
    {
    }

    protected override void Call(string method, params object[] args)
    {
        Debug.Log("FakePlatformWrapper." + method + "(" + string.Join(", ", args) + ")");
    }

    protected override T Call<T>(string method, params object[] args)
    {
        Call(method, args);
        return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
    }
}
