/*
 * Shows the little-dragon ranking for one of five difficulty tabs. Selecting a tab clears
 * cacheDataList, sends a rank request through main_panel.littleDragonAgent and highlights that
 * tab. The agent's reply later calls InitMyselfRankData and InitRankData, which refill the cache
 * and bind it to a recycled item list. SetUp must set main_panel before Init or any tab is used.
 * Closing animates the panel out, returns to the entry panel and resets the highlight to the first
 * tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class LittleDragonRankPanel : MonoBehaviour {

    private UILittleDragonPanel main_panel;
    public UIButton cancle_button;
    public UILittleDragonMyselfRankData myselfRankData;
    /// <summary>
    /// Holds the rows of the latest reply. Each request clears it, because InitRankData only
    /// appends.
    /// </summary>
    private List<JSONObject> cacheDataList = new List<JSONObject>(); 
    public UIItemList itemList;
    public UIButton button_1;
    public UIButton button_2;
    public UIButton button_3;
    public UIButton button_4;
    public UIButton button_5;
    public UILabel button_label_1;
    public UILabel button_label_2;
    public UILabel button_label_3;
    public UILabel button_label_4;
    public UILabel button_label_5;

    public UIItemExGroup exGroup;

    private bool isPlayCloseAni;

	public void Init()
	{
        Difficulty_one();
        NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_small_open");
	}

    void Difficulty_one()
    {
        Difficulty_index(1);
    }

    void Difficulty_two()
    {
        Difficulty_index(2);
    }

    void Difficulty_three()
    {
        Difficulty_index(3);
    }

    /// <summary>
    /// Difficulty is 1-based for the server, but the tab list is 0-based, so difficulty 3
    /// highlights tab index 2.
    /// </summary>
    void Difficulty_index(int index)
    {
        cacheDataList.Clear();
        main_panel.littleDragonAgent.OnSendRankPanel(index);
        SetButtonGroupState(index -1);
    }

    /// <summary>
    /// Puts the chosen tab in state 1 and every other tab in state 0. An index outside the list
    /// leaves all tabs in state 0.
    /// </summary>
    void SetButtonGroupState(int index)
    {
        List<UIItemEx> list = exGroup.m_itemExList;
        for (int i = 0; i < list.Count; i++)
        {
            if(i == index)
            {
                list[i].SetState(1, true, true);
            }
            else
            {
                list[i].SetState(0, true, true);
            }
        }
    }

    public void InitRankData(JSONArray array)
    {
        for (int i = 0; i < array.Count(); i++)
        {
            cacheDataList.Add(array.getJSONObject(i));
        }
        // SetListByCycle reuses item objects and is given SetOneRankData as the binder that fills
        // each one from the cache.
        itemList.SetListByCycle<JSONObject>(cacheDataList, SetOneRankData);
        itemList.ResetPosition();

    }

    /// <summary>
    /// Skips items that lack a UILittleDragonRankData or whose real index falls outside the cache.
    /// Each bound object is renamed to its 1-based rank padded to three digits, so real index 11
    /// becomes "012".
    /// </summary>
    private void SetOneRankData(GameObject go, int wrapIndex, int realIndex)
    {
        UILittleDragonRankData cmp = go.GetComponent<UILittleDragonRankData>();
        if (cmp != null && realIndex >= 0 && realIndex < cacheDataList.Count)
        {
            go.name = string.Format("{0:D3}", realIndex + 1);
            cmp.Init(cacheDataList[realIndex]);
        }
    }


    public void InitMyselfRankData(JSONObject jsonObj)
    {
        myselfRankData.Init(jsonObj);
    }

	public void SetUp(UILittleDragonPanel main_panel)
	{
		this.main_panel = main_panel;
        EventDelegate.Set(cancle_button.onClick, ToMainPanel);
	}

    /// <summary>
    /// The isPlayCloseAni flag stops repeated taps from restarting the close animation until the
    /// OneHandle.Do callback clears it.
    /// </summary>
    void ToMainPanel()
    {
        if (isPlayCloseAni)
        {
            return;
        }
        isPlayCloseAni = true;
        NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_small_close");
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        OneHandle.Do(this.gameObject, (p) =>
        {
            isPlayCloseAni = false;
            ImplClose();
        });
    }
    void ImplClose()
    {
        main_panel.OptPanel(LittleDragonOptPanelType.RankPanel, LittleDragonOptPanelType.EntryPanel);
        // Resets the highlight to the first tab, which matches difficulty 1, the one Init
        // requests.
        SetButtonGroupState(0);
    }


    /// <summary>
    /// Binds the five tabs to difficulties 1 to 5 and labels each with its level range from
    /// UILittleDragonCfg. English puts the localized level word first: min 10 and max 20 gives
    /// "&lt;word&gt; 10-20". Other languages append it instead: "10-20&lt;word&gt;".
    /// </summary>
    void Awake()
    {
        EventDelegate.Set(button_1.onClick, Difficulty_one);
        EventDelegate.Set(button_2.onClick, Difficulty_two);
        EventDelegate.Set(button_3.onClick, Difficulty_three);
        EventDelegate.Set(button_4.onClick, delegate() {
            Difficulty_index(4);
        });
        EventDelegate.Set(button_5.onClick, delegate()
		{
			Difficulty_index(5);
		});

        LittleDragonDiffCfgData data1 = UILittleDragonCfg.GetDiff(1);
        LittleDragonDiffCfgData data2 = UILittleDragonCfg.GetDiff(2);
        LittleDragonDiffCfgData data3 = UILittleDragonCfg.GetDiff(3);
        LittleDragonDiffCfgData data4 = UILittleDragonCfg.GetDiff(4);
        LittleDragonDiffCfgData data5 = UILittleDragonCfg.GetDiff(5);

        if(ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            button_label_1.text = StrUtil.GetStr("级") +" "+ data1.min_lvl + "-" + data1.max_lvl;
            button_label_2.text = StrUtil.GetStr("级") +" "+ data2.min_lvl + "-" + data2.max_lvl;
            button_label_3.text = StrUtil.GetStr("级") +" "+ data3.min_lvl + "-" + data3.max_lvl;
            button_label_4.text = StrUtil.GetStr("级") +" "+ data4.min_lvl + "-" + data4.max_lvl;
            button_label_5.text = StrUtil.GetStr("级") +" "+ data5.min_lvl + "-" + data5.max_lvl;
        }
        else
        { 
            button_label_1.text = data1.min_lvl + "-" + data1.max_lvl +StrUtil.GetStr("级");
            button_label_2.text = data2.min_lvl + "-" + data2.max_lvl + StrUtil.GetStr("级");
            button_label_3.text = data3.min_lvl + "-" + data3.max_lvl + StrUtil.GetStr("级");
            button_label_4.text = data4.min_lvl + "-" + data4.max_lvl + StrUtil.GetStr("级");
            button_label_5.text = data5.min_lvl + "-" + data5.max_lvl + StrUtil.GetStr("级");
        }

    }

}
