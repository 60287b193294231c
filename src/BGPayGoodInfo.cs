/// <summary>
/// 渠道支付的商品信息, 原样交给渠道SDK
/// </summary>
public class BGPayGoodInfo
{
}
