/*
 * Batch-resolve panel. It groups the player's resolvable runes by quality, shows the count and
 * yield of each group, and lets the player toggle which groups to resolve. A rune counts only if
 * it is one-star, not equipped and not quality 13. Qualities 10, 11 and 12 fill the junior, middle
 * and high lists; any other quality adds to the total but to no list. UpdatePanel rebuilds the
 * lists, may reset the toggles, then refreshes counts, yields and bars. Confirming sends the ids
 * of every group in state 1 to runeAgent.SendResolve.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 符文化魂界面
/// </summary>
public class UIRuneHuaHun : UIPanelBase
{
    [HideInInspector] public UILabel m_num_lable;
    public UILabel m_junior_lable;//初级标签
    public UILabel m_middle_lable;//中级标签
    public UILabel m_high_lable;//高级标签
    /// <summary>
    /// Yield labels for the junior, middle and high groups, at indices 0 to 2.
    /// </summary>
    public List<UILabel> m_list_resolve;
    /// <summary>
    /// Bars for the same three groups, at indices 0 to 2.
    /// </summary>
    public List<UISprite> m_list_tiao;//条状数字
    /// <summary>
    /// 获得符文id的集合
    /// </summary>
    private List<string> m_junior_id = new List<string>();//初级id
    private List<string> m_middle_id = new List<string>();//中级
    private List<string> m_high_id = new List<string>();//高级
    /// <summary>
    /// Every resolvable rune, including any whose quality is outside 10 to 12.
    /// </summary>
    private List<string> m_all_id = new List<string>();//所有品级的id
    /// <summary>
    /// Size of m_all_id; UpDataTiao divides by it.
    /// </summary>
    private int m_sum_num;
    //初级控件
    public UIItemEx m_junior_btn;
    public UIItemEx m_middle_btn;
    public UIItemEx m_high_btn;
    public UIButton m_sure_btn;
    public UIButton m_cancel_btn;
    [HideInInspector] public List<bool> m_is_draw;//是否绘制 true默认不绘制，0

    /// <summary>
    /// When true, UpdatePanel clears the owner's m_updateHuaHun flag and resets the toggles.
    /// </summary>
    private static bool m_updata_this;
    private static UIRunePanelShow m_rune_panel;

    private RuneNewData m_rune_data;




    /// <summary>
    /// Stores the caller and the reset flag in statics before showing. updatathis defaults to true,
    /// so toggles reset unless a caller passes false.
    /// </summary>
    public static void OpenURLOnClick(UIRunePanelShow runeShow, bool updatathis = true)
    {
        m_updata_this = updatathis;
        m_rune_panel = runeShow;
        MainThread.instance.nguiManager.ShowPanel("RuneHuaHun");

    }
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        //初级
        m_junior_btn.AddClick(OnClickJunior);
        m_middle_btn.AddClick(OnClickMiddle);
        m_high_btn.AddClick(OnClickHigh);
        m_sure_btn.onClick.Set(SureClose);
        m_cancel_btn.onClick.Set(CancelClose);
        m_rune_data = GameData.instance.summoner.runeNewData;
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
        // The lists must be rebuilt before the labels, yields and bars read them.
        GetEveryRuneNum();
        if (m_updata_this)
        {
            m_rune_panel.m_updateHuaHun = false;
            ResetDraw();
        }
        UpdateEveryLable();
        UpdataResolveLableNum();
        UpDataTiao();

    }
    /// <summary>
    /// 重置默认绘制
    /// </summary>
    private void ResetDraw()
    {
        // Default selection is junior on (state 1) with middle and high off. ReDelRune treats
        // state 1 as selected.
        m_junior_btn.SetState(1,true,true);
        m_middle_btn.SetState(0, true, true);
        m_high_btn.SetState(0, true, true);
 
    }

    /// <summary>
    /// 更新各个等级拥有的符文数量
    /// </summary>
    private void UpdateEveryLable()
    {
        m_junior_lable.text = m_junior_id.Count.ToString();
        m_middle_lable.text = m_middle_id.Count.ToString();
        m_high_lable.text = m_high_id.Count.ToString();
    }

    private void UpdataResolveLableNum()
    {
        int num_junior = 0;
        int num_middle = 0;
        int num_high = 0;
        if (m_junior_id.Count <= 0)
        {
            num_junior = 0;
        }
        else
        {
            // Every rune in a group is assumed to yield the same as its first one. For example, 4
            // junior runes whose first yields 20 show 80.
            num_junior = (ResolveNum(m_junior_id[0], 1) * m_junior_id.Count);
        }
        if (m_middle_id.Count <= 0)
        {
            num_middle = 0;
        }
        else
        {
            num_middle = (ResolveNum(m_middle_id[0], 1) * m_middle_id.Count);
        }
        if (m_high_id.Count <= 0)
        {
            num_high = 0;
        }
        else
        {
            num_high = (ResolveNum(m_high_id[0], 1) * m_high_id.Count);
        }
        m_list_resolve[0].text = num_junior.ToString();
        m_list_resolve[1].text = num_middle.ToString();
        m_list_resolve[2].text = num_high.ToString();
    }
    /// <summary>
    /// Returns the count from the first well-formed "itemId|count" resolve entry for the quality
    /// and star, or 0 if none parses. Later entries are ignored.
    /// </summary>
    private int ResolveNum(string propid, int star)
    {
        int qulity = ItemQualityLoad.GetQualityIDByItemId(propid);
        RuneInfo info = RuneInfo.GetByTwoVariable(qulity, star);
        for (int i = 0; i < info.m_resolve_item.Length; i++)
        {
            string[] featureStrArray = info.m_resolve_item[i].Split('|');
            if (featureStrArray.Length == 2)
            {
                int count = 0;
                if (int.TryParse(featureStrArray[1], out count))
                {
                    return count;
                }
            }
        }
        return 0;
 
    }

    private void UpDataTiao()
    {
        // With no resolvable runes, every bar shows the minimum fill of 0.133.
        if (m_sum_num == 0)
        {
            for (int i = 0; i < m_list_tiao.Count; i++)
            {
                m_list_tiao[i].fillAmount = 0.133f;
            }

        }
        else
        {
            // The fill maps a group's share onto 0.133 to 1.0. For example, 3 of 12 runes gives
            // 0.25*0.867+0.133, about 0.35.
            m_list_tiao[0].fillAmount = (m_junior_id.Count / (float)m_sum_num) * 0.867f + 0.133f;
            m_list_tiao[1].fillAmount = (m_middle_id.Count / (float)m_sum_num) * 0.867f + 0.133f;
            m_list_tiao[2].fillAmount = (m_high_id.Count / (float)m_sum_num) * 0.867f + 0.133f;
        }
        
    }

    private void UpdateLable(int num)
    {
        m_num_lable.text = num.ToString();
    }

    void OnClickJunior(UIItemEx ITEM)
    {
        // Toggles between 0 and 1; any non-zero state becomes 0.
        ITEM.SetState(ITEM.m_curState == 0? 1: 0, true, true);
    }
    void OnClickMiddle(UIItemEx ITEM)
    {
        ITEM.SetState(ITEM.m_curState == 0 ? 1 : 0, true, true);
    }
    void OnClickHigh(UIItemEx ITEM)
    {
        ITEM.SetState(ITEM.m_curState == 0 ? 1 : 0, true, true);
    }
    /// <summary>
    /// 获得拥有的符文数量
    /// </summary>
    private void GetEveryRuneNum()
    {
        m_all_id.Clear();
        m_junior_id.Clear();
        m_middle_id.Clear();
        m_high_id.Clear();
        List<string> list = new List<string>();
        list = m_rune_data.m_rune_item_id;
        // A null id list leaves every group empty, but m_sum_num keeps its previous value.
        if(list == null)
        {
            return;
        }
        List<int> item_list = new List<int>();

        foreach (var item in list)
        {
            int qulity = ItemQualityLoad.GetQualityIDByItemId(item);
            int star = m_rune_data.RuneStar(item);
            // Only unequipped one-star runes whose quality is not 13 can be batch-resolved. An id
            // listed twice is counted twice.
            if (star == 1 && m_rune_data.IsEquip(item) == -1 && qulity != 13)
            {
                m_all_id.Add(item);
            }
            
        }
        m_sum_num = m_all_id.Count;
        foreach (var id in m_all_id)
        {
            int quality = ItemQualityLoad.GetQualityIDByItemId(id);
            if (quality == 10)
            {
                m_junior_id.Add(id);
                continue;
            }
            else if (quality == 11)
            {
                m_middle_id.Add(id);
                continue;
            }
            else if (quality == 12)
            {
                m_high_id.Add(id);
                continue;
            }

        }
    }

    void SureClose()
    {
        // An empty selection only shows a hint. Either way the panel hides afterwards, and
        // m_IsFenJie is set false before sending.
        List<string> list = ReDelRune();
        if (list.Count == 0)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前没有可分解的符文"), 0);
        }
        else
        {
            m_rune_panel.m_IsFenJie = false;
            MainThread.instance.nguiManager.runeAgent.SendResolve(ReDelRune());
        }
        this.gameObject.SetActive(false);
    }
    void CancelClose()
    {
        this.gameObject.SetActive(false);
    }

    private List<string> ReDelRune()
    {
        List<string> list = new List<string>();
        list.Clear();
        // Groups are appended junior, then middle, then high; each keeps the order of the rune
        // data's id list.
        if (m_junior_btn.m_curState == 1)
        {
            for (int i = 0; i < m_junior_id.Count; i++)
            {
                list.Add(m_junior_id[i]);
            }
        }
        if (m_middle_btn.m_curState == 1)
        {
            for (int i = 0; i < m_middle_id.Count; i++)
            {
                list.Add(m_middle_id[i]);
            }
        }
        if (m_high_btn.m_curState == 1)
        {
            for (int i = 0; i < m_high_id.Count; i++)
            {
                list.Add(m_high_id[i]);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            Debug.Log("!!!!!!!!!!!!!!"+list[i]);
        }
        return list;
    }
}
