/*
 * Shows the player's timed hero encounters held by the Qiyu agent and lets the selected one be
 * recruited or let go. UpdatePanel hides tiles past the end of the list or past their time, marks
 * one visible tile as selected, and then ShowSel fills in the details for it. Clicking a tile only
 * moves m_sel and redraws. The two buttons send requests through the agent and leave the redraw to
 * it.
 */
using UnityEngine;

/// <summary>
/// The hero encounters (prefab qiyuFujiang): one tile a hero met (the hero encounters still in
/// time); the picked one shows its hero and recruit price, and can be recruited or let go. The
/// agent shows it again when either is answered.
/// </summary>
public class UIPanelQiyuFujiang : UIPanelBase
{
    public UIQiyuItem2[] heroItems;
    public UILabel heroName;
    public UISprite heroIcon;
    public UILabel price;
    public UILabel endTime;
    public UIButton btnRecruit;
    public UIButton btnAbandon;

    // The agent's encounter type of heroes (0 hero, 1 shop, 2 coffer).
    const int HeroType = 0;

    QiyuAgent agent;
    /// <summary>
    /// m_sel is a tile index and survives redraws. m_selItem is reset by each UpdatePanel and stays
    /// null when no tile is visible.
    /// </summary>
    int m_sel = 0;
    QiyuItem m_selItem;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        agent = MainThread.instance.nguiManager.qiyuAgent;
        for (int i = 0; i < heroItems.Length; i++)
        {
            heroItems[i].Init(OnSelect);
        }
        btnRecruit.onClick.Add(new EventDelegate(OnRecruit));
        btnAbandon.onClick.Add(new EventDelegate(OnAbandon));
    }

    public override void UpdatePanel(object parms = null)
    {
        var heroes = agent.info.heroAdventures;
        m_selItem = null;
        for (int i = 0; i < heroItems.Length; i++)
        {
            // A tile is hidden either because there is no encounter at its index or because the
            // agent reports the encounter as over time.
            if (i >= heroes.Count || agent.IsOverTime(heroes[i].time, HeroType))
            {
                heroItems[i].gameObject.SetActive(false);
                continue;
            }
            QiyuItem item = heroes[i];
            heroItems[i].gameObject.SetActive(true);
            RolePrototype role = RolePrototype.Get(item.cfg.roleId);
            heroItems[i].title.text = role != null ? role.name : string.Empty;
            if (role != null)
                UIHelper.SetUISpriteAtlas(heroItems[i].icon, role.icon);
            if (m_selItem == null || i == m_sel)
            {
                m_selItem = item;
                m_sel = i;
            }
        }
        for (int i = 0; i < heroItems.Length; i++)
        {
            if (heroItems[i].gameObject.activeSelf)
                heroItems[i].SetState(i == m_sel ? UIQiyuItem2.State.active : UIQiyuItem2.State.unactive);
        }
        ShowSel();
    }

    void ShowSel()
    {
        bool has = m_selItem != null;
        // With no selection, both buttons are disabled, and the handlers below also return early
        // on null.
        btnRecruit.isEnabled = has;
        btnAbandon.isEnabled = has;
        if (!has)
        {
            heroName.text = string.Empty;
            price.text = string.Empty;
            endTime.text = StrUtil.GetStr("已超时");
            return;
        }
        RolePrototype role = RolePrototype.Get(m_selItem.cfg.roleId);
        heroName.text = role != null ? role.name : string.Empty;
        if (role != null)
            UIHelper.SetUISpriteAtlas(heroIcon, role.icon);
        Money cost = MainThread.instance.itemManager.GetPrice(m_selItem.cfg.price);
        // The price shown is the amount of currency id 1, or the amount of id 0 when id 1 costs
        // nothing.
        price.text = (cost.GetById(1) != 0 ? cost.GetById(1) : cost.GetById(0)).ToString();
        // Time left is the encounter's time plus the hero trigger's countdown in minutes, minus
        // the server time. For example, an encounter at 10:00 with a 60-minute countdown shows 15
        // at 10:45; the int cast truncates partial minutes toward zero.
        var left = m_selItem.time.AddMinutes(QiyuConfig.eventTriggers[HeroType].downCount) - ServerTimeSynch.GetServerTime();
        endTime.text = StrUtil.GetStr("{0}分钟", (int)left.TotalMinutes);
    }

    void OnSelect(UIQiyuItem2 tile)
    {
        int index = System.Array.IndexOf(heroItems, tile);
        if (index < 0)
            return;
        m_sel = index;
        UpdatePanel();
    }

    void OnRecruit()
    {
        if (m_selItem == null)
            return;
        // Time is checked again on click because the encounter can expire while the panel is open.
        // The redraw then hides the expired tile.
        if (agent.IsOverTime(m_selItem.time, HeroType))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("已经超时"));
            UpdatePanel();
            return;
        }
        agent.SendRecruit(m_selItem);
    }

    void OnAbandon()
    {
        if (m_selItem == null)
            return;
        agent.SendAbandonHero(m_selItem);
    }
}
