/*
 * Top-level exchange panel. Open passes the shop code and close callback as an object array.
 * UpdatePanel accepts several parameter forms, turns each into a shop type, ad-last flag and close
 * callback, then sets the static nowShopCode read by the rows and requests shop data.
 * ShowShopPanel shows the mystery view for type 5 and the normal view for all other types, then
 * inits it. ClosePanel animates the active view closed unless the ad-last path applies. DelayClose
 * then hides both views, clears the agent's screen data, closes the panel and calls onClose once.
 */
using System;
using UnityEngine;

/// <summary>
/// 兑换界面类
/// </summary>
public class UIDuiHuanPanel : UIPanelBase
{
    /// <summary>
    /// 普通商店界面
    /// </summary>
	public UIDuiHuanData duiHuanShopData;

    /// <summary>
    /// 神秘商店界面
    /// </summary>
    public UIDuiHuanData shenMiShopData;

    /// <summary>
    /// 与服务器通信类
    /// </summary>
    public UIDuiHuanAgent duihuanAgent;
    public Action onClose;

    /// <summary>
    /// Static and set on every UpdatePanel; item rows read it to choose tips, compose and exchange
    /// behaviour.
    /// </summary>
    public static ShopCode nowShopCode;
    bool isAdLastPanel;
    /// <summary>
    /// True while a close animation runs, so a second ClosePanel call returns at once.
    /// </summary>
    bool isPlayCloseAni = false;
    /// <summary>
    /// 打开兑换面板
    /// </summary>
    /// <param name="code">兑换类型</param>
    /// <param name="onClose">关闭回调</param>
    public static void Open(ShopCode code, Action onClose = null)
    {
        NGUIManager.instance.ShowPanel("UIDuiHuanPanel", new object[] { code, onClose });
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        this.mainThread = thread;
        isLayerOne = false;

        duihuanAgent = mainThread.nguiManager.duihuanAgent;
        // Links the shared agent to this panel; OnDispose unlinks it.
        duihuanAgent.InitPanel(this);
    }

    public override void UpdatePanel(object parms)
    {
        int shopType = 0;

        // Only DuiHuanData carries the ad-last flag and only an object array carries onClose.
        // Every other form clears a callback left from an earlier open. A string must parse as an
        // integer.
        if (parms is int)
        {
            shopType = (int)parms;
            isAdLastPanel = false;
            onClose = null;
        }
        else if (parms is string)
        {
            shopType = int.Parse((string)parms);
            isAdLastPanel = false;
            onClose = null;
        }
        else if (parms is ShopCode)
        {
            shopType = (int)parms;
            isAdLastPanel = false;
            onClose = null;
        }
        else if (parms is DuiHuanData)
        {
            DuiHuanData data = (DuiHuanData)parms;
            shopType = (int)data.shopType;
            isAdLastPanel = data.isAdlastPanel;
            onClose = null;
        }else if(parms is object[])
        {
            object[] pms = parms as object[];
            shopType = (int)pms[0];
            isAdLastPanel = false;
            onClose = (Action)(pms[1]);
        }

        // Set before the request so the rows built from the reply see the new shop code.
        nowShopCode = (ShopCode)shopType;
        Singleton<DuihuanNetMessage>.Instance.SendShopDataRequest(shopType);
    }
    /// <summary>
    /// 显示兑换商店界面
    /// </summary>
    /// <param name="nowInfo"></param>
    public void ShowShopPanel(ShopConvertInfo nowInfo)
    {
        if (nowInfo.type == 5)
        {
            // The mystery view plays its open animation only when it was hidden. The normal view
            // replays it on every call.
            var active = shenMiShopData.gameObject.activeSelf;
            if (!active )
            {
                shenMiShopData.gameObject.SetActive(true);
                NGUIManager.PlayOpenAni(shenMiShopData.gameObject);
            }
            shenMiShopData.Init(nowInfo);
        }
        else
        {
            var active = duiHuanShopData.gameObject.activeSelf;
            if (!active)
            {
                duiHuanShopData.gameObject.SetActive(true);
                NGUIManager.PlayOpenAni(duiHuanShopData.gameObject);
            }
            else
            {
                NGUIManager.PlayOpenAni(duiHuanShopData.gameObject);
            }
            duiHuanShopData.Init(nowInfo);
           
        }

    }

    protected override void OnDispose()
    {
        duihuanAgent.InitPanel(null);
    }

    public override void ClosePanel()
    {
        if (isPlayCloseAni)
            return;
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        CloseCheck();
        if (duiHuanShopData.gameObject.activeSelf)
        {
            // When the panel came with the ad-last flag and ActiveTheLastPanel returns true, it
            // closes with no animation.
            if (isAdLastPanel && UIPanelSkipDepthControl.ActiveTheLastPanel())
            {
                DelayClose();
            }
            else
            {

                isPlayCloseAni = true;
                NGUIManager.PlayOpenAni(duiHuanShopData.gameObject, "panel_ani_small_close");
                // The guard stays set until this callback clears it and finishes closing.
                OneHandle.Do(duiHuanShopData.gameObject, (p) =>
                {
                    isPlayCloseAni = false;
                    DelayClose();
                });
            }
        }
        else if (shenMiShopData.gameObject.activeSelf)
        {
            if (isAdLastPanel && UIPanelSkipDepthControl.ActiveTheLastPanel())
            {
                DelayClose();
            }
            else
            {

                isPlayCloseAni = true;
                NGUIManager.PlayOpenAni(shenMiShopData.gameObject, "panel_ani_small_close");
                OneHandle.Do(shenMiShopData.gameObject, (p) =>
                {
                    isPlayCloseAni = false;
                    DelayClose();
                });
            }
        }else
        {
            DelayClose();
        }
        // Runs at once, before any animated close has finished.
        UIDuiHuanNormalData.isStartAllState = false;

        // Leaving the FightSprit shop refreshes any soul views that are still active.
        if (UIDuiHuanPanel.nowShopCode == ShopCode.FightSprit)
        {
            if (SoulIllustrated.instance != null)
            {
                if (SoulIllustrated.instance.gameObject.activeSelf)
                {
                    SoulIllustrated.updateOnReopen();
                }
            }
            if (UIPanelSoul.instance != null)
            {
                if (UIPanelSoul.instance.gameObject.activeSelf)
                {
                    UIPanelSoul.updateOnReopen();
                }
            }
        }
    }

    public void DelayClose()
    {
        // Both views are hidden, whichever was shown.
        duiHuanShopData.gameObject.SetActive(false);
        shenMiShopData.gameObject.SetActive(false);
        duihuanAgent.screenData = null;
        ClosePanelImmediate();
        if (onClose != null)
        {
            onClose();
            // Cleared after the call so the callback fires only once.
            onClose = null;
        }
    }
}


/// <summary>
/// 兑换面板传入数据
/// </summary>
public class DuiHuanData
{
    /// <summary>
    /// When true and ActiveTheLastPanel succeeds, ClosePanel skips the close animation.
    /// </summary>
    public bool isAdlastPanel;
    public ShopCode shopType;

    public DuiHuanData(bool isAdlastPanel, ShopCode shopType)
    {
        this.isAdlastPanel = isAdlastPanel;
        this.shopType = shopType;
    }
}
