/*
 * Forwards each OpenUI overload to the UIKit.OpenPanel of the same arguments; InitMainUI opens the
 * Main panel on the Common level without data.
 */
using QFramework;
using Star.Evolve;

/// <summary>
/// Opens the panels through UIKit.
/// </summary>
public class WindowManager : Singleton<WindowManager>
{
    public void OpenUI<T>() where T : UIPanel
    {
        UIKit.OpenPanel<T>();
    }

    public void OpenUI<T>(IUIData data) where T : UIPanel
    {
        UIKit.OpenPanel<T>(data);
    }

    public void OpenUI<T>(UILevel level) where T : UIPanel
    {
        UIKit.OpenPanel<T>(level);
    }

    public void InitMainUI()
    {
        OpenUI<Main>();
    }
}
