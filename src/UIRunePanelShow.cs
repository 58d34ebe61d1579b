/*
 * Runs the main rune panel: hole slots on the left, the owned rune list on the right, the equipped
 * effects text, and buttons to the filter, resolve and chain panels. InitImp registers the panel
 * with the rune agent and wires the buttons; UpdatePanel reloads RuneNewData and rebuilds each
 * section. m_temp_list holds the list currently shown on the right, so later refreshes can redraw
 * it instead of reloading. The effect object and hole circles are shown when the open animation
 * ends and hidden by the close animation, and UpdatePanel turns the effect off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRunePanelShow : UIPanelBase
{
    public List<GameObject> m_rune_circle;
    public UIShowRuneDate m_show_text;
    public UIGrid m_item_grid;
    public UIScrollView scrollView;
    public UIButton m_shuaiXuan_btn;
    public UIButton m_resolve_btn;
    public UIPanel fxPanel_One;
    public UIPanel fxPanel_Two;
    public UIItemExGroup m_group;
    public GameObject m_rune_pref;
    public GameObject m_rune_right;
    public GameObject m_wei_zhuang;
    public GameObject m_zuo_go;
    public UIItemEx m_rune_with_ex;
    [HideInInspector]
    public RuneNewData m_rune_data;
    [HideInInspector]
    public List<UIRuneCirclePicture> m_listItem = new List<UIRuneCirclePicture>();
    /// <summary>
    /// Ids shown on the right; UpdateRunePanel, and UpDateRigtRune while m_IsFenJie is set, redraw
    /// from this list.
    /// </summary>
    [HideInInspector]
    public List<string> m_temp_list = new List<string>();
    /// <summary>
    /// Both flags are set true on each UpdatePanel and passed to the resolve and filter panels when
    /// they open.
    /// </summary>
    [HideInInspector]
    public bool m_updateHuaHun=false;
    [HideInInspector]
    public bool m_updateShuaiXuan = false;
    
    public GameObject m_fx;

    /// <summary>
    /// While true, UpDateRigtRune keeps the current right list instead of reloading all owned
    /// runes.
    /// </summary>
    [HideInInspector]
    public bool m_IsFenJie = false;
    [HideInInspector]
    public string m_rune_id=null;


    
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        mainThread.nguiManager.runeAgent.RegisterUI(this);
        EventDelegate.Add(m_shuaiXuan_btn.onClick, new EventDelegate.Callback(OnClickShuaiXuanBtn));
        EventDelegate.Add(m_resolve_btn.onClick,new EventDelegate.Callback(OnClickResolveBtn));
        m_rune_with_ex.AddClick(OnClickRuneWith);

        m_rune_data = GameData.instance.summoner.runeNewData;
        // Effects and circles start hidden; OnOpenAniEnd shows them.
        m_fx.SetActive(false);
        foreach (var item in m_rune_circle)
        {
            item.SetActive(false);
        }
    }

    public override void OnOpenAni()
    {
    }

    public override void OnOpenAniEnd()
    {
        m_fx.SetActive(true);
        foreach (var item in m_rune_circle)
        {
            item.SetActive(true);
        }
    }

    public override void OnCloseAni()
    {
       
        m_fx.SetActive(false);
        foreach (var item in m_rune_circle)
        {
            item.SetActive(false);
        }
    }
    public override void UpdatePanel(object parms)
    {
        // The prefab is the template copied into each circle, so the template itself is hidden.
        m_rune_pref.SetActive(false);
        m_rune_data = GameData.instance.summoner.runeNewData;
        foreach (var item in m_rune_circle)
        {
            item.SetActive(true);
        }
        m_updateHuaHun = true;
        m_updateShuaiXuan = true;
        UpdateCirclePicture();
        scrollView.ResetPosition();
        List<string> list_data = m_rune_data.m_have_rune(true);
        m_temp_list = m_rune_data.m_have_rune(true);
        UpdateRightCircle(list_data);
        SetText();

        m_fx.SetActive(false);

        //打开符文仪式按钮判断
        if (UIRuneInfoConfig.runeWithIsOpen > 0)
        {
            m_rune_with_ex.gameObject.SetActive(true);
            // Button state 1 once enough highest runes are owned, else 0: with a threshold of 5
            // and 3 owned it stays 0.
            if (m_rune_data.m_rune_highest_id_have.Count >= UIRuneInfoConfig.runeWitnOpenNum)
            {
                m_rune_with_ex.SetState(1);

            }
            else
            {
                m_rune_with_ex.SetState(0);
            }
           
        }
        else
        {
            m_rune_with_ex.gameObject.SetActive(false);
        }
        
    }

    public override void ClosePanel()
    {
        // Runs the main city flag check for the rune system before the base close.
        mainThread.nguiManager.mainCityAgent.CheckFlagLegacy(SystemManager.SystemEnum.rune, true);
        base.ClosePanel();
    }

    /// <summary>
    /// 符文更新
    /// </summary>
    public void UpdateRunePanel()
    {
        UpdateCirclePicture();
        UpdateRightCircle(m_temp_list);
        SetText();
    }

    /// <summary>
    /// 设置
    /// </summary>
    public void UpdateCirclePicture()
    {
        // Each circle is cleared and gets exactly one fresh copy. The first circle_lenth copies
        // get the matching hole id and the rest get null: with 6 circles and 4 holes, circles 4
        // and 5 get null.
        int circle_lenth = m_rune_data.m_rune_hole_id.Count;
        m_listItem.Clear();

        for (int i = 0; i < m_rune_circle.Count; i++)
        {
            //最开始清空
            UIHelper.ClearAllChildren(m_rune_circle[i].transform);
            GameObject go = NGUITools.AddChild(m_rune_circle[i], m_rune_pref);
            go.name = "rune_00";
            go.SetActive(true);
            go.transform.localPosition = new Vector3(0, 0, 0);
       
            if (i< circle_lenth)
            {
                //设置符文组件的初始化
                go.GetComponent<UIRuneCirclePicture>().Init(this,i,m_rune_data.m_rune_hole_id[i]);
            }
            else
            {
                //没有开启的操作
                go.GetComponent<UIRuneCirclePicture>().Init(this,i,null);
            }
            // m_listItem is rebuilt in circle order, so its index matches the circle and hole
            // index.
            m_listItem.Add(go.GetComponent<UIRuneCirclePicture>());
        }
    }

    /// <summary>
    /// 单个符文更换
    /// </summary>
    public void UpDateRigtRune()
    {
        if (m_IsFenJie)
        {
            // Keeps the current list and scroll position.
            UpdateRightCircle(m_temp_list);
        }
        else
        {
            // Otherwise the scroll is reset and the full owned list reloaded.
            scrollView.ResetPosition();
            m_temp_list = m_rune_data.m_have_rune(true);
            UpdateRightCircle(m_temp_list);
        }
       
    }


    /// <summary>
    /// 设置右侧符文列表
    /// </summary>
    /// <param name="list_id"></param>
    public void UpdateRightCircle(List<string> list_id)
    {
        // The group is resized to the list first, so an item exists for each index.
        m_group.SetGroupItemCount(list_id.Count);
        for (int i = 0; i < list_id.Count; i++)
        {
            UIItemRune item = m_group.GetItem<UIItemRune>(i);
            item.Init(list_id[i], this);
        }
    }

    /// <summary>
    /// 左侧配置列表
    /// </summary>
    private void SetText()
    {
        // Hole entries of "0" count as empty: ["12","0","7"] passes ["12","7"] to the text. A null
        // hole list or all-empty holes show m_wei_zhuang instead.
        List<string> list_rule_le = new List<string>();
        //如果没有配置
        if (m_rune_data.m_rune_hole_id == null)
        {
            m_wei_zhuang.SetActive(true);
            m_show_text.gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < m_rune_data.m_rune_hole_id.Count; i++)
            {
                if(m_rune_data.m_rune_hole_id[i] != "0")
                {
                    list_rule_le.Add(m_rune_data.m_rune_hole_id[i]);
                }
            }
            if (list_rule_le.Count <= 0)
            {
                m_wei_zhuang.SetActive(true);
                m_show_text.gameObject.SetActive(false);
                return;
            }
        }

        m_wei_zhuang.SetActive(false);
        m_show_text.gameObject.SetActive(true);
        m_show_text.SetData(list_rule_le);
    }

    public void PlayHold()
    {
        UIHelper.ShowUIEffect(fxPanel_Two, "fx_ui_fuwen_fuwenzhuangbei_1");
    }

    protected override void OnDispose()
    {
        
    }
    private void OnClickShuaiXuanBtn()
    {
        RuneShaiXuan.Open(m_updateShuaiXuan,this);
    }

    private void OnClickResolveBtn()
    {
        UIRuneHuaHun.OpenURLOnClick(this,m_updateHuaHun);
    }

    private void OnClickRuneWith(UIItemEx ex)
    {
        // Repeats the open check from UpdatePanel; when the feature is off the click does nothing.
        if (UIRuneInfoConfig.runeWithIsOpen > 0)
        {
            if (m_rune_data.m_rune_highest_id_have.Count >= UIRuneInfoConfig.runeWitnOpenNum)
            {
                UIRuneWithPanel.Open();
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(string.Format(ClientCodeMessage.GetText("rune_with_open"), UIRuneInfoConfig.runeWitnOpenNum));
            }
        }
        
    }




}
