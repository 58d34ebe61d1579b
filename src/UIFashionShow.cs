/*
 * Drives the fashion screen for one hero. Open stores the hero, its slot index and the calling
 * hero info panel in static fields. UpdatePanel then snapshots the battle heroes' worn fashion ids
 * and models, shows the hero model, and fills the list with that hero's fashions. Selecting a row
 * goes through UpdataRight to the right-hand panel and previews that fashion's model, and the last
 * and next buttons switch between up to three heroes and rebuild everything. ShowList drops
 * unowned or expired timed fashions and sorts the rest with CompareShort, and after a purchase
 * UIFashionAgent calls TanPutPanel to offer wearing the new fashion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// 时装系统中间部分代码
public class UIFashionShow : UIPanelBase
{
    public UIRoleMods m_mode;
    public UIGrid m_grid;
    public GameObject m_prop_pref;
    public UiFashionRight m_right_class;    //把右侧信息部分直接分割开
    // 左右滑动屏幕部分
    public UIButton m_last_btn;
    public UIButton m_next_btn;
    public UILabel m_fight_data;
    // 隐藏显示，模特的动画
    public Vector3 m_aniTarget;
    public UIItemExGroup m_itemGrop;
    public UiFashionMiddle m_middleGo;
    public GameObject m_normol;
    public GameObject m_put_tu;
    // 左侧图标 方便调用
    [HideInInspector]
    public static string m_currenty_F_id;
    [HideInInspector]
    private static RoleData m_roledata;
    private SummonerDataMe s;
    private static UIHeroInfoPanel m_ui_hinfo;
    //--------
    //左侧的按钮生成预制件列表
    [HideInInspector]
    public List<GameObject> m_listItem = new List<GameObject>();
    private float m_moveSpeed = 2500;   //动画播放移动速度
    /// <summary>
    /// Index into both the hero info panel's roleDataList and the per-hero lists built by DataList;
    /// the last and next buttons move it.
    /// </summary>
    private static int m_now_index;     // 当前英雄在英雄信息的index值
    // 保存英雄的模型index
    [HideInInspector]
    public List<string> m_list_modelID = new List<string>();
    // 保存英雄的皮肤index
    [HideInInspector]
    public List<string> m_list_propID = new List<string>();
    // 保存旧的皮肤值
    private List<string> m_save_propID = new List<string>();
    // 本场景的UIFashionTable
    [HideInInspector]
    public UIFashionTable m_fashion_table;
    
    /// <summary>
    /// The fields are static so that the panel instance shown by ShowPanel can read the hero, index
    /// and calling panel later in UpdatePanel.
    /// </summary>
    public static void Open(int nowindex,RoleData roledata, UIHeroInfoPanel heroPanel)
    {
        m_now_index = nowindex;
        m_roledata = roledata;
        m_ui_hinfo = heroPanel;   // 传过来的信息界面的值
        MainThread.instance.nguiManager.ShowPanel("FashionShow", null, false);
        m_currenty_F_id = roledata.fashionData.m_currentInfoID;
    }
    // 按钮的初始化
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        s = GameData.instance.summoner;
        EventDelegate.Add(m_last_btn.onClick, delegate() { OnClickLastBtn(); });
        EventDelegate.Add(m_next_btn.onClick, delegate() { OnClickNestBtn(); });
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
        
    }
    // 关闭本UI界面
    public override void ClosePanel()
    {
        // Restores the hero info panel's model before closing, then clears the agent's panel
        // reference so later server replies no longer touch this screen.
        m_ui_hinfo.mMods.gameObject.SetActive(true);
        m_mode.Hide();
        UIHeroInfoEquip.instance.RefreshData(true, true);
        base.ClosePanel();
        MainThread.instance.nguiManager.fashionAgent.InitPanel();
    }
    // 当前UI界面的信息初始化
    public override void UpdatePanel(object parms)
    {
        // Registering with the agent first lets server replies refresh the capacity label while
        // the screen is open.
        MainThread.instance.nguiManager.fashionAgent.InitPanel(this);
        SetFightLable();
        // DataList has to run before UpdataThis, because building the rows and picking the
        // selected row both read m_list_propID.
        DataList();         // 修改当前信息
        ShowRole();         // 展示英雄
        UpdataThis(m_roledata);   // 修改当前左下角信息
        m_middleGo.Init(m_roledata, true);           // 修改当前右下角信息
    }

    private void UpdataThis(RoleData roledata)
    {
        UpdataLeft(roledata);               // 修改左侧列表信息
    }
    // 修改本场景的模特
    private void ShowRole()
    {
        m_mode.gameObject.SetActive(true);
        m_mode.Set(0,m_roledata.GetCurFashion(), m_roledata, true, true, false, false,false);
    }
    // 修改上侧列表信息  上侧
    private void UpdataLeft(RoleData roledata)
    {
        m_roledata = roledata;
        List<FashionInfo> tempList = new List<FashionInfo>(ShowList());
        m_itemGrop.SetGroupItemCount(tempList.Count);
        for (int i = 0; i < tempList.Count; i++)
        {
            string tempPropId = tempList[i].m_prop_id;
            UIFashionTable tempNode = m_itemGrop.GetItem<UIFashionTable>(i);
            tempNode.Init(this, m_now_index, tempPropId, m_roledata);
        }
        // 设置组件的委托方法
        m_itemGrop.AddSel(UpdataRight, false);
        // UpdataRight is registered as the selection callback before the starting row from
        // ReturnPoint is selected.
        m_itemGrop.SetSel(ReturnPoint(), true);
    }
    // 修改右侧列表信息  右侧
    private void UpdataRight(UIItemEx itemEx,int idex)
    {
        // idex is the row in the item group, so the table component on that row supplies the prop
        // id shown on the right.
        m_fashion_table = m_itemGrop.m_itemExList[idex].GetComponent<UIFashionTable>();
        FashionInfo tempInfo = FashionInfo.GetInfo(m_fashion_table.m_prop_id);
        m_right_class.Init(this, m_now_index, m_fashion_table.m_prop_id, m_roledata,m_fashion_table);
        // Only the preview model changes here; the worn fashion stays as it was until SendServer.
        m_mode.Set(0, tempInfo.m_fashion_modle,m_roledata, true, true, false, false,false);
    }

    // 前提是有选中，下层的ITEM点击会调用
    public void ClickRight()
    {
        // m_currenty_F_id is the id last set by UIFashionTable.OnClickItem, and no table is
        // passed, unlike in UpdataRight.
        m_right_class.Init(this, m_now_index, m_currenty_F_id, m_roledata,null);
    }
    /// <summary>
    /// 左右滑动部分人物的选择
    /// </summary>
    private void OnClickLastBtn()
    {
        // With three heroes this button cycles 0 to 1, 1 to 2, and 2 back to 0. With two heroes it
        // toggles, and with one it does nothing.
        if (m_ui_hinfo.roleDataList.Count == 1) { return; }
        else if (m_ui_hinfo.roleDataList.Count == 2) { TwoRole(); }
        else if (m_ui_hinfo.roleDataList.Count == 3)
        {
            switch (m_now_index)
            {
                case 0:
                    m_now_index++;
                    ShowRolePerson(m_now_index);
                    break;
                case 1:
                    m_now_index++;
                    ShowRolePerson(m_now_index);
                    break;
                case 2:
                    m_now_index -= 2;
                    ShowRolePerson(m_now_index);
                    break;
                default:

                    break;
            }
        }
    }
    private void OnClickNestBtn()
    {
        // With three heroes this is the reverse cycle: 0 to 2, 1 to 0, and 2 to 1.
        if (m_ui_hinfo.roleDataList.Count == 1) { return; }
        else if (m_ui_hinfo.roleDataList.Count == 2) { TwoRole(); }
        else if (m_ui_hinfo.roleDataList.Count == 3)
        {
            switch (m_now_index)
            {
                case 0:
                    m_now_index += 2;
                    ShowRolePerson(m_now_index);
                    break;
                case 1:
                    m_now_index--;
                    ShowRolePerson(m_now_index);
                    break;
                case 2:
                    m_now_index--;
                    ShowRolePerson(m_now_index);
                    break;
                default:

                    break;
            }
        }
    }
    private void TwoRole()
    {
        // Toggles between index 0 and 1; any other index is left alone.
        switch (m_now_index)
        {
            case 0:
                m_now_index++;
                ShowRolePerson(m_now_index);
                break;
            case 1:
                m_now_index--;
                ShowRolePerson(m_now_index);
                break;
            default:
                break;
        }             
    }
    // 加载保存所有的英雄皮肤与模型的ID
    private void DataList()
    {
        // Rebuilds three parallel lists with one entry per battle hero, in battle-list order: the
        // model of the worn fashion, the worn fashion id, and a saved copy of that id.
        m_list_modelID.Clear();
        m_list_propID.Clear();
        m_save_propID.Clear();
        // Each battle hero i is read with GetBattleRoleDataByID(i), which keeps the three lists
        // index-aligned.
        List<string> tempFight = new List<string>(s.GetBattleList());
        for (int i = 0; i < tempFight.Count; i++)
        {
            RoleData roledate = s.GetBattleRoleDataByID(i);
            m_list_modelID.Add(roledate.GetCurFashion());
            m_list_propID.Add(roledate.fashionData.m_currentInfoID);
            m_save_propID.Add(roledate.fashionData.m_currentInfoID);
        }
        // m_now_index must be below the battle list count here. The left icon then shows the
        // current hero's worn fashion.
        string nowValue = m_list_propID[m_now_index];
        ResetFIcon(nowValue);

    }
    // 换人时替换所有信息
    private void ShowRolePerson(int now_index)
    {
        // roleDataList and m_list_modelID are read with the same index, so the two are taken as
        // ordered alike.
        m_roledata = m_ui_hinfo.roleDataList[now_index];
        HideAni();                                                  //加个动画更流畅一点
        UpdataThis(m_roledata);
        m_middleGo.Init(m_roledata, true);
        SetFightLable();
        // The model is reset to the fashion model that DataList snapshotted for this hero.
        m_mode.Set(0, m_list_modelID[now_index],null, true, false, false, false,true);
    }
    /// <summary>
    /// 	当点击左侧怪物的时候，清理之前选中的怪物的选中状态
    /// </summary>
    public  void ClearTitle()
    {
        for (int i = 0; i < m_listItem.Count; i++)
        {
            m_listItem[i].GetComponent<UIPropTable>().m_lable_go.SetActive(false);    //清理选中
        }
    }
    /// <summary>
    ///     當取消了操作的时候,恢复饰品的状态
    ///     0-个人饰品界面,餐馆  1-商店显示的状态,或因使用去商店买了物品,导致不可使用.
    /// </summary>
    public void ResetPut()
    {
        for (int i = 0; i < m_itemGrop.Count; i++)            //新建itemEx的循环 
        {
            // State 0 is the numeric value of IsActivate.ACTIVATE, so each row shown as worn is
            // switched to NO_ACTIVATE.
            UIItemEx tempEx = m_itemGrop.m_itemExList[i].GetComponent<UIFashionTable>().m_IsPutEx;
            if (tempEx.m_curState == 0)                      //--判断当前状态是否为 可使用--->改为 使用
            {
                tempEx.SetState((int)UIFashionTable.IsActivate.NO_ACTIVATE, true, true);
            }
        }
    }
    /// <summary>
    ///     当取消了操作的时候,恢复状态  0-个人饰品界面,餐馆  1-商店显示的状态,或因使用去商店买了物品,导致不可使用.
    /// </summary>
    public void ResetState()
    {
        for (int i = 0; i < m_listItem.Count; i++)            //新建itemEx的循环
        {
            UIItemEx tempEx = m_listItem[i].GetComponent<UIPropTable>().m_itemEx;
            // State 0 becomes USE and state 2 becomes IN_USE; other states are left as they are.
            if (tempEx.m_curState == 0)                      //--判断当前状态是否为 可使用--->改为 使用
            {
                tempEx.SetState((int)UIPropTable.BtnState.USE, true, true);
            }
            else if (tempEx.m_curState == 2)                  //--判断当前状态是否为 可使用--->改为 使用中
            {
                tempEx.SetState((int)UIPropTable.BtnState.IN_USE, true, true);
            }
        }
    }

    /// 	当点击 上面,下面,购买功能的时候,会按用上面过程,做一次恢复
    public void ResetBtn()
    {
        for (int i = 0; i < m_listItem.Count; i++)            //新建itemEx的循环 
        {
            UIItemEx tempEx = m_listItem[i].GetComponent<UIPropTable>().m_itemEx;
            // Unlike ResetState, only state 2 is touched.
            if (tempEx.m_curState == 2)        //--判断当前状态是否为 可使用--->改为 使用中
            {
                tempEx.SetState((int)UIPropTable.BtnState.IN_USE, true, true);
            }
        }
    }
    /// <summary>
    /// 设置战斗力文本
    /// </summary>
    public void SetFightLable()
    {
        m_fight_data.text = m_roledata.m_attriAgent.GetRoleCapacity().ToString();
    }
    /// <summary>
    /// 发送人物和皮肤的值
    /// </summary>
    public void SendServer(string propId)
    {
        // Passing true makes UIFashionAgent apply the reply to this hero's worn fashion.
        MainThread.instance.nguiManager.fashionAgent.SendFashionChange(m_roledata.roleid, propId, true);

    }
    /// <summary>
    /// 使物品隐藏出来的时候有出来的动画
    /// </summary>
    private void HideAni()
    {
        // The grid jumps to x = -800, keeping its y, and PlayAni slides it back.
        m_grid.transform.localPosition = new Vector3(-800, m_grid.transform.localPosition.y, 0);
        StartCoroutine(PlayAni());
    }

    private IEnumerator PlayAni()
    {
        yield return new WaitForSeconds(0);
        while (m_grid.transform.localPosition != m_aniTarget)
        {
            // At 2500 units per second, a slide from x = -800 to a target at x = 0 takes about
            // 0.32 seconds. MoveTowards lands exactly on the target, which ends the loop.
            m_grid.transform.localPosition = Vector3.MoveTowards(m_grid.transform.localPosition, m_aniTarget, m_moveSpeed * Time.deltaTime);
            yield return 0;
        }
    }
    /// <summary>
    /// 重置左侧的ICON
    /// </summary>
    public void ResetFIcon(string propId)
    {
        UIItemIcon m_cell_new_icon = m_put_tu.GetComponent<UIItemIcon>();
        // null leaves the icon untouched, and "-1" shows the empty placeholder instead of an item
        // icon.
        if (propId == null) return;
        if (propId == "-1")
        {
            m_normol.SetActive(true);
            m_put_tu.gameObject.SetActive(false);
            return;
        }
        m_cell_new_icon.Init(propId, 0, false, false, ItemTipsType.ItemSmallTips);
        m_normol.SetActive(false);
        m_put_tu.gameObject.SetActive(true);
    }
    /// <summary>
    /// 换英雄的时候保存移动到的地方
    /// </summary>
    private int ReturnPoint()
    {
        List<FashionInfo> tempList = new List<FashionInfo>(ShowList());
        int nowcurrent = 0;
        FashionData temp = m_roledata.fashionData;
        for (nowcurrent = 0; nowcurrent < tempList.Count; nowcurrent++) //判断物品已激活，未激活
        {
            // Returns the row of the hero's snapshotted worn fashion if it is owned, otherwise row
            // 0.
            if (temp.IsHave(tempList[nowcurrent].m_prop_id) && tempList[nowcurrent].m_prop_id == m_list_propID[m_now_index])
            {
                return nowcurrent;
            }
        }
        return 0;
    }
   
    public void TanPutPanel()
    {
        // Cancel reads m_fashion_table, so a row must have been selected through UpdataRight
        // before a purchase reply arrives.
        Cancel();
        m_middleGo.Init(m_roledata, false);
        StartCoroutine(putPanel());
    }

    private IEnumerator putPanel()
    {
        // After 0.2 seconds a confirm dialog appears, and its OK button runs
        // m_right_class.OnClickPutBtn.
        yield return new WaitForSeconds(0.2f);
        string tipInfo = StrUtil.GetStr("要现在切换外观吗？");
        string okText = StrUtil.GetStr("切换");
        MainThread.instance.nguiManager.hintPanel.ShowComfirm(tipInfo, UIPanelHint.ComfirmType.OKAndCancel, new Action(m_right_class.OnClickPutBtn), okText);
    }

    private void Cancel()
    {
        m_fashion_table.m_itemTwoEx.SetState((int)UIItemEx.BtnState.UP, true, true);
        m_right_class.m_this_ex.SetState(2, true, true);
    }

    /// <summary>
    /// 时装的顺利问题
    /// </summary>
    private int CompareShort(FashionInfo infoOne, FashionInfo infoTwo)
    {
        // Sort order is: fashions with m_isFormer equal to 1 first, then owned before unowned,
        // then higher m_rankNum first. For example, two owned fashions ranked 5 and 3 come out as
        // 5, then 3.
        if (infoOne.m_isFormer == 1)
        {
            return -1;
        }
        if (infoTwo.m_isFormer == 1)
        {
            return 1;
        }
        if (m_roledata.fashionData.IsHave(infoOne.m_prop_id) && !m_roledata.fashionData.IsHave(infoTwo.m_prop_id))
        {
            return -1;
        }
        if (!m_roledata.fashionData.IsHave(infoOne.m_prop_id) && m_roledata.fashionData.IsHave(infoTwo.m_prop_id))
        {
            return 1;
        }
        if (infoOne.m_rankNum > infoTwo.m_rankNum)
        {
            return -1;
        }
        if (infoOne.m_rankNum < infoTwo.m_rankNum)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 判断当前时装是否过期
    /// </summary>
    private bool PassTimeFahion(string id)
    {
        DateTime svTime = ServerTimeSynch.GetServerTime();
        FashionData.FashionHaveInfo haveInfo = m_roledata.fashionData.GetHaveFashionInfo(id);
        // An id that isn't owned gets DateTime.MinValue as endTime from GetHaveFashionInfo, so it
        // counts as expired.
        if (svTime >= haveInfo.endTime)
        {
            return true;
        }       
        return false;
    }
    /// <summary>
    /// 返回本次OPEN接受的角色的信息对应的时装
    /// </summary>
    private List<FashionInfo> ShowList()
    {
        List<FashionInfo> infoList = new List<FashionInfo>(FashionInfo.GetInfoList(m_roledata.roleid));
        List<FashionInfo> rmList = new List<FashionInfo>();
        DateTime svTime = ServerTimeSynch.GetServerTime();
        foreach (FashionInfo info in infoList)
        {
            // Only timed fashions, those with m_limitTime above 0, are filtered; they stay only if
            // owned and not expired. All other fashions are always listed.
            if (info.m_limitTime > 0)
            {
                if ((!m_roledata.fashionData.IsHave(info.m_prop_id)) || PassTimeFahion(info.m_prop_id))
                {
                    rmList.Add(info);
                }
            }
        }
        // Removal happens after the loop, because a foreach can't remove from the list it walks.
        for (int i = 0; i < rmList.Count; i++)
        {
            infoList.Remove(rmList[i]);
        }

        infoList.Sort(CompareShort);
        return infoList;
    }
}
