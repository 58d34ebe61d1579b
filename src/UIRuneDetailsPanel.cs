/*
 * Detail panel for one rune. The static Open stores the rune id and the calling UIRunePanelShow in
 * static fields, then asks the UI manager to show the panel, so each Open replaces the rune being
 * shown. InitImp wires the buttons. UpdatePanel redraws the icon, and SetStateBtn chooses which
 * actions are visible from three facts: whether the rune is equipped, its star level and its
 * quality. Resolve, enhance, equip and take-off either send requests through runeAgent or open
 * another panel. Resolve and enhance hide this panel first.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 符文详细信息面板
/// </summary>
public class UIRuneDetailsPanel : UIPanelBase
{
    
    public UIRuneIcon m_runeIcon;
    [HideInInspector] public UIButton m_intensifyBtn;
    public UIItemEx m_intensifyEx;
    [HideInInspector] public UIButton m_equipBtn;
    public UIItemEx m_equipEx;
    public UIButton m_CloseBtn;
    public UIButton m_resolveBtn;
    public UIButton m_takeOffBtn;//卸下

    public GameObject m_yi_equip;//已装备
    public GameObject m_can_intensify;//可以强化

    /// <summary>
    /// Static because the static Open sets it before the panel is shown. UpdatePanel and every
    /// handler read it.
    /// </summary>
    private static string m_rune_id;

    private RuneNewData m_rune_data;
    /// <summary>
    /// Hole index from IsEquip, refreshed on each take-off click.
    /// </summary>
    private int m_isNestedPos;//查询装备的下标
    /// <summary>
    /// Calling rune panel kept from Open. Sure sets its m_IsFenJie flag before sending a resolve.
    /// </summary>
    private static UIRunePanelShow m_mian_panel;
    private static bool m_show_resovel = true;


    /// <summary>
    /// open符文详细界面
    /// </summary>
    /// <param name="rune_id"></param>
    /// <param name="panel"></param>
    public static void Open(string rune_id, UIRunePanelShow panel)
    {
        m_rune_id = rune_id;
        m_mian_panel = panel;
        Debug.Log("***打开符文详细面板*****");
        MainThread.instance.nguiManager.ShowPanel("RuneDetailPanel");
    }
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        m_rune_data = GameData.instance.summoner.runeNewData;

        m_resolveBtn.onClick.Set(OnClickResolveBtn);
        m_takeOffBtn.onClick.Set(OnClickTakeOffBtn);
        m_CloseBtn.onClick.Set(OnClickClose);
        m_intensifyEx.AddClick(OnClickIntensifyBtn);
        m_equipEx.AddClick(OnClickEquipBtn);

        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        m_runeIcon.SetInit(m_rune_id);
        SetStateBtn();

    }

    private void SetStateBtn()
    {
        // pos is the hole holding this rune, or -1 when it is not equipped. It decides equip
        // versus take-off, the enhance hint, and the resolve button versus the equipped marker.
        int pos = m_rune_data.IsEquip(m_rune_id);
        if (pos != -1)
        {
            m_equipEx.gameObject.SetActive(false);
            m_takeOffBtn.gameObject.SetActive(true);
        }
        else
        {
            m_equipEx.gameObject.SetActive(true);
            m_takeOffBtn.gameObject.SetActive(false);
            // The equip button shows state 0 when equipping is allowed and 1 otherwise.
            // OnClickEquipBtn still runs in both states and shows the reason for a refusal.
            if (SetActivty())
            {
                m_equipEx.SetState(0, true, true);
                
            }
            else
            {
                m_equipEx.SetState(1, true, true);
                
            }
        }

        // At five stars, enhancing is shown in state 1 and the enhance hint is hidden.
        if(IsHighest())
        {
            m_intensifyEx.SetState(1, true, true);
            m_can_intensify.gameObject.SetActive(false);
        }
        else
        {
            m_intensifyEx.SetState(0, true, true);
            // The enhance hint appears only for an equipped rune whose upgrade materials are
            // enough.
            if (RuneBoolUp.CheckInfoItemEnough(m_rune_id) && pos != -1)
            {
                
                m_can_intensify.gameObject.SetActive(true);
            }
            else
            {
                m_can_intensify.gameObject.SetActive(false);
            }
        }

        // Resolving is offered only for unequipped runes whose quality is not 13. An equipped rune
        // shows the equipped marker instead.
        if (pos == -1)
        {
            m_yi_equip.SetActive(false);
            if (IsHighQuality())
            {
                m_resolveBtn.gameObject.SetActive(false);
            }
            else
            {
                m_resolveBtn.gameObject.SetActive(true);
            }
            
        }
        else
        {
            m_resolveBtn.gameObject.SetActive(false);
            m_yi_equip.SetActive(true);
        }
       
    }
    /// <summary>
    /// 点击分解
    /// </summary>
    void OnClickResolveBtn()
    {
        int ququlity = ItemQualityLoad.GetQualityIDByItemId(m_rune_id);
        // Quality above 11, which is 12 or 13 in UIRuneIcon's labels, first asks for confirmation,
        // with Sure as the OK callback. Lower qualities resolve at once.
        if (ququlity > 11)
        {
            string str = string.Format(ClientCodeMessage.GetText("rune_detail"), MainThread.instance.itemManager.GetItemName(m_rune_id, false));
            string sure = StrUtil.GetStr("确定");
            //高级以上符文分解有tips提示
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(str, UIPanelHint.ComfirmType.OKAndCancel, Sure, sure);
        }
        else
        {
            Sure();
        }
        
    }

    void Sure()
    {
        // Hides the panel before sending. m_IsFenJie is set true here, while the batch resolve in
        // UIRuneHuaHun sets it false.
        this.gameObject.SetActive(false);
        List<string> list = new List<string>();
        list.Add(m_rune_id);
        m_mian_panel.m_IsFenJie = true;
        MainThread.instance.nguiManager.runeAgent.SendResolve(list);
    }

    void OnClickIntensifyBtn(UIItemEx ITEM)
    {
        // A five-star rune gets a hint instead of opening UIRuneIntensify.
        if (IsHighest())
        {
            ClientCodeMessage.DefaultHint("rune_hasMaxLevelStart_cantUp");
        }
        else
        {
            this.gameObject.SetActive(false);
            UIRuneIntensify.Open(m_rune_id, null);
        }

    }

    void OnClickEquipBtn(UIItemEx ITEM)
    {
        if (SetActivty())
        {
            // GetEmptyHole returning -1 is answered with the same no-hole hint as the branch
            // below.
            int id = m_rune_data.GetEmptyHole();
            if (id == -1)
            {
                ClientCodeMessage.DefaultHint("rune_no_hole_toEquip");
            }
            else
            {
                MainThread.instance.nguiManager.runeAgent.SendRuneOpenHold(id, m_rune_id, this);
            }
        }
        else if (!m_rune_data.HaveHold())
        {
            ClientCodeMessage.DefaultHint("rune_no_hole_toEquip");
        }
        else
        {
            ClientCodeMessage.DefaultHint("rune_equipSameRune_tips");
        }
    }

    void OnClickTakeOffBtn()
    {
        // The hole is queried again on each click, so only the current hole index is sent. Nothing
        // happens if the rune is no longer equipped.
        m_isNestedPos = m_rune_data.IsEquip(m_rune_id);
        if (m_isNestedPos != -1)
        {
            MainThread.instance.nguiManager.runeAgent.SendRuneOff(m_isNestedPos, this);
        }
    }

    void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 可不可以进行替换,返回false为不可替换
    /// </summary>
    /// <returns></returns>
    private bool SetActivty()
    {
        //判断是否有相同名称的
        if (m_rune_data.IsSameName(m_rune_id))
        {
            // The same-name check comes first, so a rune that IsSameName reports is refused even
            // when holes are free.
            return false;
        }
        //判断有没有空孔位
        if (!m_rune_data.HaveHold())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 是不是最高级
    /// </summary>
    /// <returns></returns>
    private bool IsHighest()
    {
        // Five is the top star level; RuneStar's result must equal it exactly.
        int star = m_rune_data.RuneStar(m_rune_id);
        if (star == 5)
        {
            return true;
        }
        return false;
    }

    bool IsHighQuality()
    {
        int quality = ItemQualityLoad.GetQualityIDByItemId(m_rune_id);
        // 13 is the quality that UIRuneIcon labels 终极 (ultimate).
        if (quality == 13)
        {
            return true;
        }
        return false;
    }


    public void CloseThis()
    {
        // Hides the object without calling ClosePanel. This panel is passed to runeAgent in
        // SendRuneOpenHold and SendRuneOff.
        this.gameObject.SetActive(false);
    }


}
