// The start: does Unity's part and no more. It builds the boot scene, runs the frame loop and reads
// the device from standard input, one command a line: tap X Y, click PATH, wait SECONDS, show, quit.
// Any argument turns AppConfig.USE_SDK off.
using System;
using System.Linq;
using System.Text;
using QFramework;
using SDATA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        AppConfig.USE_SDK = args.Length == 0;
        Boot();
        string line;
        while (!Player.HasQuit && (line = Console.ReadLine()) != null && Run(line))
        {
        }

        End();
    }

    /// <summary>A new start: the boot scene with InitGame, ScreenClick and DataUtil on one object, an
    /// EventSystem, and a Reporter with ReporterGUI; then the first frame.</summary>
    public static void Boot()
    {
        Player.Reset();
        GameArchitecture.Interface.Deinit();
        var game = new GameObject("Game");
        game.AddComponent<InitGame>();
        game.AddComponent<ScreenClick>();
        game.AddComponent<DataUtil>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var reporter = new GameObject("Reporter");
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();
        Player.Step();
    }

    /// <summary>When the player ends, the scene is destroyed.</summary>
    public static void End() => Player.DestroyAll();

    public static bool Run(string line)
    {
        var words = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap":
                Player.Tap(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "wait":
                Player.Wait(float.Parse(words[1]));
                break;
            case "show":
                Console.Write(Show());
                Player.DrawGUI();
                break;
            case "quit":
                return false;
            case null:
                break;
            default:
                Console.WriteLine("commands: tap X Y, click PATH, wait SECONDS, show, quit");
                break;
        }

        return true;
    }

    /// <summary>Presses the Button at path under the UI root, if it is active and enabled.</summary>
    public static bool Click(string path)
    {
        var button = UIKit.Root.transform.Find(path)?.GetComponent<Button>();
        if (button == null || !button.gameObject.activeInHierarchy || !button.enabled)
        {
            Console.WriteLine(button == null ? "no button at " + path : path + " cannot be pressed now");
            return false;
        }

        Player.Guard(button.onClick.Invoke);
        Player.Step();
        return true;
    }

    /// <summary>The active UI tree: each object's path, its text, its sprite's name, greyed or not.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        foreach (var t in UIKit.Root.GetComponentsInChildren<Transform>().Skip(1))
        {
            var path = t.gameObject.name;
            for (var p = t.parent; p != UIKit.Root.transform; p = p.parent) path = p.gameObject.name + "/" + path;
            text.Append(path);
            var label = t.GetComponent<Text>();
            if (label != null) text.Append(" \"" + label.text + "\"");
            var image = t.GetComponent<Image>();
            if (image != null && image.sprite != null) text.Append(" [" + image.sprite.name + "]");
            if (t.GetComponent<Graphic>() is Graphic g && g.color == Color.gray) text.Append(" (grey)");
            text.AppendLine();
        }

        return text.ToString();
    }
}
