using UnityEngine;

/// <summary>
/// The goods panel opened from an item link in chat (parms: the item id): the item with the number
/// held, and a sell button opening the sell box (sellConfirmBos). Refresh shows the item again
/// after the bag changed; with none left the panel closes.
/// </summary>
public class UIWuPingInfmsPanel : UIPanelBase
{
    public static UIWuPingInfmsPanel instance;

    public UIItemIcon itemIcon;
    public UIButton button_sell;
    public UIButton button_close;
    public UIWuPingSellConfirm sellConfirmBos;

    private string nowItemId;

    protected override void InitImp(MainThread thread, object parms)
    {
        this.isLayerOne = false;
        this.mainThread = thread;
        mainThread.nguiManager.goodTipsAgent.InitGoodPanel(this);
        EventDelegate.Set(button_sell.onClick, OpenSell);
        EventDelegate.Set(button_close.onClick, ClosePanel);
    }

    public override void UpdatePanel(object parms)
    {
        if (parms is string)
        {
            nowItemId = (string)parms;
            sellConfirmBos.gameObject.SetActive(false);
            Refresh();
        }
    }

    public void Refresh()
    {
        if (string.IsNullOrEmpty(nowItemId))
        {
            return;
        }
        int haveNum = UIGetItemNum.GetitemNum(nowItemId);
        if (haveNum <= 0)
        {
            ClosePanel();
            return;
        }
        itemIcon.Init(nowItemId, StrUtil.GetStr("现有:{0}件", haveNum), false, ItemTipsType.ItemSmallTips, false);
    }

    void OpenSell()
    {
        sellConfirmBos.Open(nowItemId, UIGetItemNum.GetitemNum(nowItemId));
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
