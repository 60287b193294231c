using UnityEngine;
using System;
using LitJson;
using System.Security.Cryptography;
/// <summary>
/// 负责接 文件名：ChanConnector.cs
///功能描述：作用是与java端的ZySdk插件交互
/// begin action 功能的实现时安卓和苹果的分类处理,公共方法在前
// unity调用java端，或者java端提供回调函数的方法,必须有一个对外提供的类BGSdkInterface
// 在java层的插件发送消息给unity应用，只需要注意消息匹配，逻辑的正确性
// 在java层的插件调用unity函数时传值，需要按照unity的格式
/// 备注：CHAN_ID_YSDK这时1210的渠道id
/// end action
/// </summary>

public class ChanConnector : MonoBehaviour
{
  
        public bool m_bDirectLogin = false;
        const bool c_IsDebugMode = false;

        public static bool s_IsLogined = false;
        public static string s_LoginMsg = string.Empty;
        public delegate void LoginSuccessCallBack(string jsonMsg);
        public delegate void LoginFailCallBack(string jsonMsg);
        public static LoginSuccessCallBack s_LoginSuccessCallBack;
        public static LoginFailCallBack s_LoginFailCallBack;
        public const string CHAN_ID_IXVIVEX = "1206";
        public const string CHAN_ID_XIAOMI = "1211";//小米id
        public const string CHAN_ID_YSDK = "1210"; 
        public const string CHAN_ID_MEIZU = "1212";
        public const string CHAN_ID_360 = "1213";//360
        public const string CHAN_ID_UC = "1214"; //UC
        public const string CHAN_ID_HUAWEI = "1215";//华为渠道id
        public const string CHAN_ID_VIVO = "1216"; //vivo渠道id
        public const string CHAN_ID_BAIDU = "1220";//百度
        public const string CHAN_ID_LENOVO = "1217"; //联想
        public const string CHAN_ID_JINLI = "1218";//金立
        public const string CHAN_ID_OPPO = "1219";//oppo
        public const string CHAN_ID_KUPAI = "1221";//酷派
        public const string CHAN_ID_NUBIYA = "1225";//努比亚
        public const string CHAN_ID_IQIYI = "1226";//爱奇艺
        public const string CHAN_ID_YUEWEN = "1228";//阅文渠道
        public const string CHAN_ID_SANXING = "1222";//三星
        public const string CHAN_ID_WUFAN = "1223";//物凡
        public const string CHAN_ID_4399 = "1229";
        public const string CHAN_ID_TouTiao_Juhe = "1246";//头条聚合

        public const string CHAN_ID_WS_TOUTIAO_1 = "1207";//头条1
        public const string CHAN_ID_WS_TOUTIAO_2 = "1208";//头条2
        public const string CHAN_ID_WS_TOUTIAO_3 = "1209";//头条3
        public const string CHAN_ID_WS_TOUTIAO_4 = "1241";//头条4
        public const string CHAN_ID_WS_TOUTIAO_5 = "1316";


    public const int IxvivexChannelIdBegin = 1301;
        public const int IxvivexChannelIdEnd = 1400;

        public const int ToutiaoChannelBegin = 1246;
        public const int ToutiaoChanneEnd = 1260;

        public const int WhiteChannelBegin = 1317;
        public const int WhiteChanneEnd = 1322;

        public const int YYBChannelBegin = 1286;
        public const int YYBChanneEnd = 1290;

        public const int YingHeChannelBegin = 1270;
        public const int YingHeChannelEnd = 1285;

        public const int SpecialChannelBegin = 1346;
        public const int SpecialChannelEnd = 1370;

        public const int AppleChannelBegin = 1341;
        public const int AppleChannelEnd = 1345;

        public const int AndroidChannelBegin = 1323;
        public const int AndroidChannelEnd = 1340;

        public const int JvHeChannelBegin = 1261;
        public const int JvHeChannelEnd = 1269;

        public const int MarketChannelBegin = 1371;
        public const int MarketChannelEnd = 1390;

    public const string PKG_IOS_NATIVE_CJ = "com.obtelix.wushuang";
    public const string PKG_IOS_MelraLor = "com.jy.tgswcw.quick";
    public const string PKG_IOS_TChinese = "com.i.one.tg";
    public const string PKG_IOS_IxroVio = "com.elsara.tgsw1";
    public const string PKG_IOS_DalleRo = "com.mibenor.bod.en";
    public const string PKG_IOS_PrisaZa = "com.jlsyfrxx.sq3dsyw";

