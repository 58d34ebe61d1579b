/*
 * Static bookkeeping for panel teardown: a fixed set of shared atlas names, a per-name usage
 * count, and the OnInit and OnDestroy hooks that UIPanelBase calls on first show completion and on
 * dispose.
 */
using System.Collections.Generic;

/// <summary>
/// 界面销毁管理
/// </summary>
public class UIPanelDestroy
{
    static HashSet<string> CommonList = null;
    static UIPanelDestroy()
    {
        CommonList = new HashSet<string>();
        CommonList.Add("atlas_BigTexture");
        CommonList.Add("atlas_common");
        CommonList.Add("atlas_items");
        CommonList.Add("atlas_main");
        CommonList.Add("atlas_items");
    }

    public static Dictionary<string, int> UsedCount = new Dictionary<string, int>();

    static List<string> TmpList = new List<string>();

    public static void OnInit(UIPanelBase panel)
    {
    }
    public static void OnDestroy(UIPanelBase panel)
    {
    }
}
