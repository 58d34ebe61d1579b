using UnityEngine;

/// <summary>
/// The goblin merchant of the encounters (prefab qiyuShop): his goods (the shop encounters), each
/// bought once; a bought one shows sold out, one past its time shows timed out. The agent shows it
/// again when a purchase is answered.
/// </summary>
public class UIPanelQiyuShop : UIPanelBase
{
    public UIQiyuShopItem[] shopItems;
    public UILabel endTime;
    public UIButton btnClose;

    // The agent's encounter type of the shop (0 hero, 1 shop, 2 coffer).
    const int ShopType = 1;

    QiyuAgent agent;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        agent = MainThread.instance.nguiManager.qiyuAgent;
        for (int i = 0; i < shopItems.Length; i++)
        {
            shopItems[i].Init();
        }
        if (btnClose != null)
            btnClose.onClick.Add(new EventDelegate(ClosePanel));
    }

    public override void UpdatePanel(object parms = null)
    {
        var goods = agent.info.earthAdventures;
        for (int i = 0; i < shopItems.Length; i++)
        {
            if (i >= goods.Count)
            {
                shopItems[i].gameObject.SetActive(false);
                continue;
            }
            QiyuItem item = goods[i];
            shopItems[i].gameObject.SetActive(true);
            shopItems[i].UpdateItem(item, OnBuy);
            if (item.bought)
                shopItems[i].SetSell();
            else if (agent.IsOverTime(item.time, ShopType))
                shopItems[i].SetTimeout();
        }
        if (!agent.IsHaveQiyuShop())
        {
            endTime.text = StrUtil.GetStr("已超时");
        }
        else
        {
            var left = agent.info.earthAventureTime.AddMinutes(QiyuConfig.eventTriggers[ShopType].downCount) - ServerTimeSynch.GetServerTime();
            endTime.text = StrUtil.GetStr("{0}分钟", (int)left.TotalMinutes);
        }
    }

    void OnBuy(UIQiyuShopItem shopItem)
    {
        if (agent.IsOverTime(shopItem.item.time, ShopType))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已经超时"));
            UpdatePanel();
            return;
        }
        agent.SendBuy(shopItem.item);
    }
}
