/*
 * Shows one rune slot on the rune info panel and handles its clicks. Init takes the owning
 * UIRunePanelShow, the slot position and an optional rune id, registers the click handler and
 * picks one of four UIItemEx states: 0 equipped, 1 recommended and greyed, 2 unlockable, 3 locked.
 * An empty slot can be unlocked only at position 0, or when the previous slot in the panel's
 * m_listItem is in state 0 or 1. Slots must therefore be initialised in ascending order for that
 * check to read current states. Clicking state 0 opens the detail panel, and clicking state 2 asks
 * the player to pay for the hole.
 */
using UnityEngine;

/// <summary>
/// 在符文信息图上标示可以镶嵌的缺口(圆)
/// </summary>
public class UIRuneCirclePicture : MonoBehaviour
{
    /// <summary>
    /// Icon for the equipped rune; it is filled only in the equipped branch of UpdateGridState.
    /// </summary>
    public UIRuneIcon m_icon;
    /// <summary>
    /// 当前位置(0~4)
    /// </summary>
    [HideInInspector] public int m_current_postion;
    /// <summary>
    /// 符文数据
    /// </summary>
    RuneNewData m_runedata;
    /// <summary>
    /// 符文面板
    /// </summary>
    UIRunePanelShow m_panel_show;
    /// <summary>
    /// 符文控件状态
    /// </summary>
    public UIItemEx m_itemEx;
    /// <summary>
    /// Panel passed to UIHelper.ShowUIEffect by each of the three Play*Fx methods.
    /// </summary>
    public UIPanel m_fx;
    /// <summary>
    ///  镶嵌符文的ID
    /// </summary>
    private string m_prop_id;

    //初始化
    public void Init(UIRunePanelShow runepanel, int pos, string propid = null)
    {
        m_prop_id = propid;
        m_panel_show = runepanel;
        m_current_postion = pos;
        // The rune data is taken from the owning panel, so the panel's m_rune_data must be set
        // before Init runs.
        m_runedata = runepanel.m_rune_data;
        m_itemEx.AddClick(OnClickIcon);
        UpdateGridState();

    }

    /// <summary>
    /// 更新状态
    /// </summary>
    private void UpdateGridState()
    {
        // IsEquip returning -1 means not equipped; any other value gives state 0. An id that is
        // not equipped and is not "0" matches no branch, and the state stays as it was.
        int count = m_runedata.IsEquip(m_prop_id);
        if (count != - 1)
        {
            m_itemEx.SetState(0, true, true);//绿:已经装备显示属性描述
            m_icon.SetInit(m_prop_id, 0, false);
        }
        else if (m_prop_id == "0")
        {
            // The id "0" marks a recommended slot. It gets state 1, which OnClickIcon ignores.
            m_itemEx.SetState(1, true, true);//红:推荐灰化
        }
        else if (m_prop_id == null)
        {
            if (m_current_postion == 0)
            {
                m_itemEx.SetState(2, true, true);//解锁:绿
            }
            else
            {
                // For example, position 3 reads m_listItem[2]. The hole is offered for purchase
                // only once the slot before it shows state 0 or 1.
                UIItemEx itemEx = m_panel_show.m_listItem[m_current_postion - 1].m_itemEx;
                if (itemEx.m_curState == 0 || itemEx.m_curState == 1)//已镶嵌符文
                {
                    m_itemEx.SetState(2, true, true);//解锁:绿
                }
                else
                {
                    m_itemEx.SetState(3, true, true);//上锁:红
                }
            }
        }
    }

    /// <summary>
    /// 点击图标
    /// </summary>
    /// <param name="item"></param>
    private void OnClickIcon(UIItemEx item)
    {
        if (m_itemEx.m_curState == 0)//绿:已经装备显示属性描述
        {
            // The recommended id "0" never opens details, even when the slot is in state 0.
            if (m_prop_id != "0")//符文id不为推荐的
            {
                UIRuneDetailsPanel.Open(m_prop_id, m_panel_show);
            }
        }
        else if (m_itemEx.m_curState == 1)//推荐灰化
        {
            return;
        }
        else if (m_itemEx.m_curState == 2)//解锁:绿
        {
            OnClickCanLock();
        }
        else if (m_itemEx.m_curState == 3)//上锁:红
        {

        }
    }
    /// <summary>
    /// 点击可以解锁
    /// </summary>
    void OnClickCanLock()
    {
        // Positions are zero-based here, but RuneOpenTable and SendOpenHole take one-based hole
        // numbers, so slot 0 asks about hole 1. A null cost id makes the click do nothing.
        string needID = RuneOpenTable.GetOpenNeedID(m_current_postion + 1);
        if (needID == null)
        {
            return;
        }
        Money money = MainThread.instance.itemManager.GetPrice(needID);
        // The prompt shows only the price's main currency, for both the amount and the name.
        string hinstr = StrUtil.GetStr("是否花费 [f1cf56]{0}{1}[-] 解锁该孔位", money.GetMainValueForShow(),Money.GetName(money.GetMainIdForShow()));

        NGUIManager.instance.hintPanel.ShowComfirm(hinstr, UIPanelHint.ComfirmType.OKAndCancel, () =>
        {
            // Funds are checked only after the player confirms. If they are short, a hint names
            // the missing currency and no request is sent.
            if (GameData.instance.summoner.money.IsEnough(money))
            {
                MainThread.instance.nguiManager.runeAgent.SendOpenHole(m_current_postion +1);
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("{0}不足", Money.GetName(money.GetMainIdForShow())), 0);
            }
        }, string.Empty);
        
        
    }
    /// <summary>
    /// 播放选中装备特效
    /// </summary>
    public void PlaySetInFx()
    {
        
        UIHelper.ShowUIEffect(m_fx, "fx_ui_fuwen_fuwenzhuangbei");
    }
    /// <summary>
    /// 播放解锁特效
    /// </summary>
    public void PlayOpenFx()
    {
        UIHelper.ShowUIEffect(m_fx, "fx_ui_fuwen_jiesuo");
    }
    /// <summary>
    /// 未解锁特效
    /// </summary>
    public void PlayWeiEffect()
    {
        UIHelper.ShowUIEffect(m_fx, "fx_ui_fuwen_weijiesuo");
    }
}
