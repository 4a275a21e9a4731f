using System.Globalization;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;

public static class CodeHelper
{
    private static ResLoader loader;

    /// <summary>
    /// A count for display: whole below 10000, then in 万 and 亿 with up to two decimals.
    /// </summary>
    public static string SetTextNumberPub(long count)
    {
        if (count < 10000)
        {
            return count.ToString();
        }

        if (count < 100000000)
        {
            return (count / 10000d).ToString("0.##", CultureInfo.InvariantCulture) + "万";
        }

        return (count / 100000000d).ToString("0.##", CultureInfo.InvariantCulture) + "亿";
    }

    /// <summary>
    /// A short tip above the panels, with the icon's sprite when one is given; it floats up and is
    /// destroyed.
    /// </summary>
    public static void SimpleTips(string text, string icon = null)
    {
        if (loader == null)
        {
            loader = ResLoader.Allocate();
        }

        GameObject tips = Object.Instantiate(loader.LoadSync<GameObject>("SimpleTips"));
        tips.transform.parent = UIKit.Root.PopUI;
        tips.LocalPosition(0, 0);
        tips.transform.Find("Text").GetComponent<Text>().text = text;
        var iconObj = tips.transform.Find("Icon").gameObject;
        iconObj.SetActive(icon != null);
        if (icon != null)
        {
            iconObj.GetComponent<Image>().sprite = Singleton<AtlasManager>.Instance.GetIcon(icon);
        }

        tips.transform.DOLocalMoveY(200, 1f).OnComplete(() =>
        {
            tips.DestroySelf();
        });
    }

    /// <summary>
    /// Greys every image of obj and its children, or restores them.
    /// </summary>
    public static void SetShader(GameObject obj, bool grey)
    {
        foreach (var image in obj.GetComponentsInChildren<Image>(true))
        {
            image.color = grey ? Color.gray : Color.white;
        }
    }

    public static void OnDestroy()
    {
        if (loader != null)
        {
            loader.Recycle2Cache();
            loader = null;
        }
    }
}
