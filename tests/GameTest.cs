using System.Reflection;
using QFramework;
using SDATA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does and reads the screen as `show` does.</summary>
public abstract class GameTest
{
    private static readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

    /// <summary>What Debug.Log printed since the start.</summary>
    protected static readonly System.Collections.Generic.List<string> Logs = new System.Collections.Generic.List<string>();

    static GameTest() => Application.logMessageReceived += (message, trace, type) =>
    {
        (type == LogType.Error ? errors : Logs).Add(message);
    };

    /// <summary>What the scripts threw or logged as errors since the start.</summary>
    protected static void NoErrors() => Assert.Empty(errors);

    protected static void Start(bool sdk = false, bool net = true)
    {
        errors.Clear();
        Logs.Clear();
        AppConfig.USE_SDK = sdk;
        Application.internetReachability = net ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Host.Boot();
    }

    /// <summary>Puts back the tables' loader that ending the host released.</summary>
    protected static void RestoreTableLoader() =>
        typeof(DataUtil).GetField("mResLoader", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ResLoader.Allocate());

    protected static GameModel Model => GameArchitecture.Interface.GetModel<GameModel>();

    protected static void Send(ICommand command) => GameArchitecture.Interface.SendCommand(command);

    protected static void Wait(float seconds) => Host.Run("wait " + seconds);

    protected static void Click(string path) => Assert.True(Host.Click(path), "pressed " + path);

    protected static Transform Find(string path) => UIKit.Root.transform.Find(path);

    protected static bool Shown(string path) => Find(path)?.gameObject.activeInHierarchy == true;

    protected static string Text(string path) => Find(path).GetComponent<Text>().text;

    protected static string Sprite(string path) => Find(path).GetComponent<Image>().sprite.name;
}
