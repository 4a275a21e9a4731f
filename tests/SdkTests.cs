/*
 * Checks SDK-enabled startup, the no-network path and the settings window. The SDK's results are
 * simulated by calling the static callbacks on LGAbsRealName, and quitting is read from
 * Player.HasQuit. The no-network run feeds Host.Main scripted console commands and reads what it
 * prints.
 */
using System;
using System.IO;
using ByteDance.Union;
using QFramework;
using UnityEngine;
using Xunit;

public class SdkTests : GameTest
{
    [Fact]
    public void TheSdkStartShowsTheLogoThenTheMainScreenAndItsCallbacksQuit()
    {
        Start(sdk: true);
        Assert.True(Shown("PopUI/Logo"));
        Assert.False(Shown("Common/Main"));
        Assert.Contains("初始化失败", Logs);
        // The logo is gone within 2.1 seconds and the main screen takes its place.
        Wait(2.1f);
        Assert.False(Shown("PopUI/Logo"));
        Assert.True(Shown("Common/Main"));
        Assert.False(Player.HasQuit);
        // A successful check keeps the game running; a failure, or the anti-addiction callback
        // after a fresh start, quits it.
        LGAbsRealName.GlobalRealNameSuccessCallback(true, null);
        Assert.False(Player.HasQuit);
        LGAbsRealName.GlobalRealNameFailCallback(1, "failed");
        Assert.True(Player.HasQuit);

        Start(sdk: true);
        LGAbsRealName.AntiAddictionCallback();
        Assert.True(Player.HasQuit);
        NoErrors();
    }

    [Fact]
    public void WithoutANetworkTheNoticeQuitsAndTheHostEnds()
    {
        // Host.Main boots by itself rather than through Start, so the network state is set here,
        // and the table loader released when it ends is restored in finally.
        Application.internetReachability = NetworkReachability.NotReachable;
        var console = Console.Out;
        var output = new StringWriter();
        // Three commands: show, press OK on the notice, and show again.
        Console.SetIn(new StringReader("show\nclick Common/NoticeTips/BtnOK\nshow\n"));
        Console.SetOut(output);
        try
        {
            Host.Main(new string[0]);
        }
        finally
        {
            Console.SetOut(console);
            RestoreTableLoader();
        }

        var shown = output.ToString();
        Assert.Contains("Common/NoticeTips/Content \"当前无网络连接,请检查网络后再试\"", shown);
        Assert.Contains("Common/NoticeTips/BtnOK", shown);
        Assert.DoesNotContain("TitleBg", shown);
        Assert.DoesNotContain("BtnYes", shown);
        Assert.DoesNotContain("PopUI/Logo", shown);
        Assert.Contains("退出游戏", shown);
        // The content appears once: after OK the notice is gone, so the second show doesn't list
        // it.
        Assert.Equal(1, shown.Split("Common/NoticeTips/Content").Length - 1);
        Assert.Empty(Player.Roots);
    }

    [Fact]
    public void SettingsTurnTheSoundOffAndOnAndOpenThePrivacyWindow()
    {
        Start();
        Click("Common/Main/head");
        const string setting = "Common/UI_Setting/";
        // One toggle switches sound, music and voice together and swaps which of the two buttons
        // is shown.
        Click(setting + "BtnOn");
        Assert.False(AudioKit.Settings.IsSoundOn.Value || AudioKit.Settings.IsMusicOn.Value || AudioKit.Settings.IsVoiceOn.Value);
        Assert.True(Shown(setting + "BtnOff") && !Shown(setting + "BtnOn"));
        Click(setting + "BtnOff");
        Assert.True(AudioKit.Settings.IsSoundOn.Value && AudioKit.Settings.IsMusicOn.Value && AudioKit.Settings.IsVoiceOn.Value);
        Assert.True(Shown(setting + "BtnOn") && !Shown(setting + "BtnOff"));
        Click(setting + "BtnSetting");
        Assert.Contains("LG SDK stand-in: the personal privacy settings window opened", Logs);
        Click(setting + "BtnClose");
        Assert.False(Shown("Common/UI_Setting"));
        NoErrors();
    }
}
