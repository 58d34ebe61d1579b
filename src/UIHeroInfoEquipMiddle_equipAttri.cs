/*
 * Shows the detail view of one equipped item: its icon, level, stars, type, stat lines, buff
 * lines, suit effects and awaken effects, along with the upgrade, forward, change, strengthen and
 * awaken buttons. Init stores the middle manager and role data and wires the buttons. SetItemData
 * picks the slot and equip, lays out the view and may start a guide. Sub-panels opened from the
 * buttons get ReLoadData as a callback, so the view is rebuilt when they report back. Stat and
 * buff rows come from two pools that Awake seeds with the template rows; the pools grow by
 * cloning, and rows are hidden between redraws rather than destroyed. Sections are stacked
 * top-down, and each one's y position comes from the bottom of the section above it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIHeroInfoEquipMiddle_equipAttri : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so the static reference never outlives this
    /// component.
    /// </summary>
    public static UIHeroInfoEquipMiddle_equipAttri instance;
    public UIItemIcon itemIcon;
    public UILabel itemLevel;
    public UIEquipStar itemStar;
    public UILabel equipTypeText;
    public Transform normal_detail_1;
    public Transform attribute_special;

    public UIButton button_upgrade;
    public UIButton button_forward;
    public UIItemEx button_forwardEx;  // 装备进阶按钮
    public UIButton button_change;
    public UIButton button_strengthen;
    public UIButton button_awaken;
    public UIItemEx button_awakenEx;  // 觉醒按钮

    /// <summary>
    /// Pool of stat rows. Element 0 is the normal_detail_1 template, added in Awake. The pool grows
    /// by cloning and never shrinks; rows past the current stat count stay hidden.
    /// </summary>
    private List<Transform> normal_datail_list = new List<Transform>();
    /// <summary>
    /// Pool of buff rows, seeded with the attribute_special template and managed the same way as
    /// the stat pool.
    /// </summary>
    private List<Transform> special_detail_list = new List<Transform>();
    /// <summary>
    /// Spacing between stat rows: row n is placed at normal_detail_1's y minus n *
    /// normalVertical_y.
    /// </summary>
    public float normalVertical_y;
    /// <summary>
    /// Spacing between buff rows, measured down from the first buff row.
    /// </summary>
    public float specialVertical_y;
    /// <summary>
    /// Gap between the last stat row and the first buff row.
    /// </summary>
    public float normalToSpecial_y;

    public UIHeroInfoEquipUpgrade equipUpgrade;
    public UIEquipStrengthTip equipStrengthTip;
    public UIButton button_close;

    public UIItemList suitAttriDataList;
    public UIItemList awakenDataList;
    public UIScrollView scrollView;

    private UIHeroInfoEquipMiddle middleManager;
    private RoleData pRoleData;
    private UIHeroInfoEquipItemSlot slotItem;
    private Equip nowEquip;

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Must run before SetItemData, because the layout reads pRoleData and the Change and Close
    /// handlers call middleManager. Any upgrade or strengthen sub-panel left open is hidden.
    /// EventDelegate.Set replaces a button's existing handlers, so calling Init again does not
    /// stack them.
    /// </summary>
    public void Init(UIHeroInfoEquipMiddle middle, RoleData roleData)
    {
        pRoleData = roleData;
        middleManager = middle;
        if (equipUpgrade.gameObject.activeSelf)
        {
            equipUpgrade.gameObject.SetActive(false);
        }
        if (equipStrengthTip.gameObject.activeSelf)
        {
            equipStrengthTip.gameObject.SetActive(false);
        }
        EventDelegate.Set(button_upgrade.onClick, Upgrade);
        EventDelegate.Set(button_forward.onClick, Forward);
        EventDelegate.Set(button_change.onClick, Change);
        EventDelegate.Set(button_strengthen.onClick, Strengthen);
        EventDelegate.Set(button_awaken.onClick, Awaken);
        EventDelegate.Set(button_close.onClick, ClosePanel);
    }

    /// <summary>
    /// Stores the slot and the equip that every button handler acts on, then rebuilds the view.
    /// When no guide is playing, it can start at most one guide: the forward guide wins, and the
    /// return keeps the awaken guide from starting in the same call.
    /// </summary>
    public void SetItemData(UIHeroInfoEquipItemSlot slotEquip, Equip equip)
    {
        slotItem = slotEquip;
        nowEquip = equip;
        itemIcon.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);
        InitData(nowEquip);
        if (!UIGuideMgr.IsGuidePlaying)
        {
            // Same test InitData uses to show the forward button and put it in its usable state,
            // plus a check that guide 13005 is not yet finished.
            if (SystemManager.IsModuleOpened(SystemManager.SystemEnum.equipAdvanced) && ItemQualityLoad.GetQualityIDByItemId(nowEquip.itemid) >= UIEquipForwardConfigLoad.needMinQuality
            && nowEquip.level >= UIEquipForwardConfigLoad.needMinLevel && nowEquip.star >= UIEquipForwardConfigLoad.needMinStar && UIGuideCheckFinish.IsUnfinishGuide("13005"))
            {
                UIGuideMgr.PlayGuideImmidiately("13005");
                return;
            }
            // Matches the awaken button's visible and usable conditions in InitData, gated on
            // guide 13003 not being finished.
            if (SystemManager.IsModuleOpened(SystemManager.SystemEnum.EquipAwaken) && ItemQualityLoad.GetQualityIDByItemId(nowEquip.itemid) >= UIEquipAwakenConfigValueLoad.configValue.continuousAwakenEndQuality
            && nowEquip.level >= UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit[0] && UIGuideCheckFinish.IsUnfinishGuide("13003"))
            {
                UIGuideMgr.PlayGuideImmidiately("13003");
            }
        }
    }

    /// <summary>
    /// Redraws with the stored equip, so SetItemData must have run first.
    /// </summary>
    public void Refresh()
    {
        itemIcon.Init(nowEquip, 0, false, false, ItemTipsType.ItemSmallTips);
        InitData(nowEquip);
    }

    /// <summary>
    /// Rebuilds the whole view from the given equip, section by section: buttons and header first,
    /// then stat rows, buff rows, suit list, awaken list, and finally the button indicators.
    /// </summary>
    private void InitData(Equip equip)
    {
        // 判断进阶条件是否达到
        if (ItemQualityLoad.GetQualityIDByItemId(equip.itemid) >= UIEquipForwardConfigLoad.needMinQuality && SystemManager.IsModuleOpened(SystemManager.SystemEnum.equipAdvanced))
        {
            // Visibility depends on quality and whether the module is open. The usable state below
            // is set separately from level and star.
            this.button_forward.gameObject.SetActive(true);
        }
        else
        {
            this.button_forward.gameObject.SetActive(false);
        }
        if (equip.level >= UIEquipForwardConfigLoad.needMinLevel && equip.star >= UIEquipForwardConfigLoad.needMinStar)
        {
            // State 0 means usable and state 1 means locked. Forward reads this state to decide
            // between opening the panel and showing a hint.
            button_forwardEx.SetState(0);
        }
        else
        {
            button_forwardEx.SetState(1);
        }
        // 判断觉醒开启条件是否达到
        button_awaken.gameObject.SetActive(ItemQualityLoad.GetQualityIDByItemId(equip.itemid) >= UIEquipAwakenConfigValueLoad.configValue.continuousAwakenEndQuality && SystemManager.IsModuleOpened(SystemManager.SystemEnum.EquipAwaken));
        // The awaken state is only updated while the button is shown. Awaken treats state 0 as
        // usable and state 1 as "level too low".
        if (button_awaken.gameObject.activeSelf)
        {
            if (equip.level >= UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit[0])
            {
                button_awakenEx.SetState(0);
            }
            else
            {
                button_awakenEx.SetState(1);
            }
        }
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            // The level prefix depends on the client language.
            itemLevel.text = "lvl." + equip.level.ToString();
        }
        else
        {
            itemLevel.text = "Lv" + equip.level.ToString();
        }
        itemStar.Init((int)equip.star);
        var typeRow = ItemTypeLoad.Get(equip.itemid);
        equipTypeText.text = typeRow.typeName;

        // Hides every pooled stat row first, so rows left over from an equip with more stats do
        // not stay on screen.
        for (int i = 0; i < normal_datail_list.Count; i++)
        {
            if (normal_datail_list[i].gameObject.activeSelf)
            {
                normal_datail_list[i].gameObject.SetActive(false);
            }
        }

        // Tracks the bottom y of the last drawn section. The suit list is placed there.
        float tipStartPos = 0;
        EquipTip tips = equip.GetTip();
        int index = 0;
        // For each stat tip, the pooled row at that index is reused, or the template is cloned
        // when the pool runs out. Each row's y is the template's y minus index * spacing; for
        // example, a template at y 0 with spacing 30 puts index 2 at -60.
        foreach (var info in tips.tips)
        {
            // NGUI colour tag that the value text starts with, after the "+" label separator.
            string color = "[3caff1]";
            if (index < normal_datail_list.Count)
            {
                normal_datail_list[index].FindChild("data").GetComponent<UILabel>().text = info.uitext + ": " + color + "+" + info.uiValue;
                normal_datail_list[index].localPosition = new Vector3(normal_datail_list[index].transform.localPosition.x, normal_detail_1.localPosition.y - index * normalVertical_y, normal_datail_list[index].transform.localPosition.z);
                if (!normal_datail_list[index].gameObject.activeSelf)
                {
                    normal_datail_list[index].gameObject.SetActive(true);
                }
            }
            else
            {
                // The clone goes under the template's parent with its scale reset, so it lines up
                // with the other rows.
                GameObject go = GameObject.Instantiate(normal_detail_1.gameObject) as GameObject;
                go.transform.parent = normal_detail_1.transform.parent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = normal_detail_1.transform.localPosition;
                go.transform.FindChild("data").GetComponent<UILabel>().text = info.uitext + ": " + color + "+" + info.uiValue;
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, normal_detail_1.localPosition.y - index * normalVertical_y, go.transform.localPosition.z);
                normal_datail_list.Add(go.transform);
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }
            }
            index++;
        }

        // Bottom of the last row in the stat pool: its y, minus its label height, minus 10.
        tipStartPos = normal_datail_list[normal_datail_list.Count - 1].localPosition.y - normal_datail_list[normal_datail_list.Count - 1].FindChild("data").GetComponent<UILabel>().height - 10;

        // Hides all pooled buff rows before reuse, for the same reason as the stat rows.
        for (int i = 0; i < special_detail_list.Count; i++)
        {
            if (special_detail_list[i].gameObject.activeSelf)
            {
                special_detail_list[i].gameObject.SetActive(false);
            }
        }

        float offset_height = 0;
        float specialStartPos = 0;
        // Buff rows start normalToSpecial_y below the last stat row actually filled. With no stats
        // they start at y 0. For example, if the last stat is at -60 and the gap is 40, buffs go
        // at -100, then -100 - specialVertical_y, and so on.
        if (index >= 1)
        {
            offset_height = normal_datail_list[index - 1].localPosition.y;
            specialStartPos = offset_height - normalToSpecial_y;
        }
        List<string> tmp_buffTip = tips.buffTips;
        for (int i = 0; i < tmp_buffTip.Count; i++)
        {
            if (i < special_detail_list.Count)
            {
                special_detail_list[i].FindChild("data").GetComponent<UILabel>().text = tmp_buffTip[i];
                special_detail_list[i].localPosition = new Vector3(special_detail_list[i].localPosition.x, specialStartPos - i * specialVertical_y, special_detail_list[i].localPosition.z);
                if (!special_detail_list[i].gameObject.activeSelf)
                {
                    special_detail_list[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // Buff clones come from attribute_special, but are parented to normal_detail_1's
                // parent and first placed at its position before the y is set.
                GameObject go = GameObject.Instantiate(attribute_special.gameObject) as GameObject;
                go.transform.parent = normal_detail_1.transform.parent;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = normal_detail_1.transform.localPosition;
                go.transform.FindChild("data").GetComponent<UILabel>().text = tmp_buffTip[i];
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, specialStartPos - i * specialVertical_y, go.transform.localPosition.z);
                special_detail_list.Add(go.transform);
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }
            }
        }

        // When buffs exist, the suit list starts below the last pooled buff row instead.
        if (tmp_buffTip.Count > 0)
        {
            tipStartPos = special_detail_list[special_detail_list.Count - 1].localPosition.y - special_detail_list[special_detail_list.Count - 1].FindChild("data").GetComponent<UILabel>().height - 10;
        }


        // The suit section appears only when a forward config exists for this equip's forward type
        // and level.
        EquipForwardConfig forwardConfig = UIEquipForwardConfigLoad.GetByForwardState(equip.forwardType, equip.forwardLevel);
        if (forwardConfig != null)
        {
            suitAttriDataList.gameObject.SetActive(true);
            float pos = tipStartPos;
            suitAttriDataList.transform.localPosition = new Vector3(suitAttriDataList.transform.localPosition.x, pos, 0);

            // A header row comes first (isActiveShow false), then one row per suit state.
            List<AttributeTip.Tip> tmp_list = new List<AttributeTip.Tip>();
            List<List<string>> stateList = UIEquipSuitConfigLoad.GetConfigStateIdList(equip.forwardType, equip.forwardLevel);
            AttributeTip.Tip tmp_tip = new AttributeTip.Tip();
            tmp_tip.uitext = StrUtil.GetStr("[de8800]【{0}{1}套装效果】", forwardConfig.name, UIItemTips4.c_Num1[forwardConfig.forwardLevel]);
            tmp_tip.isActiveShow = false;
            tmp_list.Add(tmp_tip);

            // 根据使用的该类型的装备数量，显示是否激活
            EquipSuitConfig suitConfig = UIEquipSuitConfigLoad.GetOneConfig(pRoleData.equipAgent, equip.forwardType, equip.forwardLevel);

            // The piece threshold starts at minSuitNumber and rises by one for each state. A row
            // is active when the role's worn count for this suit reaches it; for example, with
            // thresholds 2, 3, 4 and a worn count of 3, the first two are active.
            int suitNumber = UIEquipSuitConfigLoad.minSuitNumber;
            foreach (var item in stateList)
            {
                AttributeTip.Tip temp = new AttributeTip.Tip();
                // The first string of each state entry is used as the buff id for the explanation
                // text.
                temp.uitext = StrUtil.GetStr("[fff88c][{0}]套装:[ffffff]{1}", suitNumber, MainThread.instance.buffManager.GetBuffPrototype(item[0]).explain);
                if (suitConfig != null && suitNumber <= suitConfig.number)
                {
                    temp.isActive = true;
                }
                else
                {
                    temp.isActive = false;
                }
                tmp_list.Add(temp);
                suitNumber++;
            }
            suitAttriDataList.SetList<AttributeTip.Tip>(tmp_list);
            suitAttriDataList.ResetPosition();
        }
        else
        {
            suitAttriDataList.gameObject.SetActive(false);
        }

        // 觉醒属性
        if (equip.equipAwakenDataDic.Count > 0)
        {
            awakenDataList.gameObject.SetActive(true);
            float pos = 0;
            if (forwardConfig != null)
            {
                if (suitAttriDataList.grid != null)
                {
                    // Placed below the suit list: tipStartPos minus row count * cell height minus
                    // 3. If the grid is null, pos stays 0.
                    pos = tipStartPos - suitAttriDataList.itemObjList.Count * suitAttriDataList.grid.cellHeight - 3;
                }
            }
            else
            {
                if (tmp_buffTip.Count > 0)
                {
                    // Without a suit list, the awaken list goes below the last buff row, or below
                    // the last stat row when there are no buffs.
                    pos = special_detail_list[special_detail_list.Count - 1].localPosition.y - special_detail_list[special_detail_list.Count - 1].FindChild("data").GetComponent<UILabel>().height - 10;
                }
                else
                {
                    pos = normal_datail_list[normal_datail_list.Count - 1].localPosition.y - normal_datail_list[normal_datail_list.Count - 1].FindChild("data").GetComponent<UILabel>().height - 10;
                }
            }

            awakenDataList.transform.localPosition = new Vector3(awakenDataList.transform.localPosition.x, pos, 0);

            List<AttributeTip.Tip> tmp_list = new List<AttributeTip.Tip>();
            AttributeTip.Tip tmp_tip = new AttributeTip.Tip();
            tmp_tip.uitext = StrUtil.GetStr("[de8800]【觉醒效果】");
            tmp_tip.isActiveShow = false;
            tmp_list.Add(tmp_tip);

            // 觉醒属性
            List<AwakenShow> list = new List<AwakenShow>();
            // The dictionary key is used as the open level. Sorting ascending lists lower-level
            // awakenings first.
            foreach (var item in equip.equipAwakenDataDic)
            {
                list.Add(new AwakenShow(item.Key, item.Value));
            }
            list.Sort((AwakenShow a, AwakenShow b) => { return (a.openLevel - b.openLevel); });

            foreach (var item in list)
            {
                AttributeTip.Tip temp = new AttributeTip.Tip();
                temp.uitext = UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(item.awakenData.type, item.awakenData.quality, item.awakenData.level, true);
                temp.isActiveShow = false;
                tmp_list.Add(temp);
            }

            awakenDataList.SetList<AttributeTip.Tip>(tmp_list);
            awakenDataList.ResetPosition();
        }
        else
        {
            awakenDataList.gameObject.SetActive(false);
        }


        // The content heights have just changed, so the scroll view is reset after all sections
        // are placed.
        scrollView.ResetPosition();


        (button_change.transform.FindChild("change")).gameObject.SetActive(slotItem.state_change.activeSelf);
        if (nowEquip.level < GameData.instance.summoner.level
            && pRoleData.equipAgent.m_upgradeAgentNew.GetCanUpgradeData(nowEquip.level, nowEquip.level + 1) != null)
        {
            (button_upgrade.transform.FindChild("upgrade")).gameObject.SetActive(true);
        }
        else
        {
            (button_upgrade.transform.FindChild("upgrade")).gameObject.SetActive(false);
        }

        (button_strengthen.transform.FindChild("strength")).gameObject.SetActive(pRoleData.equipAgent.m_strengthAgentNew.IsEquipCanStrength(nowEquip));
        (button_forward.transform.FindChild("forward")).gameObject.SetActive(pRoleData.equipAgent.m_forwardAgentNew.IsEquipCanForward(nowEquip));
        (button_awaken.transform.FindChild("awaken")).gameObject.SetActive(pRoleData.equipAgent.m_AwakenAgentNew.IsEquipPromptAwaken(nowEquip));

        // 屏蔽高阶装备的强化UI
        if(UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star) == null
            || UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star).limit==0)
        {
            if(button_strengthen.gameObject.activeSelf)
            {
                button_strengthen.gameObject.SetActive(false);
            }
        }
        else
        {
            if(!button_strengthen.gameObject.activeSelf)
            {
                button_strengthen.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Opens the upgrade sub-panel for the current equip, with ReLoadData as the completion
    /// callback.
    /// </summary>
    private void Upgrade()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        equipUpgrade.gameObject.SetActive(true);
        equipUpgrade.Init(nowEquip, ReLoadData, true);
    }

    /// <summary>
    /// Plays the button sound and asks the slot to take its equip off.
    /// </summary>
    private void Unload()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        slotItem.PutOff();
    }

    /// <summary>
    /// In state 0, opens the forward panel with a ReLoadData callback. Otherwise it shows a hint
    /// with the required level and star.
    /// </summary>
    private void Forward()
    {
        if(button_forwardEx.m_curState==0)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            ForwardData data = new ForwardData(nowEquip, ReLoadData);
            UIPanelBase.Show<UIEquipForward>(data);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(string.Format(ClientCodeMessage.GetText("Forward_openConditionTip"), UIEquipForwardConfigLoad.needMinLevel, UIEquipForwardConfigLoad.needMinStar), 0);
        }

    }


    /// <summary>
    /// Opens the awaken panel in state 0, or shows the level-limit hint in state 1. Other states do
    /// nothing.
    /// </summary>
    private void Awaken()
    {
        // 觉醒 UIEquipAwakenPanel
        if(button_awakenEx.m_curState==0)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            EquipAwakenData data = new EquipAwakenData(nowEquip, ReLoadData);
            UIPanelBase.Show<UIEquipAwakenPanel>(data);
        }
        else if(button_awakenEx.m_curState==1)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("装备等级达到" + UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit[0] + "级才能觉醒"), 0);
        }
    }

    /// <summary>
    /// Switches the middle area to the equipment list for this slot, passing the current equip so
    /// the list can compare against it.
    /// </summary>
    private void Change()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        middleManager.ChangeToContent_equipList(slotItem, slotItem.slotIndex, nowEquip);
    }

    /// <summary>
    /// Checks the strengthen limit again before opening the tip panel. A limit of 0 shows a hint
    /// instead.
    /// </summary>
    public void Strengthen()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if(UIEquipStrengthenConfigLoad.GetStrengthByKey(nowEquip.prototype.quality,nowEquip.star).limit==0)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("该装备无法强化"), 0);
        }
        else
        {
            equipStrengthTip.gameObject.SetActive(true);
            equipStrengthTip.Init(nowEquip, ReLoadData);
        }
    }

    /// <summary>
    /// Order matters: the parent equip view refreshes its data first, then this view redraws from
    /// nowEquip.
    /// </summary>
    public void ReLoadData()
    {
        UIHeroInfoEquip.instance.RefreshData(false, false);
        Refresh();
    }

    /// <summary>
    /// Seeding both pools with their templates keeps them non-empty, which the Count - 1 lookups in
    /// InitData depend on.
    /// </summary>
    private void Awake()
    {
        instance = this;

        normal_datail_list.Add(normal_detail_1);
        special_detail_list.Add(attribute_special);
    }

    /// <summary>
    /// Hides this view and returns the middle manager to its first content.
    /// </summary>
    public void ClosePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        gameObject.SetActive(false);
        middleManager.ChangeToContent_1();
    }

}

/// <summary>
/// Pairs an awaken entry with its dictionary key, which is used as the sort key for display order.
/// </summary>
public struct AwakenShow
{
    public int openLevel;
    public AwakenData awakenData;
    public AwakenShow(int openLevel, AwakenData awakenData)
    {
        this.openLevel = openLevel;
        this.awakenData = awakenData;
    }
}