    //苹果渠道id
    public const string CHAN_ID_GSApple = "1305";
        public const string CHAN_ID_TouTiao01 = "1306";
        public const string CHAN_ID_TouTiao02 = "1307";
        public const string CHAN_ID_TouTiao03 = "1308";
        public const string CHAN_ID_TouTiao04 = "1309";
        public const string CHAN_ID_TouTiao05 = "1310";
        public const string CHAN_ID_TouTiao06 = "1311";
        public const string CHAN_ID_KuaiShow = "1312";
        public const string CHAN_ID_TouFangTongYong = "1313";
        public const string CHAN_ID_TenCent01 = "1314";
        public const string CHAN_ID_TenCent02 = "1315";
        internal static string CHAN_ID_WAN360
        {
            get; set;
        } = "8322";
        public static string CHAN_ID_QQGAME
        {
            get; internal set;
        } = "8121";
    private static IPlatformWrapper m_PlatformWrapper = null;
        //渠道下载地址 注意：苹果的要单独处理
        public static string AppDownloadUrl = string.Empty;

        //是否强制升级
        public static bool IsForceUpdateApp = false;

        public static bool bResourceLoading = false;
        public static bool bResourceUpdateStart = false;

        public static bool bGameServerLoggedin = false;

        //缓存下角色等级，发给sdk
        //设置个可能报错上来，记录报错，
        public static string CacheRoleLevel = "0";

        public const string CHAN_ID_TChineseGP = "7711";
        public const string CHAN_ID_TChineseIOS = "7712";
        public const string CHAN_ID_TChinese9S = "7713";
        public const string CHAN_ID_MELRALOR = "7806";

    //------------------------------Stage Func------------------------------

