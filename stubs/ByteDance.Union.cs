// Stand-in for the LG SDK (ByteDance.Union): a sign-in, real-name and anti-addiction service that is
// not rebuilt. Init answers through its failure callback that no SDK service is here; the real-name
// callbacks are held and called by nothing but the SDK's own dialogs, which are not here; the privacy
// settings window only logs that it opened.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public class LGInitSuccessInfo
    {
        public string DeviceID, InstallID, SsID, UserUniqueID;
    }

    public static class LGSDKCore
    {
        public const int NoService = -1;

        public static void Init(Action<LGInitSuccessInfo> onSuccess, Action<int, string> onFail) =>
            onFail(NoService, "no SDK service here");
    }

    public abstract class LGAbsRealName
    {
        public static Action AntiAddictionCallback;
        public static Action<bool, string> GlobalRealNameSuccessCallback;
        public static Action<int, string> GlobalRealNameFailCallback;
    }

    public class LGAndroidRealName : LGAbsRealName
    {
    }

    /// <summary>The SDK's singleton.</summary>
    public class Singeton<T> where T : new()
    {
        private static T instance;
        public static T Instance => instance == null ? instance = new T() : instance;
    }
}

namespace ByteDance.Union.PersonalPrivacySetting
{
    public class LGPersonalPrivacySettingService
    {
        public void OpenPersonalPrivacySettingsWindow() => Debug.Log("LG SDK stand-in: the personal privacy settings window opened");
    }
}
