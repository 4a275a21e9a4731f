/*
 * Boot behaviour: initializes ResKit and loads the common sprite atlas, then either opens the main
 * UI directly or, when AppConfig.USE_SDK is set, checks connectivity and starts the ByteDance SDK
 * behind a logo screen. With no network it shows a notice whose OK command quits the app and goes
 * no further. SDK setup logs the init result and assigns static real-name and anti-addiction
 * callbacks, two of which close the app. OnDestroy returns the resource loader to its cache.
 */
using ByteDance.Union;
using DG.Tweening;
using QFramework;
using QFramework.Example;
using Star.Evolve;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InitGame : MonoBehaviour
{
    /// <summary>
    /// Allocated per instance and recycled in OnDestroy.
    /// </summary>
    private ResLoader loader = ResLoader.Allocate();
    private LGAbsRealName _realName;
    public UnityEvent onAntiAddictionCallback = new UnityEvent();

    // Start is called before the first frame update
    void Start()
    {
        ResKit.Init();

        Singleton<AtlasManager>.Instance.LoadSpriteAtlas("commonatlas");

        if (AppConfig.USE_SDK)
        {
            if (!IsHaveNet())
            {
                Debug.Log("没有网,准备退出游戏");
                Singleton<WindowManager>.Instance.OpenUI<NoticeTips>(new NoticeTipsData()
                {
                    title = null,
                    type = 0,
                    content = "当前无网络连接,请检查网络后再试",
                    okCommand = new CMD_ExitGame()
                });
                // Returning skips the logo and SDK init, leaving only the notice, whose OK runs
                // CMD_ExitGame.
                return;
            }

            Singleton<WindowManager>.Instance.OpenUI<Logo>(UILevel.PopUI);
            InitSDK();
        }
        else
        {
            Singleton<WindowManager>.Instance.InitMainUI();
        }
    }

    //init  sdk
    private void InitSDK()
    {
        // Both init results are only logged; neither callback changes the game flow.
        ByteDance.Union.LGSDKCore.Init((lgInitSuccessInfo) =>
            {
                Debug.Log("初始化成功");

                Debug.Log(
                    $"deviceID = {lgInitSuccessInfo.DeviceID}--installID =  {lgInitSuccessInfo.InstallID}--ssID = {lgInitSuccessInfo.SsID}--userUniqueID={lgInitSuccessInfo.UserUniqueID}");
            },
            (errorCode, errorMessage) =>
            {
                Debug.Log("初始化失败");

                Debug.Log($"Init Fail errCode = {errorCode}, errMessage = {errorMessage}");
            });

        _realName = new ByteDance.Union.LGAndroidRealName();

        // 绑定防沉迷弹框确认按钮点击回调
        LGAbsRealName.AntiAddictionCallback = () =>
        {
            Debug.Log("绑定防沉迷回调,点击防沉迷弹框确认按钮时触发");
            CloseAPP();
        };
        LGAbsRealName.GlobalRealNameSuccessCallback = (isAdult, rewardInfo) =>
        {
            Debug.Log("绑定实名认证成功的回调");
        };
        LGAbsRealName.GlobalRealNameFailCallback = (i, s) =>
        {
            Debug.Log("绑定实名认证失败的回调");
            CloseAPP();
        };
    }


    /// <summary>
    /// Being static, it can be called without a reference to this component, as CMD_ExitGame does.
    /// </summary>
    public static void CloseAPP()
    {
        Debug.Log("退出游戏");
        Application.Quit();
    }

    public bool IsHaveNet()
    {
        // Only mobile data or LAN reachability counts as online; Unity reports the connection
        // type, not whether a server actually answers.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork: //移动网络
                Debug.Log("当前使用的是：移动网络！");
                return true;
            case
                NetworkReachability.ReachableViaLocalAreaNetwork: //wifi网络
                Debug.Log("当前使用的是：WiFi！");
                return true;
            case NetworkReachability.NotReachable: //没网
            default:
                Debug.Log("当前没有联网，请您先联网后再进行操作！");
                return false;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDestroy()
    {
        // Returns the loader to the pool, then drops the reference so it cannot be used after
        // destruction.
        loader.Recycle2Cache();
        loader = null;
        CodeHelper.OnDestroy();
    }
}
