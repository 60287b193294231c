/*
 * Checks that ChanConnector passes each account, payment, report, screen and lifecycle request to
 * the Android SDK with the arguments it was given, and that on a desktop player it uses no SDK at
 * all. Each test first calls Join, which resets the shared static recorders and builds a new
 * connector. It then runs connector calls inside SdkCalls and compares the recorded calls, written
 * as text, with the expected list. Answers a test registers before Join are what the SDK returns
 * during Awake; answers set later change what the static checks return from then on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// ChanConnector as the Player joins it: the platform set first, then a fresh scene object whose Awake
// picks the platform wrapper. On Android the SDK is the Java bridge stand-in: its calls are recorded
// and it answers only what a test set.
public class ChanConnectorTests
{
    /// <summary>
    /// Each tuple becomes a canned SDK return value keyed by method name, so a test can answer
    /// calls made during Awake.
    /// </summary>
    static ChanConnector Join(RuntimePlatform platform, params (string method, object answer)[] answers)
    {
        Application.platform = platform;
        // The request log, answers and call log are static and live across tests. Clearing them
        // here stops one test's leftovers from changing the next one's Awake or assertions.
        Application.Requests.Clear();
        AndroidJavaObject.Answers.Clear();
        AndroidJavaObject.Calls.Clear();
        // A method listed twice keeps the later answer, because the dictionary indexer overwrites.
        foreach (var (method, answer) in answers)
            AndroidJavaObject.Answers[method] = answer;
        // AddComponent is the point where Awake runs, so the platform and answers must already be
        // set by this line.
        return new GameObject("ChanConnector").AddComponent<ChanConnector>();
    }

    // What the SDK was asked while the action ran, as "method(arg, ...)".
    static string[] SdkCalls(Action action)
    {
        AndroidJavaObject.Calls.Clear();
        action();
        // Arguments are joined through their string form, so a bool shows as "False" and a
        // JsonData shows as its JSON text, as the expected lists show.
        return AndroidJavaObject.Calls.Select(c => c.method + "(" + string.Join(", ", c.args) + ")").ToArray();
    }

    /// <summary>
    /// Keeps only the method name from "name(args)" by cutting at the first '(', for calls whose
    /// arguments a test does not compare.
    /// </summary>
    static string[] Methods(string[] calls)
    {
        return calls.Select(c => c.Substring(0, c.IndexOf('('))).ToArray();
    }

    [Fact]
    public void StartOnPcUsesNoSdkAndConfiguresBugly()
    {
        var log = new List<string>();
        Application.LogCallback onLog = (text, stackTrace, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        ChanConnector.s_IsLogined = false;
        BuglyAgent.ExceptionHandlerEnabled = false;
        BuglyAgent.Channel = null;
        // The device fields start as "old" so that the test can tell whether startup overwrites
        // them.
        var b = GfxLogicBrige.Instance;
        b.DeviceId = b.DeviceSN = b.Idfa = b.UUIDInKeyChain = b.ChannelType = "old";

        Join(RuntimePlatform.WindowsPlayer);
        // One engine frame lets the connector finish starting up, which includes the login flag,
        // the wrapper log lines and the Bugly setup checked below.
        Engine.Frame();
        Application.logMessageReceived -= onLog;

        Assert.True(ChanConnector.s_IsLogined);
        Assert.Contains("FakePlatformWrapper.initChannelSDK()", log);
        Assert.Contains("FakePlatformWrapper.checkAppUpdate()", log);
        Assert.Empty(AndroidJavaObject.Calls);
        Assert.True(BuglyAgent.ExceptionHandlerEnabled);
        // On a desktop player every device field is reset to an empty string, not left as it was.
        Assert.Equal(new[] { "", "", "", "", "" }, new[] { b.DeviceId, b.DeviceSN, b.Idfa, b.UUIDInKeyChain, b.ChannelType });
        Assert.Equal("0", BuglyAgent.Channel);
    }

    [Fact]
    public void StartOnAndroidTakesDeviceFieldsFromSdk()
    {
        // Join runs inside SdkCalls, so the calls recorded are the ones Awake and startup make.
        // The answers cover the serial, advertising id and keychain id.
        var calls = SdkCalls(() => Join(RuntimePlatform.Android, ("GetDeviceSN", "sn-1"), ("GetIdfa", "idfa-1"), ("GetUUIDInKeyChain", "uuid-1")));
        var b = GfxLogicBrige.Instance;
        // Only the first three calls are compared in order; later startup calls are only checked
        // for their class name.
        Assert.Equal(new[] { "setDebugMode(False)", "initChannelSDK()", "checkAppUpdate()" }, calls.Take(3));
        Assert.All(AndroidJavaObject.Calls, c => Assert.Equal("com.zysdk.BGSdkInterface", c.className));
        // DeviceId has no answer of its own and takes the same value as DeviceSN, which is why
        // "sn-1" appears twice.
        Assert.Equal(new[] { "sn-1", "sn-1", "idfa-1", "uuid-1" }, new[] { b.DeviceId, b.DeviceSN, b.Idfa, b.UUIDInKeyChain });

        // A second join with no answers shows the fallback: when the SDK gives no serial, both
        // DeviceId and DeviceSN take the engine's device identifier.
        Join(RuntimePlatform.Android);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, b.DeviceId);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, b.DeviceSN);
    }

    /// <summary>
    /// These checks take no arguments and each reads the channel id from the SDK when called. This
    /// lets one test run them all with no channel answer set.
    /// </summary>
    static readonly Func<bool>[] ChannelChecks =
    {
        ChanConnector.IsTouTiaoPlatform, ChanConnector.IsWhitePlatform, ChanConnector.IsYYBPlatform,
        ChanConnector.IsYingHePlatform, ChanConnector.IsSpecialPlatform, ChanConnector.IsApplePlatform,
        ChanConnector.IsAndroidPlatform, ChanConnector.IsJvhePlatform, ChanConnector.IsMarketPlatform,
        ChanConnector.IsIxviVexAnyChannel, ChanConnector.Is9SWeb, ChanConnector.IsMelraLor,
    };

    [Fact]
    public void ChannelChecksFollowTheSdkChannelIdAndBundleId()
    {
        Join(RuntimePlatform.Android);
        // With no GetChannelId answer registered, none of the channel checks report true.
        Assert.All(ChannelChecks, check => Assert.False(check()));

        // The channel answer is changed after Join, so the checks read it again on each call
        // rather than caching it at startup.
        AndroidJavaObject.Answers["GetChannelId"] = ChanConnector.CHAN_ID_TChinese9S;
        Assert.True(ChanConnector.Is9SWeb());
        Assert.False(ChanConnector.IsMelraLor());
        AndroidJavaObject.Answers["GetChannelId"] = ChanConnector.CHAN_ID_MELRALOR;
        Assert.True(ChanConnector.IsMelraLor());
        Assert.False(ChanConnector.Is9SWeb());
        AndroidJavaObject.Answers["GetChannelId"] = ChanConnector.CHAN_ID_WS_TOUTIAO_5;
        Assert.True(ChanConnector.IsIxviVexAnyChannel());

        // The bundle-id checks read Application.identifier, not the SDK, and each constant matches
        // only its own check.
        Application.identifier = ChanConnector.PKG_IOS_NATIVE_CJ;
        Assert.True(ChanConnector.IsNativeCJIosByBundleId());
        Assert.False(ChanConnector.IsNativeTaiIosByBundleId());
        Application.identifier = ChanConnector.PKG_IOS_TChinese;
        Assert.True(ChanConnector.IsNativeTaiIosByBundleId());
        Assert.False(ChanConnector.IsNativeCJIosByBundleId());
        // Application.identifier is static, so it is reset here to keep later tests from seeing an
        // iOS bundle id.
        Application.identifier = string.Empty;
    }

    [Theory]
    [InlineData(ChanConnector.ToutiaoChannelBegin, ChanConnector.ToutiaoChanneEnd, nameof(ChanConnector.IsTouTiaoPlatform))]
    [InlineData(ChanConnector.WhiteChannelBegin, ChanConnector.WhiteChanneEnd, nameof(ChanConnector.IsWhitePlatform))]
    [InlineData(ChanConnector.YYBChannelBegin, ChanConnector.YYBChanneEnd, nameof(ChanConnector.IsYYBPlatform))]
    [InlineData(ChanConnector.YingHeChannelBegin, ChanConnector.YingHeChannelEnd, nameof(ChanConnector.IsYingHePlatform))]
    [InlineData(ChanConnector.SpecialChannelBegin, ChanConnector.SpecialChannelEnd, nameof(ChanConnector.IsSpecialPlatform))]
    [InlineData(ChanConnector.AppleChannelBegin, ChanConnector.AppleChannelEnd, nameof(ChanConnector.IsApplePlatform))]
    [InlineData(ChanConnector.AndroidChannelBegin, ChanConnector.AndroidChannelEnd, nameof(ChanConnector.IsAndroidPlatform))]
    [InlineData(ChanConnector.JvHeChannelBegin, ChanConnector.JvHeChannelEnd, nameof(ChanConnector.IsJvhePlatform))]
    [InlineData(ChanConnector.MarketChannelBegin, ChanConnector.MarketChannelEnd, nameof(ChanConnector.IsMarketPlatform))]
    [InlineData(ChanConnector.IxvivexChannelIdBegin, ChanConnector.IxvivexChannelIdEnd, nameof(ChanConnector.IsIxviVexAnyChannel))]
    public void ChannelRangeHoldsFromBeginToEnd(int begin, int end, string check)
    {
        Join(RuntimePlatform.Android);
        // The check is bound to the static method by its name from InlineData, so one theory
        // covers every range.
        var inRange = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), typeof(ChanConnector), check);
        // Four ids per range: one below begin, begin, end, and one above end. This shows both
        // bounds are inclusive and nothing outside them counts.
        foreach (var (channelId, expected) in new[] { (begin - 1, false), (begin, true), (end, true), (end + 1, false) })
        {
            // The SDK reports the channel id as a string, so the number is given in text form.
            AndroidJavaObject.Answers["GetChannelId"] = channelId.ToString();
            Assert.True(expected == inRange(), check + " for " + channelId);
        }
    }

    [Fact]
    public void AccountCallsReachTheSdkWithTheirArguments()
    {
        Join(RuntimePlatform.Android);
        Assert.Equal(new[]
        {
            "startLogin()", "startLogout()", "onBackToLoginEnd()", "showSwitchAndBindDialog()", "YSDKStartLogin(2)",
            "getVerifyCodeCheck(86, 13800000000)", "getBindPhoneAccount(86, 13800000000, 1234)", "getAreaCodeList()", "getBindCheck()",
        }, SdkCalls(() =>
        {
            ChanConnector.StartLogin();
            ChanConnector.StartLogout();
            ChanConnector.OnBackToLoginEnd();
            ChanConnector.ShowSwitchAndBindDialog();
            ChanConnector.ysdkStartLogin(2);
            ChanConnector.getVerifyCodeCheck("86", "13800000000");
            ChanConnector.getBindPhoneAccount("86", "13800000000", "1234");
            ChanConnector.getAreaCodeList();
            ChanConnector.getBindCheck();
        }));
    }

    [Fact]
    public void PaymentRequestsReachTheSdkAsGiven()
    {
        Join(RuntimePlatform.Android);
        // Pay is expected to forward the order as compact JSON, keys in the order they were set:
        // {"goodId":"g1","price":6}.
        var order = new JsonData();
        order["goodId"] = "g1";
        order["price"] = 6;
        Assert.Equal(new[]
        {
            "pay({\"goodId\":\"g1\",\"price\":6})", "startPaymentWithGoodInfo({})", "reqPaymentGoodsList()", "BatchPaymentVerify()",
            "RemovePaymentRecord(o1)", "YSDKSetOrderId(o1)", "SetTradeInfo(t1)", "InitProduct([\"g1\"])",
        }, SdkCalls(() =>
        {
            ChanConnector.Pay(order);
            // A null goods info makes no SDK call at all. Only the empty object on the next line
            // yields "startPaymentWithGoodInfo({})".
            ChanConnector.StartPaymentWithGoodInfo(null);
            ChanConnector.StartPaymentWithGoodInfo(new BGPayGoodInfo());
            ChanConnector.ReqPaymentGoodsList();
            ChanConnector.BatchPaymentVerify();
            ChanConnector.RemovePaymentRecord("o1");
            ChanConnector.YSDKSetOrderId("o1");
            ChanConnector.SetTradeInfo("t1");
            ChanConnector.InitProduct("[\"g1\"]");
        }));
    }

    [Fact]
    public void RoleAndEventReportsReachTheSdk()
    {
        Join(RuntimePlatform.Android);
        // Both flags start false so the two Resource calls below can be shown to set them.
        ChanConnector.bResourceLoading = ChanConnector.bResourceUpdateStart = false;
        var gameEvent = new JsonData();
        gameEvent["event"] = "open";
        var calls = SdkCalls(() =>
        {
            // The seventh argument is the role level. It is kept in CacheRoleLevel as well as sent
            // on.
            ChanConnector.updateRoleInfo("s1", "hero", "1", "r1", "100", "2", "30", "guild", "t0", "u1", "levelUp");
            Assert.Equal("30", ChanConnector.CacheRoleLevel);
            // Here the level is the int 31, and CacheRoleLevel holds it as the string "31".
            ChanConnector.setAccountInfo("a1", "name", "r1", "hero", 31, 1, 20, "s1");
            Assert.Equal("31", ChanConnector.CacheRoleLevel);
            ChanConnector.onFinishLoaded(1500);
            ChanConnector.onActivate();
            ChanConnector.onEnterRegisterPage();
            ChanConnector.onEnterLoginPage();
            ChanConnector.onLoginSuccess("a1");
            ChanConnector.onEnterBackground();
            ChanConnector.onEvent("open", "{}");
            ChanConnector.onMissionCallBack("m1", 1);
            ChanConnector.onEnterChargePage("shop");
            ChanConnector.onChargeCallBack("o1", "iap1", 6, "CNY", 60, "other", 0);
            ChanConnector.onReward(10, "daily");
            ChanConnector.onPurchase("potion", 2, 5);
            ChanConnector.onUse("potion", 1, 5);
            ChanConnector.ResourceLoading("res1");
            ChanConnector.ResourceUpdateStart("res1");
            ChanConnector.ResourceUpdate("res1", "ok", "");
            ChanConnector.GameServerListed("d1", "q1", "ok");
            ChanConnector.RecordDot("dot1");
            ChanConnector.GameLevelChangedEvent("31", "r1");
            ChanConnector.GameVIPLevelEvent("3");
            ChanConnector.GameTaskMoveEvent("r1||t1");
            ChanConnector.GameTaskMovedEvent("r1||t1", "r1");
            ChanConnector.JoinUnion();
            ChanConnector.GameUnionUserJoinedEventAndAfCustomerUserId("r1");
            ChanConnector.GameEvent(gameEvent);
        });
        // Only the first two calls have their arguments compared; the rest are compared by method
        // name through Methods.
        Assert.Equal("updateRoleInfo(s1, hero, 1, r1, 100, 2, 30, guild, t0, u1, levelUp)", calls[0]);
        Assert.Equal("setAccountInfo(a1, name, r1, hero, 31, 1, 20, s1)", calls[1]);
        // The comparison is exact, so each report call makes exactly one SDK call, and GameEvent
        // makes none.
        Assert.Equal(new[]
        {
            "onFinishLoaded", "onActivate", "onEnterRegisterPage", "onEnterLoginPage", "onLoginSuccess", "onEnterBackground",
            "onEvent", "onMissionCallBack", "onEnterChargePage", "onChargeCallBack", "onReward", "onPurchase", "onUse",
            "ResourceLoading", "ResourceUpdateStart", "ResourceUpdate", "GameServerListed", "RecordDot",
            "GameLevelChangedEvent", "GameVIPLevelEvent", "GameTaskMoveEvent", "GameTaskMovedEvent",
            "JoinUnion", "GameUnionUserJoinedEventAndAfCustomerUserId",
        }, Methods(calls).Skip(2));
        // ResourceLoading and ResourceUpdateStart each set their flag besides calling the SDK.
        Assert.True(ChanConnector.bResourceLoading);
        Assert.True(ChanConnector.bResourceUpdateStart);
        // After GameEvent the JsonData it was given has no entries left.
        Assert.Equal(0, gameEvent.Count);
    }

    [Fact]
    public void DeviceAndAppInfoComeFromTheSdk()
    {
        Join(RuntimePlatform.Android, ("GetDeviceVendor", "vendor"), ("GetPlatformEnName", "en"), ("GetPlatformCnName", "cn"),
            ("GetChannelName", "channel"), ("getChannelData", "data"), ("getGameId", "g1"), ("getGameKey", "k1"),
            ("getPlatformId", 7), ("GetPackageName", "com.example.game"), ("getAvaliableStorageSize", 4096L));
        // Server id and name come from the logic bridge fields set here, not from the SDK.
        GfxLogicBrige.Instance.ServerName = "s1";
        GfxLogicBrige.Instance.ServerId = "1001";
        // GetSystemName needs no SDK answer: on Android it gives "android".
        Assert.Equal(new[] { "vendor", "android", "en", "cn", "channel", "data", "g1", "k1", "com.example.game", "1001", "s1" }, new[]
        {
            ChanConnector.GetDeviceVendor(), ChanConnector.GetSystemName(), ChanConnector.GetPlatformEnName(), ChanConnector.GetPlatformCnName(),
            ChanConnector.GetChannelName(), ChanConnector.getChannelData(), ChanConnector.getGameId(), ChanConnector.getGameKey(),
            ChanConnector.GetPackageName(), ChanConnector.GetServerId(), ChanConnector.GetServerName(),
        });
        // The game name is only required to be non-empty, since no answer was given for it.
        Assert.NotEmpty(ChanConnector.GetGameName());
        Assert.Equal(7, ChanConnector.GetPlatformId());
        Assert.Equal(4096L, ChanConnector.getAvaliableStorageSize());
        // A worked case of the conversion: 2000 gives 10.
        Assert.Equal(10, ChanConnector.GetKnbByMoneyForVietnam(2000));
    }

    [Fact]
    public void SdkScreensOpenAndCommunityLinksOpenTheirUrls()
    {
        Join(RuntimePlatform.Android);
        Assert.Equal(new[]
        {
            "showToolBar()", "hideToolBar()", "enterUserCenter()", "ShowUserCenter()", "showCallCenter()", "enterBBS()",
            "LaunchOppoForum()", "LaunchVivoForum()", "LaunchOppoGameCenter()", "ShowHudTips(loading)", "CloseHudTips()",
            "ShowQuestion()", "requestPermission(CAMERA)", "showTransferCustomDialog(r1, 30)", "SetFiveStarDialogListener(r1, s1)",
        }, SdkCalls(() =>
        {
            ChanConnector.ShowToolBar();
            ChanConnector.HideToolBar();
            ChanConnector.EnterUserCenter();
            ChanConnector.ShowUserCenter();
            ChanConnector.ShowCallCenter();
            ChanConnector.EnterBBS();
            ChanConnector.LaunchOppoForum();
            ChanConnector.LaunchVivoForum();
            ChanConnector.LaunchOppoGameCenter();
            ChanConnector.ShowHudTips("loading");
            ChanConnector.CloseHudTips();
            ChanConnector.ShowQuestion();
            ChanConnector.requestPermission("CAMERA");
            ChanConnector.ShowTransferCustomDialog("r1", "30");
            ChanConnector.SetFiveStarDialogListener("r1", "s1");
        }));
        // These two open their pages through Application.OpenURL, so they show up in
        // Application.Requests rather than in the SDK call log.
        ChanConnector.OpenFBFanGroup();
        ChanConnector.OpenLineComunity();
        Assert.Equal(new[] { "OpenURL https://fans.example/group", "OpenURL https://chat.example/community" }, Application.Requests);
    }

    [Fact]
    public void ExitAsksTheSdkOffIosAndTheSdkQuits()
    {
        Join(RuntimePlatform.Android);
        // ExitGame on Android only asks the SDK; it does not quit the application by itself.
        Assert.Equal(new[] { "exitGame()" }, SdkCalls(ChanConnector.ExitGame));
        Assert.Empty(Application.Requests);
        // The SDK's exit callback is the path that calls Application.Quit, which is recorded as
        // "Quit".
        ChanConnector.RealExitGameFromSDK();
        Assert.Equal(new[] { "Quit" }, Application.Requests);
    }

    [Fact]
    public void LifecycleReachesTheSdkAndUserIdReachesBugly()
    {
        var connector = Join(RuntimePlatform.Android);
        Assert.Equal(new[] { "onPause()", "onResume()", "onDestroy()", "releaseChannelSDK()" }, SdkCalls(() =>
        {
            connector.onPause();
            connector.onResume();
            connector.onDestroy();
            // ReleaseChannel is static, while the three lifecycle calls above are made on the
            // connector instance from Join.
            ChanConnector.ReleaseChannel();
        }));
        // The user id goes to BuglyAgent, not to the SDK.
        ChanConnector.SetUserId("u1");
        Assert.Equal("u1", BuglyAgent.UserId);
    }
}