    private void Awake()
        {
            //开发者模式或者外网版本PC端直接绕过平台验证
            if(m_bDirectLogin || 
                EnvUtils.IsPCLogic() ||
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
        {
            m_PlatformWrapper = new FakePlatformWrapper (this);
            s_IsLogined = true;
        }
        else if (Application.platform == RuntimePlatform.Android)
            {
                m_PlatformWrapper = new AndroidPlatformWrapper(this);
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_PlatformWrapper = new IOSPlatformWrapper(this);
            }

            InitChannel();

            CheckAppUpdate();

            if (IsTempShutDownGuoNeiIp())
            {
                BuglyAgent.ConfigDebugMode(true);

            }

            if (!IsTempShutDownGuoNeiIp())
            {
                BuglyAgent.EnableExceptionHandler();
            }
            GetDeviceId();
            GetChannelType();
            GetIdfa();
            GetUUIDInKeyChain();
            GetDeviceSN();
            GetPackageName();
        }

        void Start()
        {
            BuglyAgent.ConfigDefault(GetChannelId(),
                                    null,
                                    GfxPlayerPrefsData.DeviceActivationStep.ToString(), 0);
        }

    /// <summary>
    /// 上传Bugly的usrid
    /// </summary>
    /// <param name="userId"></param>
    public static void SetUserId(string userId)
        {
            BuglyAgent.SetUserId(userId);
        }
    //------------------------------ Unity调用的公共接口 ------------------------------

    /// <summary>
    /// 初始化渠道管理器，如登录奇游等单机渠道
    /// </summary>
    public static void InitChannel()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.setDebugMode(c_IsDebugMode);
                m_PlatformWrapper.initChannelSDK();

            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("initChannelSDK [Error]:Exception:{0}\n{1}", e.Message, e.StackTrace);
            }
        }

    public static void ReleaseChannel()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.releaseChannelSDK();

            }
            catch (Exception e)
            {

            }
        }

    public static void CheckAppUpdate()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.checkAppUpdate();

            }
            catch (Exception e)
            {

            }
        }

    /// <summary>
    /// 开始登陆渠道，如奇游等单机渠道，预留用于各种账号界面ui自定义
    /// </summary>
    public static void StartLogin()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

            m_PlatformWrapper.startLogin();

            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("startLogin [Error]:Exception:{0}\n{1}", e.Message, e.StackTrace);
                s_LoginFailCallBack?.Invoke(e.Message);
            }
        }



        public static void RoleCreatePageEvent()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.RoleCreatePageEvent();

            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// 显示工具栏
        /// </summary>
        public static void ShowToolBar()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.showToolBar ();

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 隐藏工具栏
        /// </summary>
        public static void HideToolBar()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.hideToolBar();

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 充值请求
        /// </summary>
        /// <param name="data"></param>
        public static void Pay(JsonData data)
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.pay(data.ToJson());

            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("pay [Error]:Exception:{0}\n{1}", e.Message, e.StackTrace);
            }

        }


        /// <summary>
        /// 退出游戏 文件名：ChanConnector.cs
        /// ios上调用sdk退出的时候，弹框，并且sdk调用退出方法的时候，是调java端的方法（c#层有方法）
        /// 如果 sdk返回true，则在里面调用 RealExitGameFromSDK ，如果返回false则，则客户端弹窗，确定；android调cc.sys.restartVM()
        /// </summary>
        public static void ExitGame()
        {
           try
        {
            if ( !IsDalleRoIosByBundleId() && EnvUtils.IsUNITY_IOS()) //别的IOS
            {
                Application.Quit();
                return;
            }

              if (m_PlatformWrapper == null)
            {
                return;
            }
                
            m_PlatformWrapper.exitGame();

            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("[Error]:Exception:{0}\n{1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// 通过sdk调用unity退出游戏
        /// </summary>
        public static void RealExitGameFromSDK()
        {
            try
            {
                Application.Quit();
            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("[Error]:Exception:{0}\n{1}", e.Message, e.StackTrace);
            }
        }


 

        /// <summary>
        /// 刷新用户信息，如奇游等平台应用的用户信息
        /// </summary>
        public static void updateRoleInfo(
                        string serverName, string roleName, string serverId,
                        string gameRoleID, string gameUserBalance, string vipLevel,
                        string gameUserLevel, string partyName, string creatTime, string partyId, string infoType)
        {
        try
            {
            CacheRoleLevel = gameUserLevel; 
                if (m_PlatformWrapper == null)
                {
                    return;
                }
                
                m_PlatformWrapper.updateRoleInfo(serverName, roleName, serverId,
                        gameRoleID, gameUserBalance, vipLevel,
                        gameUserLevel,partyName, creatTime, partyId,  infoType);

            }
            catch (System.Exception e)
            {

            }
        
        }



        /// <summary>
        /// 开始退出渠道应用，如奇游等登录界面
        /// </summary>
        public static void StartLogout()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.startLogout();

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 开始退出应用，如奇游SDK更新透明度为0，使webview销毁 	
        /// </summary>
        public static void OnBackToLoginEnd()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.onBackToLoginEnd();

            }
            catch (Exception e)
            {

            }
        }
        //------------------------------绑定

        public static void ShowSwitchAndBindDialog()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.showSwitchAndBindDialog();

            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
       
        //------------------------------

        public static void ShowTransferCustomDialog(string roleID, string level)
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.showTransferCustomDialog(roleID, level);

            }
            catch (Exception e)
            {
                Debug.Log(string.Format("### ShowTransferCustomDialog roleID:{0} level:{1}  {2}", roleID, level, e));
            }
        }


        public static void ReqPaymentGoodsList()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.reqPaymentGoodsList();

            }
            catch (System.Exception e)
            {

            }
        }
        public static void StartPaymentWithGoodInfo(BGPayGoodInfo goodInfo)
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }
                if (goodInfo == null)
                {
                    return;
                }
                m_PlatformWrapper.startPaymentWithGoodInfo(goodInfo);

            }
            catch (System.Exception e)
            {
                Debug.LogErrorFormat("pay [Error]:Exception:{0}\n{1}", e.Message, e.StackTrace);
            }
        }
       

        /// <summary>
        /// 进入用户中心，如奇游等单机渠道
        /// </summary>
        public static void EnterUserCenter()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.enterUserCenter();

            }
            catch (Exception e)
            {

            }
        }

        public static void ShowCallCenter()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.showCallCenter();

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 进入论坛
        /// </summary>
        public static void EnterBBS()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.enterBBS();

            }
            catch (Exception e)
            {

            }
        }

    public static void onFinishLoaded(long duration)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onFinishLoaded(duration);

        }
        catch (Exception e)
        {

        }
    }
    public static void onActivate()
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onActivate();

        }
        catch (Exception e)
        {

        }
    }
    public static void onEnterRegisterPage()
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onEnterRegisterPage();

        }
        catch (Exception e)
        {

        }
    }
    public static void onEnterLoginPage()
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onEnterLoginPage();

        }
        catch (Exception e)
        {

        }
    }
    public static void onLoginSuccess(string userId)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onLoginSuccess(userId);

        }
        catch (Exception e)
        {

        }
    }
    //------------------------------ Unity调用的应用自定义接口（这部分事件数据打给奇游，给奇游用于统计）------------------------------

    public static void onEnterBackground()
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onEnterBackground();

        }
        catch (Exception e)
        {

        }
    }

        /// <summary>
        /// 设置游戏账户信息，调用时机：在游戏账户信息返回后及修改时调用。请在10秒内调用一次。
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userName"></param>
        /// <param name="roleId"></param>
        /// <param name="roleName"></param>
        /// <param name="roleLevel"></param>
        /// <param name="gender"></param>
        /// <param name="age"></param>
        /// <param name="gameServer"></param>
        public static void setAccountInfo(string userId, string userName, string roleId, string roleName, int roleLevel, int gender, int age, string gameServer)
        {
            try
            {
                CacheRoleLevel = roleLevel.ToString();
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.setAccountInfo(userId, userName, roleId, roleName, roleLevel, gender, age, gameServer);

            }
            catch (Exception e)
            {

            }
        }

        public static void onEvent(string eventName, string dict)
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.onEvent(eventName, dict);

            }
            catch (Exception e)
            {

            }
        }

    /// <summary>
    /// 成就系统回调接口，游戏每次任务给予玩家成就时均需调用该方法，调用时机：游戏为玩家提供任务给予成就时调用
    /// 参数
    ///     missionId : 任务ID，可通过该参数来确定那个任务
    ///     state : 0表示任务开始，1表示任务完成，2表示任务失败
    /// </summary>
    /// <param name="missionId"></param>
    /// <param name="state"></param>
    public static void onMissionCallBack(string missionId, int state)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onMissionCallBack(missionId, state);

        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// 进入充值页面
    /// </summary>
    /// <param name="eventSource"></param>
    public static void onEnterChargePage(string eventSource)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onEnterChargePage(eventSource);

        }
        catch (Exception e)
        {

        }
    }
    /// <summary>
    /// chandleType : ios（1）、onestore（2）、googleplay（3）、galaxyApps（4）、other（5）
    /// </summary>
    /// <param name="orderId"></param>
    /// <param name="iapId"></param>
    /// <param name="currencyAmount"></param>
    /// <param name="currencyType"></param>
    /// <param name="virtualCurrencyAmount"></param>
    /// <param name="paymentType"></param>
    /// <param name="state"></param>
    public static void onChargeCallBack(string orderId, string iapId, int currencyAmount,
        string currencyType, double virtualCurrencyAmount, string paymentType, int state)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onChargeCallBack(orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType, state);

        }
        catch (Exception e)
        {

        }
    }
    public static void onReward(double virtualCurrencyAmount, string reason)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onReward(virtualCurrencyAmount, reason);

        }
        catch (Exception e)
        {

        }
    }
    public static void onPurchase(string item, int number, double price)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onPurchase(item, number, price);

        }
        catch (Exception e)
        {

        }
    }
    public static void onUse(string item, int number, double price)
    {
        try
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }

            m_PlatformWrapper.onUse(item, number, price);

        }
        catch (Exception e)
        {

        }
    }


    //------------------------------ 生命周期接口完善，可能使用到，黑盒注释，奇游目前暂时未处理生命周期均为空 ------------------------------
    public void onPause()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.onPause();

            }
            catch (Exception e)
            {

            }
        }
        public void onResume()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }

                m_PlatformWrapper.onResume();

            }
            catch (Exception e)
            {

            }
        }
        public void onDestroy()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return;
                }
                m_PlatformWrapper.onDestroy();

            }
            catch (Exception e)
            {

            }
        }

        public static int GetPlatformId()
        {
            try
            {
                if (m_PlatformWrapper == null || EnvUtils.IsCustomAccout())
                {
                    return -1;
                }

                return m_PlatformWrapper.getPlatformId();

            }
            catch (Exception e)
            {

            }

            return -1;
        }

        public static string getChannelData()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return string.Empty;
                }

                return m_PlatformWrapper.getChannelData();

            }
            catch (Exception e)
            {

            }

            return string.Empty;
        }

        public static string getGameId()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return string.Empty;
                }

                return m_PlatformWrapper.getGameId();

            }
            catch (Exception e)
            {

            }

            return string.Empty;
        }
        public static string getGameKey()
        {
            try
            {
                if (m_PlatformWrapper == null)
                {
                    return string.Empty;
                }

                return m_PlatformWrapper.getGameKey();

            }
            catch (Exception e)
            {

            }

            return string.Empty;
        }
        /// <summary>
        /// 获取设备唯一Id
        /// </summary>
        /// <returns></returns>
        public static void GetDeviceId()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (m_PlatformWrapper != null)
                {
                    m_PlatformWrapper.GetDeviceId();
                }

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (m_PlatformWrapper != null)
                {
                    GfxLogicBrige.Instance.DeviceId = m_PlatformWrapper.GetDeviceSN();

                    if (string.IsNullOrEmpty(GfxLogicBrige.Instance.DeviceId))
                    {
                        GfxLogicBrige.Instance.DeviceId = SystemInfo.deviceUniqueIdentifier;
                    }
                }
            }
            else
            {
                GfxLogicBrige.Instance.DeviceId = "";
            }
        }

        public static void GetChannelType()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (m_PlatformWrapper != null)
                {
                    m_PlatformWrapper.GetChannelType();
                }

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (m_PlatformWrapper != null)
                {
                    Debug.LogError("======GetChannelType=========" + m_PlatformWrapper.GetChannelType());
                    m_PlatformWrapper.GetChannelType();
                }
            }
            else
            {
                GfxLogicBrige.Instance.ChannelType = "";
            }
        }


        /// <summary>
        /// 获得设备终端类型
        /// </summary>
        /// <returns></returns>
        public static string GetDeviceVendor()
        {
            if (m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.GetDeviceVendor();
            }

            return string.Empty;
        }


        public static string GetSystemName()
        {
            string strSysName = "all";
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                strSysName = "IOS";

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                strSysName = "android";
            }
            return strSysName;
        }


        public static string GetGameName()
        {
            return "太古神王";
        }

        /// <summary>
        /// 获得平台的英文名
        /// </summary>
        /// <returns></returns>
        public static string GetPlatformEnName()
        {
            if (m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.GetPlatformEnName();
            }

            return string.Empty;
        }

        /// <summary>
        /// 获得平台的中文名
        /// </summary>
        /// <returns></returns>
        public static string GetPlatformCnName()
        {
            if (m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.GetPlatformCnName();
            }

            return string.Empty;
        }

        public static string GetChannelId()
        {
            if (null != m_PlatformWrapper)
            {
                var channelId = m_PlatformWrapper.GetChannelId();
                if (!string.IsNullOrEmpty(channelId))
                {
                    return channelId;
                }
                else
                {
#if UNITY_EDITOR
                    return "1024";
#endif

                    }
                    return "0";
                }
            return string.Empty;
        }

        /// <summary>
        /// 获取渠道下载地址,奇游的是渠道ID换取平台唯一ID,此处已经release，
        /// </summary>
        /// <returns></returns>
        public static string GetAppDownloadUrl()
        {
            return AppDownloadUrl;
        }

        /// <summary>
        /// 获得渠道名
        /// </summary>
        /// <returns></returns>
        public static string GetChannelName()
        {
            if (null != m_PlatformWrapper)
            {
                return m_PlatformWrapper.GetChannelName();
            }

            return string.Empty;
        }

        public static void BatchPaymentVerify()
        {
            if (null != m_PlatformWrapper)
            {
                m_PlatformWrapper.BatchPaymentVerify();
            }
        }

        public static void RemovePaymentRecord(string orderId)
        {
            if (null != m_PlatformWrapper)
            {
                m_PlatformWrapper.RemovePaymentRecord(orderId);
            }
        }

        public static string GetServerId()
        {
            return GfxLogicBrige.Instance.ServerId;
        }


        public static string GetServerName()
        {
            return GfxLogicBrige.Instance.ServerName;
        }

        //是否来自Y-SDK登录通道
        public static bool IsYSDKChannel()
        {
            if(m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.IsYSDKChannel();
            }

            return false;
        }

        public static void ysdkStartLogin(int platformId)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.YSDKStartLogin(platformId);
            }
        }

        public static void YSDKSetOrderId(string orderId)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.YSDKSetOrderId(orderId);
            }
        }

        public static void SetTradeInfo(string tradeInfo)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.SetTradeInfo(tradeInfo);
            }

        }

        public static int YSDKGetPlatformId()
        {
            if(m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.YSDKGetPlatformId();
            }

            return 0;

        }

        public static void GetIdfa()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (m_PlatformWrapper != null)
                {
                    m_PlatformWrapper.GetIdfa();
                }

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (m_PlatformWrapper != null)
                {
                    GfxLogicBrige.Instance.Idfa = m_PlatformWrapper.GetIdfa();
                }
            }
            else
            {
                GfxLogicBrige.Instance.Idfa = "";
            }

        }

        public static void GetUUIDInKeyChain()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (m_PlatformWrapper != null)
                {
                    m_PlatformWrapper.GetUUIDInKeyChain();
                }

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (m_PlatformWrapper != null)
                {
                    GfxLogicBrige.Instance.UUIDInKeyChain = m_PlatformWrapper.GetUUIDInKeyChain();
                }
            }
            else
            {
                GfxLogicBrige.Instance.UUIDInKeyChain = "";
            }

        }
        /// <summary>
        /// 获取设备唯一Id
        /// </summary>
        /// <returns></returns>
        public static void GetDeviceSN()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (m_PlatformWrapper != null)
                {
                    m_PlatformWrapper.GetDeviceSN();
                }

            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (m_PlatformWrapper != null)
                {
                    GfxLogicBrige.Instance.DeviceSN = m_PlatformWrapper.GetDeviceSN();

                    if (string.IsNullOrEmpty(GfxLogicBrige.Instance.DeviceSN))
                    {
                        GfxLogicBrige.Instance.DeviceSN = SystemInfo.deviceUniqueIdentifier;
                    }
                }
            }
            else
            {
                GfxLogicBrige.Instance.DeviceSN = "";
            }
        }

        public static string  GetPackageName()
        {
            if (m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.GetPackageName();
            }

            return "";
        }

        public static void YSDKPerformFeature(string type)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.YSDKPerformFeature(type);
            }

        }

        public static void RequestOppoVipInfo()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.RequestOppoVipInfo();
            }
        }

        public static bool IsFromOppoGameCenter()
        {
            if ( m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.IsFromOppoGameCenter();
            }
            return false;
        }

        public static void LaunchOppoGameCenter()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.LaunchOppoGameCenter();
            }

        }

        public static void LaunchOppoForum()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.LaunchOppoForum();
            }

        }

        public static void LaunchVivoForum()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.LaunchVivoForum();
            }
        }
        public static void ShowHudTips(string tips)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ShowHudTips(tips);
            }
        }

        public static void CloseHudTips()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.CloseHudTips();
            }
        }

        public static void SubmitGiftCode(string giftCode)
        {
        }
        public static void OnlineTimePrintPoint(int nHour)
        {
        }

        public static bool IsGames37GM99ByBundleId()
        {
            return false;
        }

         public static bool IsOneStoreByPacketName()
            {
            return false;
            }

        public static bool IsGames37KoreaByBundleId()
        {
            return false;
        }
        public static bool IsCJIosThaiByBundleId()
        {
            return false;
        }

         public static bool IsVietnamByBundleId()
        {
            return false;
        }

          public static bool IsVietnamLiteByBundleId()//beta
        {
            return false;
        }

        public static bool IsKoreaOneStoreByBundleId()
        {
            return false;
        }

          public static int GetKnbByMoneyForVietnam(int nRealMoney)
        {

            return nRealMoney / 200;
        }

        /// <summary>
        /// 国内SDK永久关闭
        /// </summary>
        /// <returns></returns>
        public static bool IsPermanetShutDownGuoNeiSDK()
        {
            return false;
        }
        /// <summary>
        /// 国内SDK临时关闭
        /// </summary>
        /// <returns></returns>
        public static bool IsTempShutDownGuoNeiIp()
        {
            return false;
        }
        /// <summary>
        /// 是否为ios native
        /// </summary>
        /// <returns></returns>
        public static bool IsNativeCJIosByBundleId()
        {
            if (Application.identifier == PKG_IOS_NATIVE_CJ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否为China Web 繁体中文版
        /// </summary>
        /// <returns></returns>
        public static bool IsMelraLorIosByBundleId()
        {
            if (EnvUtils.IsLYIxroVio() ||
                EnvUtils.IsLyVietnam() ||
                EnvUtils.IsLYKorea() || EnvUtils.IsMultiLang())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否为IxroVio Apple
        /// </summary>
        /// <returns></returns>
        public static bool IsIxroVioIosByBundleId()
        {
            if (EnvUtils.IsLYIxroVio())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否为U1Game Apple
        /// </summary>
        public static bool IsDalleRoIosByBundleId()
        {
            if (EnvUtils.IsDalleRo())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 是否为MiaoLe
        /// </summary>
        /// <returns></returns>
        public static bool IsPrisaZaIosByBundleId()
        {
            if (EnvUtils.IsPrisaZa())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否为X1极速存档版奇游
        /// </summary>
        /// <returns></returns>
        public static bool IsMLQuickIosByBundleId()
        {
            if (EnvUtils.IsMLQuick())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否为X1.1极速存档版奇游
        /// </summary>
        /// <returns></returns>
        public static bool IsMLQuickdot1ByBundleId()
        {
            if (EnvUtils.IsMLQuickDOT1())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否为China Apple繁体版
        /// </summary>
        /// <returns></returns>
        public static bool IsNativeTaiIosByBundleId()
        {
            if (Application.identifier == PKG_IOS_TChinese)
            {
                return true;
            }
            return false;
        }

        public static void RequestRealNameInfo()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.RequestRealNameInfo();
            }

        }

        public static bool IsEnglishAnyChannel()
        {
            return false;
        }
        /// <summary>
        /// 是否为IxviVex渠道
        /// </summary>
        /// <returns></returns>
        public static bool IsIxviVexAnyChannel()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if(string.IsNullOrEmpty(channelId))
                {
                    return false;
                }

                if(channelId == CHAN_ID_WS_TOUTIAO_5)
                {
                    return true;
                }

                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= IxvivexChannelIdBegin && channelInt <= IxvivexChannelIdEnd )
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 是否为头条渠道
        /// </summary>
        /// <returns></returns>
        public static bool IsTouTiaoPlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= ToutiaoChannelBegin && channelInt <= ToutiaoChanneEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsWhitePlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= WhiteChannelBegin && channelInt <= WhiteChanneEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsYYBPlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= YYBChannelBegin && channelInt <= YYBChanneEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsYingHePlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= YingHeChannelBegin && channelInt <= YingHeChannelEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsSpecialPlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= SpecialChannelBegin && channelInt <= SpecialChannelEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsApplePlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= AppleChannelBegin && channelInt <= AppleChannelEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        
        public static bool IsAndroidPlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= AndroidChannelBegin && channelInt <= AndroidChannelEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsJvhePlatform()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= JvHeChannelBegin && channelInt <= JvHeChannelEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsMarketPlatform()
        { 
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }
                int channelInt = 0;
                if (int.TryParse(channelId, out channelInt) && channelInt >= MarketChannelBegin && channelInt <= MarketChannelEnd)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        public static bool Is9SWeb()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }

                return channelId == CHAN_ID_TChinese9S;
            }
            return false;
        }

        public static bool IsMelraLor()
        {
            if (null != m_PlatformWrapper)
            {
                string channelId = m_PlatformWrapper.GetChannelId();

                if (string.IsNullOrEmpty(channelId))
                {
                    return false;
                }

                return channelId == CHAN_ID_MELRALOR;
            }
            return false;
        }

        public static bool IsCJIosEnglishByBundleId()
        {
            return false;
        }



        /// <summary>
        /// 显示联系客服
        /// </summary>
        public static void ShowUserCenter()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ShowUserCenter();
            }
        }

        /// <summary>
        /// 资源服务器访问
        /// </summary>
        /// <param name="url"></param>
        /// <param name="resourceId"></param>
        public static void ResourceServerVisit(string url, string resourceId)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ResourceServerVisit (url, resourceId);
            }
        }

        /// <summary>
        /// 渠道校验报告-应用程序内的PC版本
        /// </summary>
        /// <param name="version"></param>
        public static void AppVersionCheck(string version)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.AppVersionCheck(version);
            }
        }
        /// <summary>
        /// 资源服务器加载场景
        /// </summary>
        public static void ResourceLoading(string resourceId)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ResourceLoading(resourceId);
                bResourceLoading = true;
            }
        }
        /// <summary>
        /// 资源服务器版本更新开始
        /// </summary>
        /// <param name="resourceId"></param>
        public static void ResourceUpdateStart(string resourceId)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ResourceUpdateStart(resourceId);
                bResourceUpdateStart = true;
            }
        }

        /// <summary>
        /// 资源服务器版本更新
        /// </summary>
        /// <param name="resourceId"></param>
        public static void ResourceUpdate(string resourceId, string result, string failType)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ResourceUpdate(resourceId, result);
                if (EnvUtils.IsUnity_Editor() || EnvUtils.IsDEVELOPMENT_BUILD())
                {
                    Debug.Log("##资源升级结果## resourceId：：" + resourceId + "==result===" + result + "====failType===" + failType);
                }
            }
        }
        /// <summary>
        /// 游戏服列表
        /// </summary>
        /// <param name="daquId"></param>
        /// <param name="qufuId"></param>
        /// <param name="result"></param>
        public static void GameServerListed(string daquId, string qufuId, string result)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameServerListed (daquId, qufuId, result);
            }
        }

    /// <summary>
    /// 游戏服访问登录
    /// </summary>
    public static void GameServerLoggedin(string result)
    {
    }

    /// <summary>
    /// 自定义打点
    /// </summary>
    /// <param name="name"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void CustomizedEvent(string name, string key = "", string value = "")
    {
        if (m_PlatformWrapper == null)
        {
            return;
        }
    }

        public static void RoleLoggedin(string result)
        {
    if (m_PlatformWrapper == null)
    {
        return;
    }
        }

        public static void RoleCreated(string result)
        {
    if (m_PlatformWrapper == null)
    {
        return;
    }
        }
        
        //============2019年了版本需要给海外平台打点========//
        public static long getAvaliableStorageSize()
        {
            if (m_PlatformWrapper != null)
            {
                return m_PlatformWrapper.getAvaliableStorageSize();
            }

            return 0;
        }

        public static void SendGameInfoLog(string classifiedId, string classifiedName, string actId, string actName, string detail = "")
        {
            if (m_PlatformWrapper != null)
            {
                if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
                    Debug.Log("##打点## SendKoreaInfoLog:: " + classifiedId + "  "  + classifiedName +  " " + actId + " " + actName + " " + detail);
            }
        }
        /// <summary>
        /// 角色登录请求
        /// </summary>
        /// <param name="roleID"></param>
        /// <param name="serverID"></param>
        public static void RoleLoginRequested(string roleID, string serverID)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.RoleLoginRequested(roleID, serverID);
            }
        }
        

        #region 为了日韩TW版本打点新加
        /// <summary>
        /// 工会加入，该函数必须在 AppsFlyerUnityBinder::RoleLoggedin 前面调用
        /// </summary>
        public static void JoinUnion()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.JoinUnion();
            }
        }
        /// <summary>
        /// 任务触发
        /// </summary>
        /// <param name="desc">获取任务参数，需要有操作人ID + "||" + 获取的任务</param>
        public static void GameTaskMoveEvent(string desc)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameTaskMoveEvent(desc);
            }
        }
        /// <summary>
        /// 角色首冲
        /// </summary>
        public static void OnFirstPurchase()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.OnFirstPurchase();
            }
        }
        /// <param name="rold">AF-server-id对应的值</param>
        public static void GameUnionUserJoinedEventAndAfCustomerUserId(string rold)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameUnionUserJoinedEventAndAfCustomerUserId(rold);
            }
        }
        /// <param name="gameTaskStr">获取任务参数，需要有操作人ID + "||" + 获取的任务</param>
        /// <param name="rold">AF-server-id对应的值</param>
        public static void GameTaskMovedEvent(string gameTaskStr, string rold)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameTaskMovedEvent(gameTaskStr, rold);
            }
        }
        /// <summary>
        /// 角色升级
        /// </summary>
        /// <param name="level">角色等级</param>
        /// <param name="rold">AF-server-id对应的值</param>
        public static void GameLevelChangedEvent(string level, string rold)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameLevelChangedEvent(level, rold);
            }
        }
        /// <summary>
        /// 角色境界
        /// </summary>
        /// <param name="level">境界等级</param>
        /// <param name="rold"></param>
        public static void GameRealmLevelEvent(string level, string rold)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameRealmLevelEvent(level, rold);
            }
        }
        /// <summary>
        /// 角色职业
        /// </summary>
        /// <param name="jobName">角色职业</param>
        public static void GameChooseProfessionEvent(string jobName)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameChooseProfessionEvent(jobName);
            }
        }
        /// <summary>
        /// 角色vip等级改变
        /// </summary>
        /// <param name="vipLevel">角色VIP等级</param>
        public static void GameVIPLevelEvent(string vipLevel)
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.GameVIPLevelEvent(vipLevel);
            }
        }
         
         #endregion

        public static void requestPermission(string permission)
        {
            if (m_PlatformWrapper != null)
            {
                if (EnvUtils.IsDEVELOPMENT_BUILD())
                {
                    Debug.Log("### " + permission);
                }
                m_PlatformWrapper.requestPermission(permission);
            }
        }
        public static void InitProduct(string jsonStr)
        {
            if (m_PlatformWrapper != null)
            {
                if (EnvUtils.IsUnity_Editor() || EnvUtils.IsDEVELOPMENT_BUILD())
                {
                    Debug.Log("### " + jsonStr);
                }
                m_PlatformWrapper.InitProduct(jsonStr);
                
            }

        }
        public static void ShowQuestion()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.ShowQuestion();
            }
        }
        public static void getVerifyCodeCheck(string areaCode, string phone)
        {
            if (m_PlatformWrapper != null)
            {
                if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
                {
                    Debug.Log("### getVerifyCodeCheck areaCode:" + areaCode + " phone:" + phone);
                }
                m_PlatformWrapper.getVerifyCodeCheck(areaCode, phone);
            }

        }

        public static void getBindPhoneAccount(string areaCode, string phone, string smsCode)
        {
            if (m_PlatformWrapper != null)
            {
                if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
                {
                    Debug.Log("### getBindPhoneAccount areaCode:" + areaCode + " phone:" + phone);
                }
                m_PlatformWrapper.getBindPhoneAccount(areaCode, phone, smsCode);
            }

        }

        public static void getAreaCodeList()
        {
            if (m_PlatformWrapper != null)
            {
                if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
                {
                    Debug.Log("### getAreaCodeList");
                }
                m_PlatformWrapper.getAreaCodeList();
            }

        }

        public static void getBindCheck()
        {
            if (m_PlatformWrapper != null)
            {
                m_PlatformWrapper.getBindCheck();
            }
        }

        

        public static void OpenFBFanGroup()
        {
            Application.OpenURL("https://fans.example/group");
        }
        public static void OpenLineComunity()
        {
            Application.OpenURL("https://chat.example/community");
        }

        public static void RecordDot( string eventCode )
        {
            if( m_PlatformWrapper != null )
            {
                m_PlatformWrapper.RecordDot( eventCode );
            }
        }

        #region 打点部分


        private static JsonData jsonData = new JsonData();

        public static JsonData GetJsonData()
        {
            return jsonData;
        }

        /// <summary>
        /// 打点系统在主机端调用不到这里的平台包装器，所以只能在这里加一个函数包住这次调用
        /// </summary>
        /// <param name="jsonStr"></param>
        private static void GameEvent(string jsonStr)
        {
            if (!string.IsNullOrEmpty(jsonStr))
            {
#if (UNITY_IPHONE && !UNITY_EDITOR) || (UNITY_ANDROID && !UNITY_EDITOR)
                m_PlatformWrapper.getEventData(jsonStr);
#endif
            }
        }

        public static void GameEvent(JsonData jsonData)
        {
            GameEvent(jsonData.ToJson());
            jsonData.Clear();
        }
        #endregion

        /// <summary>
        /// 是否已经绑定SDK账号
        /// </summary>
        /// <returns></returns>
        public static bool IsSDKBind()
        {
            if (m_PlatformWrapper == null)
            {
                return false;
            }
            return m_PlatformWrapper.IsSDKBind();
        }
        /// <summary>
        /// 设置好评该游戏对话框监听器
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="roleId"></param>
        public static void SetFiveStarDialogListener(string roleId, string serverId)
        {
            if (m_PlatformWrapper == null)
            {
                return;
            }
            m_PlatformWrapper.SetFiveStarDialogListener(roleId, serverId);
        }
    
}
