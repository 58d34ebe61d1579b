/*
 * Lets the player choose which unlocked heroes go into a fight and hands the choice back through
 * the caller's own context. Open passes a Cxt to the panel, and UpdatePanel builds one tile per
 * unlocked hero. Each click edits cxt.fightHeros in place and then ShowPicks repaints every tile's
 * state. OnOk closes the panel before calling onOk with that same Cxt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the heroes of a team: every unlocked hero is shown, the picked ones in state 1 in pick
/// order (the first is the lead). A click picks or drops a hero, up to maxCount; "ok" hands the
/// picks back in cxt.fightHeros (at least one is needed).
/// </summary>
public class UIPanelHeroSelect : UIPanelBase
{
    public class Cxt
    {
        public List<string> fightHeros = new List<string>();
        public Action<Cxt> onOk;
    }

    public UIItemExGroup m_heroGroup;
    public UIButton m_btnOk;
    public UIButton m_btnClose;
    public int maxCount = 3;

    private Cxt m_cxt;
    /// <summary>
    /// Kept parallel to the tiles of m_heroGroup: entry i is the hero shown by item i. OnClickHero
    /// relies on this to map a clicked item back to a hero id.
    /// </summary>
    private List<string> m_heroIds = new List<string>();

    public static void Open(Cxt cxt)
    {
        UIPanelBase.Show<UIPanelHeroSelect>(cxt, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        EventDelegate.Set(m_btnOk.onClick, OnOk);
        EventDelegate.Set(m_btnClose.onClick, ClosePanel);
    }

    public override void UpdatePanel(object parms)
    {
        // The caller's list is edited directly, so heroes already in fightHeros show as picked.
        // Ids in it that are not unlocked stay in the list and still count toward maxCount.
        m_cxt = parms as Cxt;
        if (m_cxt == null)
        {
            return;
        }
        m_heroIds.Clear();
        foreach (RoleData role in GameData.instance.summoner.roleDataList.Values)
        {
            if (!role.m_isLock)
                m_heroIds.Add(role.roleid);
        }
        m_heroGroup.SetGroupItemCount(m_heroIds.Count);
        for (int i = 0; i < m_heroIds.Count; i++)
        {
            UIItemEx item = m_heroGroup.GetItem(i);
            UISprite icon = item.GetComponentInChildren<UISprite>();
            RolePrototype prototype = RolePrototype.Get(m_heroIds[i]);
            if (icon != null && prototype != null)
                UIHelper.SetUISpriteAtlas(icon, prototype.icon);
            item.AddClick(OnClickHero, true);
        }
        ShowPicks();
    }

    void ShowPicks()
    {
        for (int i = 0; i < m_heroIds.Count; i++)
        {
            m_heroGroup.GetItem(i).SetState(m_cxt.fightHeros.Contains(m_heroIds[i]) ? 1 : 0, true, true);
        }
    }

    void OnClickHero(UIItemEx item)
    {
        int index = m_heroGroup.m_itemExList.IndexOf(item);
        if (index < 0 || index >= m_heroIds.Count)
            return;
        string heroId = m_heroIds[index];
        // A picked hero is removed from wherever it sits, so later picks move up one place.
        // Dropping the first pick makes the next one the lead.
        if (m_cxt.fightHeros.Contains(heroId))
        {
            m_cxt.fightHeros.Remove(heroId);
        }
        else if (m_cxt.fightHeros.Count < maxCount)
        {
            m_cxt.fightHeros.Add(heroId);
        }
        else
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("上阵英雄已满"));
            return;
        }
        ShowPicks();
    }

    void OnOk()
    {
        if (m_cxt.fightHeros.Count == 0)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请选择上阵英雄"));
            return;
        }
        // The context is read into a local first, and onOk runs only after the panel has been
        // closed.
        Cxt cxt = m_cxt;
        ClosePanel();
        if (cxt.onOk != null)
            cxt.onOk(cxt);
    }
}
