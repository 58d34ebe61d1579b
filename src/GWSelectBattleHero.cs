/*
 * Panel for picking the heroes one team sends to a stronghold slot. A roster of GWSelectHeroItem
 * entries is built from the update data, and a fixed row of GWSelectHeroIconItem slots holds the
 * chosen heroes. Clicking a roster entry moves its hero into the first empty slot, and clicking
 * the entry or its slot again empties that slot. The static state, Local and teamid are read on
 * update and confirm and are reset on close. Confirm sends the slotted hero ids to GuildWarMgr,
 * using the call that matches the current mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GW;

public class GWSelectBattleHero : UIPanelBase
{
    public enum State
    {
        Null,
        Add,
        Editor,
        Dekaron,
    }

    /// <summary>
    /// The requested mode; UpdatePanel copies it into currentState, and OnClosePanel sets it back
    /// to Null.
    /// </summary>
    public static State state = State.Null;

    [SerializeField]
    private GWSelectHeroItem StencilHeroItem;

    [SerializeField]
    private GWSelectHeroIconItem[] HeroIcons;

    [SerializeField]
    private UIButton SureButton;

    [SerializeField]
    private UIItemEx itemEx;

    [SerializeField]
    private UILabel battle;

    private UIGrid itemRoot;
    private List<GWSelectHeroItem> HeroItems = new List<GWSelectHeroItem>();

    public static GWSelectBattleHero instance { get; protected set; }

    /// <summary>
    /// GWSelectHeroItem.UpdateData also reads this to decide which roster entries show as selected;
    /// it is reset to 0 on close.
    /// </summary>
    public static int teamid = 0;

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Returns the first empty slot in array order, or null when every slot holds a hero.
    /// </summary>
    GWSelectHeroIconItem GetSetItem()
    {
        for (int i = 0; i < HeroIcons.Length; i++)
        {
            if (HeroIcons[i].state == GWSelectHeroIconItem.State.empty)
            {
                return HeroIcons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the active roster entry for this hero id; the entry's Relive acts only while it is
    /// reviving.
    /// </summary>
    public void Relive(string heroid)
    {
        GWSelectHeroItem item = GetHeroItemById(heroid);
        if (item != null)
        {
            item.Relive();
        }
    }

    /// <summary>
    /// Matches filled slots by GWHeroInfo reference, not by hero id.
    /// </summary>
    GWSelectHeroIconItem GetItemByData(GWHeroInfo info)
    {
        for (int i = 0; i < HeroIcons.Length; i++)
        {
            if (HeroIcons[i].state != GWSelectHeroIconItem.State.empty &&
                HeroIcons[i].heroInfo == info)
            {
                return HeroIcons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Only active entries count; pooled entries left inactive are skipped.
    /// </summary>
    GWSelectHeroItem GetHeroItemByData(GWHeroInfo info)
    {
        for (int i = 0; i < HeroItems.Count; i++)
        {
            if (HeroItems[i].gameObject.activeSelf &&
                HeroItems[i].HeroInfo == info)
            {
                return HeroItems[i];
            }
        }
        return null;
    }

    GWSelectHeroItem GetHeroItemById(string herlid)
    {
        for (int i = 0; i < HeroItems.Count; i++)
        {
            if (HeroItems[i].gameObject.activeSelf &&
                HeroItems[i].HeroInfo.heroid == herlid)
            {
                return HeroItems[i];
            }
        }
        return null;
    }

    public static Local Local { get; set; }
    public State currentState
    {
        get { return (State)itemEx.m_curState; }
        set { itemEx.SetState((int)value); }
    }


    /// <summary>
    /// Collects hero ids from filled slots in slot order and skips empty slots.
    /// </summary>
    List<string> GetCurrentHeroList()
    {
        List<string> result = new List<string>();
        for (int i = 0; i < HeroIcons.Length; i++)
        {
            if (HeroIcons[i].heroInfo != null)
            {
                result.Add(HeroIcons[i].heroInfo.heroid);
            }
        }
        return result;
    }

    /// <summary>
    /// Shows the sum of GetRoleCapacity over slotted heroes; a hero with no RoleData is logged and
    /// left out of the sum.
    /// </summary>
    void UpdateBattle()
    {
        List<string> selectList = GetCurrentHeroList();
        int vars = 0;
        for (int i = 0; i < selectList.Count; i++)
        {
            RoleData roledata = GameData.instance.summoner.GetRoleData(selectList[i]);
            if (roledata == null)
            {
                Debuger.ErrorLog("GWSelectBattleHero.UpdateBattle({0}) !",selectList[i]);
                continue;
            }
            vars += roledata.m_attriAgent.GetRoleCapacity();
        }
        battle.text = vars.ToString();
    }

    /// <summary>
    /// Refuses to send when no hero is slotted. Add passes team id -1, Editor passes the static
    /// teamid, Dekaron enters battle with it, and Null sends nothing.
    /// </summary>
    public void OnSureBtn()
    {
        List<string> selectList = GetCurrentHeroList();
        if (selectList.Count == 0)
        {
            ClientCodeMessage.DefaultHint("guildwar_2");
            return;
        }
        switch (currentState)
        {
            case State.Add:
                Singleton<GuildWarMgr>.Instance.SetHeroToLocal(Local, -1, selectList);
                break;

            case State.Editor:
                Singleton<GuildWarMgr>.Instance.SetHeroToLocal(Local, teamid, selectList);
                break;

            case State.Dekaron:
                Singleton<GuildWarMgr>.Instance.EnterBattle(Local, teamid, selectList);
                break;
        }
    }

    /// <summary>
    /// Runs before UpdatePanel. It sets instance, takes the roster grid from the stencil's parent,
    /// hides the stencil and wires the slot and confirm clicks.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        instance = this;

        itemRoot = StencilHeroItem.transform.parent.GetComponent<UIGrid>();
        StencilHeroItem.gameObject.SetActive(false);
        for (int i =0; i< HeroIcons.Length; i++)
        {
            HeroIcons[i].SetOnClick(OnClickHeroIcon);
        }
        EventDelegate.Add(SureButton.onClick, OnSureBtn);
    }

    /// <summary>
    /// Empties the clicked slot, returns the matching roster entry to normal and recomputes the
    /// total.
    /// </summary>
    void OnClickHeroIcon(GWSelectHeroIconItem item)
    {
        GWSelectHeroItem tempitem = GetHeroItemByData(item.heroInfo);
        if (tempitem != null)
        {
            tempitem.state = GWSelectHeroItem.State.normal;
        }
        item.UpdateData(null);
        UpdateBattle();
    }

    /// <summary>
    /// A normal entry goes into the first free slot, or shows a hint when every slot is full. A
    /// selected entry is taken out of its slot. Entries chosen elsewhere or still reviving only
    /// show a hint.
    /// </summary>
    void OnClickItem(GWSelectHeroItem item)
    {
        switch(item.state)
        {
            case GWSelectHeroItem.State.normal:
                GWSelectHeroIconItem cur = GetSetItem();
                if (cur != null)
                {
                    item.state = GWSelectHeroItem.State.selected;
                    cur.UpdateData(item.HeroInfo);
                    UpdateBattle();
                }
                else
                {
                    ClientCodeMessage.DefaultHint("guildwar_1");
                }
                break;
            case GWSelectHeroItem.State.selected:
                item.state = GWSelectHeroItem.State.normal;
                GWSelectHeroIconItem curitem = GetItemByData(item.HeroInfo); 
                if (curitem != null)
                {   
                    curitem.UpdateData(null);
                    UpdateBattle();
                }
                
                break;
            case GWSelectHeroItem.State.otherselected:
                ClientCodeMessage.DefaultHint("guildwar_3");
                break;
            case GWSelectHeroItem.State.reliving:
                ClientCodeMessage.DefaultHint("guildwar_4");
                break;
        }
    }

    /// <summary>
    /// Expects a GWSelectBattleData. It builds the roster and gathers heroes already placed on this
    /// team at this Local, then orders them by sortid and fills the slots from the left. For
    /// example, with 5 slots, 7 such heroes leave the last 2 without a slot, and 3 heroes leave 2
    /// slots emptied.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        if (parms == null)
        {
            return;
        }
        List<GWHeroInfo> selects = new List<GWHeroInfo>();
        GWSelectBattleData data = parms as GWSelectBattleData;
       
        
        UIHelper.SetItemDataList<GWSelectHeroItem, GWHeroInfo>(itemRoot.gameObject, itemRoot, StencilHeroItem, HeroItems, data.heroList,
            (item, info, index) =>
            {
                item.SetOnClick(OnClickItem);
                item.UpdateData(info, data.currentLocal);
                if (info.teamid == data.teamid && info.local.isSame(data.currentLocal))
                {
                    selects.Add(info);
                }
            }
           );
        selects.Sort((x, y) =>
        {
            return x.sortid.CompareTo(y.sortid);
        });
        var length = Mathf.Min(HeroIcons.Length, selects.Count);
        for (int i = 0; i < length; i++)
        {
            HeroIcons[i].UpdateData(selects[i]);
        }

        for (int i = length; i < HeroIcons.Length; i++)
        {
            HeroIcons[i].UpdateData(null);
        }
        currentState = state;

        //主动开启战斗又不是第一次攻占的时候开启
        if (data.selects != null&&data.selects.Count != 0)
        {
            //主动开启战斗又不是第一次攻占的时候开启
            for (int i = 0; i < HeroItems.Count; i++)
            {
                // Stops at the first inactive entry, so only the leading run of active entries is
                // preselected.
                if (!HeroItems[i].gameObject.activeSelf)
                {
                    break;
                }
                // Clicks into slots only the normal entries whose ids are listed in data.selects;
                // once the slots are full, each further click just shows the full hint.
                if (HeroItems[i].state == GWSelectHeroItem.State.normal && data.selects.Contains(HeroItems[i].HeroInfo.heroid))
                {
                    OnClickItem(HeroItems[i]);
                }
            }
        }
        UpdateBattle();
    }

    /// <summary>
    /// Clears the static inputs, so the next opening starts with state Null, no Local and team 0.
    /// </summary>
    public override void OnClosePanel()
    {
        state = State.Null;
        Local = null;
        teamid = 0;
    }
}
