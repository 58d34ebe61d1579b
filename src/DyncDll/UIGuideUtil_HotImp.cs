using UnityEngine;

/// <summary>
/// Script of the guides' paths (hot-update script; UIGuideUtil_HotImp of the game forwards to it):
/// where a guided object stands on the main city's screen.
/// </summary>
public class UIGuideUtil_HotImp
{
    /// <summary>
    /// The scroll view the object stands in, or null.
    /// </summary>
    public static UIScrollView GetScrollView(Transform go)
    {
        return go == null ? null : NGUITools.FindInParents<UIScrollView>(go.gameObject);
    }

    public static bool IsOnScrollViewPath(string path)
    {
        GameObject go = GameObject.Find(path);
        return go != null && GetScrollView(go.transform) != null;
    }

    /// <summary>
    /// Whether the path leads into the main city's folding "plus" corner.
    /// </summary>
    public static bool IsPlusSysPath(string objPath)
    {
        UIPanelMainCity city = NGUIManager.instance.mainCityAgent.lastPanel;
        return city != null && city.tweenPlusObj != null && !string.IsNullOrEmpty(objPath)
            && objPath.Contains("/" + city.tweenPlusObj.name + "/");
    }

    /// <summary>
    /// A guide to the main city's own screen closes the screens open over it.
    /// </summary>
    public static void CheckAndCloseMainCityOtherPanel(string objPath)
    {
        UIPanelMainCity city = NGUIManager.instance.mainCityAgent.lastPanel;
        if (city != null && !string.IsNullOrEmpty(objPath) && objPath.StartsWith(city.gameObject.name + "/"))
        {
            CloseMainCityOtherPanel();
        }
    }

    public static void CloseMainCityOtherPanel()
    {
        NGUIManager.instance.CloseAllPanelExceptMain(false);
    }
}
