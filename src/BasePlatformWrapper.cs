using LitJson;

/// <summary>
/// 平台包装的公共部分: 每个接口按名字转给渠道SDK, 各平台只提供转发方式 (Call)
/// </summary>
public abstract class BasePlatformWrapper : IPlatformWrapper
{
    /// <summary>
    /// Arguments are forwarded by position, so their count, order and types must match the Java
    /// static method exactly; the compiler cannot check any of this.
    /// </summary>
    protected abstract void Call(string method, params object[] args);
    /// <summary>
    /// T is the Java return type; int, long, bool and string are used below, and a wrong T only
    /// shows up when the call runs.
    /// </summary>
    protected abstract T Call<T>(string method, params object[] args);

    /// <summary>
    /// nameof makes the forwarded Java name the C# member name, case included, so renaming a method
    /// here silently changes which Java method is called; casing is mixed on purpose, such as
    /// getPlatformId next to GetDeviceId.
    /// </summary>
    public void setDebugMode(bool debugMode) { Call(nameof(setDebugMode), debugMode); }
    public void initChannelSDK() { Call(nameof(initChannelSDK)); }
    public void releaseChannelSDK() { Call(nameof(releaseChannelSDK)); }
    public void checkAppUpdate() { Call(nameof(checkAppUpdate)); }
    public void startLogin() { Call(nameof(startLogin)); }
    public void RoleCreatePageEvent() { Call(nameof(RoleCreatePageEvent)); }
    public void showToolBar() { Call(nameof(showToolBar)); }
    public void hideToolBar() { Call(nameof(hideToolBar)); }
    /// <summary>
    /// jsonData is forwarded as it is, so the caller must pass text that is already serialized.
    /// </summary>
    public void pay(string jsonData) { Call(nameof(pay), jsonData); }
    public void exitGame() { Call(nameof(exitGame)); }
    public void updateRoleInfo(string serverName, string roleName, string serverId, string gameRoleID, string gameUserBalance, string vipLevel,
        string gameUserLevel, string partyName, string creatTime, string partyId, string infoType)
    {
        // These eleven strings go across in this fixed order; swapping two of them still compiles
        // but gives the Java side the wrong values.
        Call(nameof(updateRoleInfo), serverName, roleName, serverId, gameRoleID, gameUserBalance, vipLevel, gameUserLevel, partyName, creatTime, partyId, infoType);
    }
    public void startLogout() { Call(nameof(startLogout)); }
    public void onBackToLoginEnd() { Call(nameof(onBackToLoginEnd)); }
    public void showSwitchAndBindDialog() { Call(nameof(showSwitchAndBindDialog)); }
    public void showTransferCustomDialog(string roleID, string level) { Call(nameof(showTransferCustomDialog), roleID, level); }
    public void reqPaymentGoodsList() { Call(nameof(reqPaymentGoodsList)); }
    /// <summary>
    /// The Java side receives the good info as a JSON string built by LitJson, not as an object, so
    /// changing BGPayGoodInfo's public members changes that string.
    /// </summary>
    public void startPaymentWithGoodInfo(BGPayGoodInfo goodInfo) { Call(nameof(startPaymentWithGoodInfo), JsonMapper.ToJson(goodInfo)); }
    public void enterUserCenter() { Call(nameof(enterUserCenter)); }
    public void showCallCenter() { Call(nameof(showCallCenter)); }
    public void enterBBS() { Call(nameof(enterBBS)); }
    /// <summary>
    /// duration is passed as a long, so the Java method must take a long rather than an int.
    /// </summary>
    public void onFinishLoaded(long duration) { Call(nameof(onFinishLoaded), duration); }
    public void onActivate() { Call(nameof(onActivate)); }
    public void onEnterRegisterPage() { Call(nameof(onEnterRegisterPage)); }
    public void onEnterLoginPage() { Call(nameof(onEnterLoginPage)); }
    public void onLoginSuccess(string userId) { Call(nameof(onLoginSuccess), userId); }
    public void onEnterBackground() { Call(nameof(onEnterBackground)); }
    public void setAccountInfo(string userId, string userName, string roleId, string roleName,
        int roleLevel, int gender, int age, string gameServer)
    {
        // roleLevel, gender and age go across as ints and the rest as strings.
        Call(nameof(setAccountInfo), userId, userName, roleId, roleName, roleLevel, gender, age, gameServer);
    }
    public void onEvent(string eventName, string dict) { Call(nameof(onEvent), eventName, dict); }
    public void onMissionCallBack(string missionId, int state) { Call(nameof(onMissionCallBack), missionId, state); }
    public void onEnterChargePage(string eventSource) { Call(nameof(onEnterChargePage), eventSource); }
    public void onChargeCallBack(string orderId, string iapId, int currencyAmount,
        string currencyType, double virtualCurrencyAmount, string paymentType, int state)
    {
        // currencyAmount is an int while virtualCurrencyAmount is a double, and the Java parameter
        // types must match each one.
        Call(nameof(onChargeCallBack), orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType, state);
    }
    public void onReward(double virtualCurrencyAmount, string reason) { Call(nameof(onReward), virtualCurrencyAmount, reason); }
    public void onPurchase(string item, int number, double price) { Call(nameof(onPurchase), item, number, price); }
    public void onUse(string item, int number, double price) { Call(nameof(onUse), item, number, price); }
    public void onPause() { Call(nameof(onPause)); }
    public void onResume() { Call(nameof(onResume)); }
    public void onDestroy() { Call(nameof(onDestroy)); }
    /// <summary>
    /// The Java method must return an int here, and YSDKGetPlatformId below likewise.
    /// </summary>
    public int getPlatformId() { return Call<int>(nameof(getPlatformId)); }
    public string getChannelData() { return Call<string>(nameof(getChannelData)); }
    public string getGameId() { return Call<string>(nameof(getGameId)); }
    public string getGameKey() { return Call<string>(nameof(getGameKey)); }
    public string GetDeviceId() { return Call<string>(nameof(GetDeviceId)); }
    public string GetChannelType() { return Call<string>(nameof(GetChannelType)); }
    public string GetDeviceVendor() { return Call<string>(nameof(GetDeviceVendor)); }
    public string GetPlatformEnName() { return Call<string>(nameof(GetPlatformEnName)); }
    public string GetPlatformCnName() { return Call<string>(nameof(GetPlatformCnName)); }
    public string GetChannelId() { return Call<string>(nameof(GetChannelId)); }
    public string GetChannelName() { return Call<string>(nameof(GetChannelName)); }
    public void BatchPaymentVerify() { Call(nameof(BatchPaymentVerify)); }
    public void RemovePaymentRecord(string orderId) { Call(nameof(RemovePaymentRecord), orderId); }
    public bool IsYSDKChannel() { return Call<bool>(nameof(IsYSDKChannel)); }
    public void YSDKStartLogin(int platformId) { Call(nameof(YSDKStartLogin), platformId); }
    public void YSDKSetOrderId(string orderId) { Call(nameof(YSDKSetOrderId), orderId); }
    public void SetTradeInfo(string tradeInfo) { Call(nameof(SetTradeInfo), tradeInfo); }
    public int YSDKGetPlatformId() { return Call<int>(nameof(YSDKGetPlatformId)); }
    public string GetIdfa() { return Call<string>(nameof(GetIdfa)); }
    public string GetUUIDInKeyChain() { return Call<string>(nameof(GetUUIDInKeyChain)); }
    public string GetDeviceSN() { return Call<string>(nameof(GetDeviceSN)); }
    public string GetPackageName() { return Call<string>(nameof(GetPackageName)); }
    public void YSDKPerformFeature(string type) { Call(nameof(YSDKPerformFeature), type); }
    public void RequestOppoVipInfo() { Call(nameof(RequestOppoVipInfo)); }
    public bool IsFromOppoGameCenter() { return Call<bool>(nameof(IsFromOppoGameCenter)); }
    public void LaunchOppoGameCenter() { Call(nameof(LaunchOppoGameCenter)); }
    public void LaunchOppoForum() { Call(nameof(LaunchOppoForum)); }
    public void LaunchVivoForum() { Call(nameof(LaunchVivoForum)); }
    public void ShowHudTips(string tips) { Call(nameof(ShowHudTips), tips); }
    public void CloseHudTips() { Call(nameof(CloseHudTips)); }
    public void RequestRealNameInfo() { Call(nameof(RequestRealNameInfo)); }
    public void ShowUserCenter() { Call(nameof(ShowUserCenter)); }
    public void ResourceServerVisit(string url, string resourceId) { Call(nameof(ResourceServerVisit), url, resourceId); }
    public void AppVersionCheck(string version) { Call(nameof(AppVersionCheck), version); }
    public void ResourceLoading(string resourceId) { Call(nameof(ResourceLoading), resourceId); }
    public void ResourceUpdateStart(string resourceId) { Call(nameof(ResourceUpdateStart), resourceId); }
    public void ResourceUpdate(string resourceId, string result) { Call(nameof(ResourceUpdate), resourceId, result); }
    public void GameServerListed(string daquId, string qufuId, string result) { Call(nameof(GameServerListed), daquId, qufuId, result); }
    /// <summary>
    /// This is read as a long, so the Java method must return a long.
    /// </summary>
    public long getAvaliableStorageSize() { return Call<long>(nameof(getAvaliableStorageSize)); }
    public void RoleLoginRequested(string roleID, string serverID) { Call(nameof(RoleLoginRequested), roleID, serverID); }
    public void JoinUnion() { Call(nameof(JoinUnion)); }
    public void GameTaskMoveEvent(string desc) { Call(nameof(GameTaskMoveEvent), desc); }
    public void OnFirstPurchase() { Call(nameof(OnFirstPurchase)); }
    public void GameUnionUserJoinedEventAndAfCustomerUserId(string rold) { Call(nameof(GameUnionUserJoinedEventAndAfCustomerUserId), rold); }
    public void GameTaskMovedEvent(string gameTaskStr, string rold) { Call(nameof(GameTaskMovedEvent), gameTaskStr, rold); }
    public void GameLevelChangedEvent(string level, string rold) { Call(nameof(GameLevelChangedEvent), level, rold); }
    public void GameRealmLevelEvent(string level, string rold) { Call(nameof(GameRealmLevelEvent), level, rold); }
    public void GameChooseProfessionEvent(string jobName) { Call(nameof(GameChooseProfessionEvent), jobName); }
    public void GameVIPLevelEvent(string vipLevel) { Call(nameof(GameVIPLevelEvent), vipLevel); }
    public void requestPermission(string permission) { Call(nameof(requestPermission), permission); }
    public void InitProduct(string jsonStr) { Call(nameof(InitProduct), jsonStr); }
    public void ShowQuestion() { Call(nameof(ShowQuestion)); }
    public void getVerifyCodeCheck(string areaCode, string phone) { Call(nameof(getVerifyCodeCheck), areaCode, phone); }
    public void getBindPhoneAccount(string areaCode, string phone, string smsCode) { Call(nameof(getBindPhoneAccount), areaCode, phone, smsCode); }
    public void getAreaCodeList() { Call(nameof(getAreaCodeList)); }
    public void getBindCheck() { Call(nameof(getBindCheck)); }
    public void RecordDot(string eventCode) { Call(nameof(RecordDot), eventCode); }
    public void getEventData(string jsonStr) { Call(nameof(getEventData), jsonStr); }
    public bool IsSDKBind() { return Call<bool>(nameof(IsSDKBind)); }
    public void SetFiveStarDialogListener(string roleId, string serverId) { Call(nameof(SetFiveStarDialogListener), roleId, serverId); }
}
