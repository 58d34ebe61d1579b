/*
 * Fills and lays out an equipment detail panel. Init stores the chosen Equip, closes the
 * strengthen and upgrade sub-panels, and calls InitData. InitData shows the icon, level, stars and
 * owning hero. It then stacks several blocks from top to bottom, each placed below the previous
 * one: stat gains for the next level, buff lines from an EquipTip built for level + 1, an optional
 * suit list and an optional awakening list. The upgrade, strengthen and forward buttons open their
 * panels with Refresh as the callback. Refresh compares the count in UIEquipInfoUpgrade.instance's
 * list with its cached list, then either re-inits the selected row or swaps the list and redraws.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UIEquipInfoUpgradeDetail : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it refers to this panel only while the panel
    /// exists.
    /// </summary>
    public static UIEquipInfoUpgradeDetail instance;

    public UISprite itemIconKuang;
    public UIItemIcon itemIcon;
    public UILabel itemLevel;
    public UIEquipStar star;
    public UILabel equipTypeText;
    public GameObject equipHeroIcon;
    public UISpriteEx equipHeroImage;

    public UIButton upgrade;
    public UIButton strengthen;
    public UIButton forward;

    public Transform attribute_normal;
    public UILabel buffText;

    public UIEquipStrengthTip equipStrengthTip;

    public UIHeroInfoEquipUpgrade equipUpgradePanel;

    /// <summary>
    /// Pool of stat rows. Index 0 is the scene template attribute_normal, added in Awake, and later
    /// entries are clones of it. Rows are reused and hidden but never destroyed.
    /// </summary>
    List<Transform> attributeNormalList = new List<Transform>();
    /// <summary>
    /// Pool of buff labels built the same way. Index 0 is the template buffText and the rest are
    /// clones.
    /// </summary>
    List<UILabel> buffTextList = new List<UILabel>();

    public UIItemList suitAttriDataList;
    public UIItemList awakenDataList;

    public UIScrollView detailView;

    public GameObject headObj;

    /// <summary>
    /// Local-unit spacing between stat rows. Row n sits n times this value below the template's y.
    /// </summary>
    public float normalAttriVertivalY;
    /// <summary>
    /// Gap between the last filled stat row and the first buff line.
    /// </summary>
    public float normalToBuffVerticalY;
    /// <summary>
    /// Spacing between consecutive buff lines.
    /// </summary>
    public float buffVerticalY;

    /// <summary>
    /// Currently shown equipment. clearData sets it to null, and the button handlers check for that
    /// before opening a sub-panel.
    /// </summary>
    Equip equipData;

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Entry point for a new selection. It closes any strengthen or upgrade sub-panel still open
    /// from the previous item before redrawing. EventDelegate.Set replaces the existing handlers,
    /// so repeated Init calls do not stack click callbacks.
    /// </summary>
    public void Init(Equip equip)
    {
        equipData = equip;

        if (equipStrengthTip.gameObject.activeSelf)
        {
            equipStrengthTip.gameObject.SetActive(false);
        }

        if (equipUpgradePanel.gameObject.activeSelf)
        {
            equipUpgradePanel.gameObject.SetActive(false);
        }

        InitData(equip);

        EventDelegate.Set(upgrade.onClick, Upgrade);
        EventDelegate.Set(strengthen.onClick, Strengthen);
        EventDelegate.Set(forward.onClick, Forward);
    }

    /// <summary>
    /// Redraws from the passed equipment after a level-up, with the level-up sound, then shows a
    /// hint with the given level filled into the {0} slot.
    /// </summary>
    public void RefreshData(Equip equip, int level)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
        InitData(equip);
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("成功升至{0}级", level), 0);    
    }

    /// <summary>
    /// Callback handed to the upgrade, strengthen and forward panels. If the list from GetList has
    /// the same count as the cached m_nowEquipList, only the selected list row is re-initialised. A
    /// changed count replaces the cached list, refreshes the list view without resetting its scroll
    /// position, and redraws this panel.
    /// </summary>
    public void Refresh()
    {
        List<Equip> equips = UIEquipInfoUpgrade.instance.GetList();
        if (equips.Count == UIEquipInfoUpgrade.instance.m_nowEquipList.Count)
        {
            UIEquipInfoUpgrade.instance.choosedItemData.Init(equipData);
            return;
        }
        else
        {
            UIEquipInfoUpgrade.instance.m_nowEquipList = equips;
            UIEquipInfoUpgrade.instance.RefreshNoResetPositon(equipData);
            InitData(equipData);
        }    
    }

    /// <summary>
    /// Treats a list item as selected when its equipid, after casting it to Equip, matches the
    /// shown equipment's equipid.
    /// </summary>
    public bool IsChoose(object item)
    {
        Equip m_equip = item as Equip;

        return (equipData.equipid == m_equip.equipid);
    }

    /// <summary>
    /// Rebuilds the whole panel from one Equip. The vertical position of each block depends on the
    /// block drawn before it, so the order of the sections below matters.
    /// </summary>
    void InitData(Equip equip)
    {
        if (!headObj.activeSelf)
        {
            headObj.SetActive(true);
        }

        // The forward button is shown only when quality, level and star each reach the configured
        // minimum and the advanced-equipment module is open. Awake checks the module alone.
        if (ItemQualityLoad.GetQualityIDByItemId(equip.itemid) >=
            UIEquipForwardConfigLoad.needMinQuality && equip.level >=
            UIEquipForwardConfigLoad.needMinLevel && equip.star >= 
            UIEquipForwardConfigLoad.needMinStar && SystemManager.IsModuleOpened(SystemManager.SystemEnum.equipAdvanced))
        {
            forward.gameObject.SetActive(true);
        }
        else
        {
            forward.gameObject.SetActive(false);
        }

        string kuangType = ItemQualityLoad.GetPropsframeByItemId(equip.itemid);
        if (!itemIconKuang.gameObject.activeSelf)
        {
            itemIconKuang.gameObject.SetActive(true);
        }

        itemIcon.Init(equip);

        equipTypeText.text = ItemTypeLoad.Get(equip.itemid).typeName;

        // Only the level prefix depends on the language. The level is cast to int before printing.
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            itemLevel.text = "lvl." + ((int)equip.level).ToString();
        }
        else
        {
            itemLevel.text = "Lv" + ((int)equip.level).ToString();
        }

        star.Init(equip.star);

        // The hero portrait appears only when roleData is set, that is, when the equipment is
        // worn.
        if (equip.roleData == null)
        {
            if (equipHeroIcon.activeSelf)
            {
                equipHeroIcon.SetActive(false);
            }
        }
        else
        {
            UIHelper.SetUISpriteTexture(equipHeroImage, equip.roleData.m_rolePrototype.icon, false);
            if (!equipHeroIcon.gameObject.activeSelf)
            {
                equipHeroIcon.gameObject.SetActive(true);
            }
        }

        // Hides every pooled row first, so rows left over from an item with more stats stay
        // hidden.
        for (int i = 0; i < attributeNormalList.Count; i++)
        {
            if (attributeNormalList[i].gameObject.activeSelf)
            {
                attributeNormalList[i].gameObject.SetActive(false);
            }
        }

        EquipTip tip = equip.GetTip();
        // Each entry pairs a stat name (item[0]) with its increase (item[1]). For example,
        // {"name", "12"} becomes "name: [3caff1]+12", where the bracket is an NGUI colour tag.
        List<string[]> result = EquipTip.CompareTipByChangLevel(equip, equip.level + 1);

        int tempIndex = 0;
        foreach (var item in result)
        {
            string color = "[3caff1]";
            // Grows the pool on demand by cloning the template under the same parent. A clone
            // starts at the template position and is moved a few lines below.
            if (tempIndex >= attributeNormalList.Count)
            {
                GameObject ga = Instantiate(attribute_normal.gameObject) as GameObject;
                ga.transform.parent = attribute_normal.transform.parent;
                ga.transform.localScale = Vector3.one;
                ga.transform.localPosition = attribute_normal.transform.localPosition;
                attributeNormalList.Add(ga.transform);
            }

            UILabel valueLable = attributeNormalList[tempIndex].FindChild("data").GetComponent<UILabel>();
            valueLable.text = item[0] + ": " + color + "+" + item[1];

            // Positions row n at n × normalAttriVertivalY below the template. With the template at
            // y = 0 and a spacing of 30, the third row (n = 2) goes to y = -60.
            attributeNormalList[tempIndex].localPosition = new Vector3(attributeNormalList[tempIndex].transform.localPosition.x,
                attribute_normal.localPosition.y - tempIndex * normalAttriVertivalY, attributeNormalList[tempIndex].transform.localPosition.z);

            if (!attributeNormalList[tempIndex].gameObject.activeSelf)
            {
                attributeNormalList[tempIndex].gameObject.SetActive(true);
            }

            ++tempIndex;
        }

        // The buff block starts normalToBuffVerticalY below the last row filled in the loop, which
        // is row tempIndex - 1.
        float m_cellHight = attributeNormalList[tempIndex - 1].transform.localPosition.y - normalToBuffVerticalY;

        // A tip for level + 1 with the same star, awaken data and forward state, so its buff lines
        // describe the equipment after the upgrade.
        EquipTip nextTip = new EquipTip(equip.prototype, equip.level + 1, equip.star,equip.equipAwakenDataDic, equip.forwardType, equip.forwardLevel);

        // Default top edge for the next section: the last row in the pool, minus its label height,
        // minus a 10-unit gap.
        float maxCellHeight = attributeNormalList[attributeNormalList.Count - 1].localPosition.y - attributeNormalList[attributeNormalList.Count - 1].transform.FindChild("data").GetComponent<UILabel>().height - 10;
        
        int m;
        // Reuses existing labels for the first buffTextList.Count lines and clones buffText for
        // the rest. m ends equal to the number of buff lines, and the loop after this one hides
        // every surplus label.
        for (m = 0; m < nextTip.buffTips.Count; m++)
        {
            if (m < buffTextList.Count)
            {
                buffTextList[m].text = nextTip.buffTips[m];
                buffTextList[m].transform.localPosition = new Vector3(buffTextList[m].transform.localPosition.x,
                    m_cellHight - m * buffVerticalY, buffTextList[m].transform.localPosition.z);
                if (!buffTextList[m].gameObject.activeSelf)
                {
                    buffTextList[m].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject ga = Instantiate(buffText.gameObject) as GameObject;
                ga.transform.parent = buffText.transform.parent;
                ga.transform.localScale = Vector3.one;
                ga.transform.localPosition = buffText.transform.localPosition;
                UILabel lable = ga.GetComponent<UILabel>();
                lable.text = nextTip.buffTips[m];

                ga.transform.localPosition = new Vector3(ga.transform.localPosition.x, m_cellHight - m * buffVerticalY, ga.transform.localPosition.z);

                buffTextList.Add(lable);

                if (!ga.activeSelf)
                {
                    ga.SetActive(true);
                }
            }
        }
        for (int i = m; i < buffTextList.Count; i++)
        {
            if (buffTextList[i].gameObject.activeSelf)
            {
                buffTextList[i].gameObject.SetActive(false);
            }
        }

        // When buff lines exist, the next section starts 15 units below the bottom edge of the
        // last label in the buff pool.
        if (nextTip.buffTips.Count > 0)
        {
            maxCellHeight = buffTextList[buffTextList.Count - 1].transform.localPosition.y - buffTextList[buffTextList.Count - 1].GetComponent<UILabel>().height - 15;
        }

        // The suit section appears only when a forward config exists for this forward type and
        // level.
        EquipForwardConfig forwardConfig = UIEquipForwardConfigLoad.GetByForwardState(equip.forwardType, equip.forwardLevel);
        if (forwardConfig != null)
        {
            suitAttriDataList.gameObject.SetActive(true);
            float suitAttriY = maxCellHeight;
            suitAttriDataList.transform.localPosition = new Vector3(suitAttriDataList.transform.localPosition.x, suitAttriY, 0);

            List<AttributeTip.Tip> suitAttriList = new List<AttributeTip.Tip>();
            // Each entry of suitInfo is one suit tier. Its info[0] is looked up as a buff
            // prototype id to get the tier's description.
            List<List<string>> suitInfo = UIEquipSuitConfigLoad.GetConfigStateIdList(equip.forwardType, equip.forwardLevel);
            AttributeTip.Tip suitTitle = new AttributeTip.Tip();
            suitTitle.uitext = StrUtil.GetStr("[de8800]【{0}{1}套装效果】", forwardConfig.name, UIItemTips4.c_Num1[forwardConfig.forwardLevel]);
            // The title row carries no active or inactive state.
            suitTitle.isActiveShow = false;
            suitAttriList.Add(suitTitle);

            EquipSuitConfig equipSuitConfig = null;
            // A suit config is looked up through the wearer's equipAgent, so it exists only for
            // worn equipment.
            if (equip.roleData != null)
            {
                equipSuitConfig = UIEquipSuitConfigLoad.GetOneConfig(equip.roleData.equipAgent, equip.forwardType, equip.forwardLevel);
            }

            // numIndex is the piece count of each tier. It starts at minSuitNumber and rises by
            // one per entry. A tier is active when the worn set's number reaches it: with
            // minSuitNumber 2 and number 3, tiers 2 and 3 are active and tier 4 is not.
            int numIndex = UIEquipSuitConfigLoad.minSuitNumber;
            foreach (List<string> info in suitInfo)
            {
                AttributeTip.Tip detailTip = new AttributeTip.Tip();
                detailTip.uitext = StrUtil.GetStr("[fff88c][{0}]套装:[ffffff]{1}", numIndex, MainThread.instance.buffManager.GetBuffPrototype(info[0]).explain);
                if (equip.roleData != null)
                {
                    if (equipSuitConfig != null && numIndex <= equipSuitConfig.number)
                    {
                        detailTip.isActive = true;
                    }
                    else
                    {
                        detailTip.isActive = false;
                    }
                    detailTip.isActiveShow = true;
                }
                else
                {
                    // Unworn equipment shows tiers with no active or inactive state.
                    detailTip.isActiveShow = false;
                }

                suitAttriList.Add(detailTip);
                numIndex++;
            }
            suitAttriDataList.SetList(suitAttriList);

            suitAttriDataList.ResetPosition();
        }
        else
        {
            suitAttriDataList.gameObject.SetActive(false);
        }

        // The awakening section appears only when the equipment has at least one awaken entry.
        if (equip.equipAwakenDataDic.Count > 0)
        {
            awakenDataList.gameObject.SetActive(true);
            // awakenY stays 0 when a suit list exists but its grid is null.
            float awakenY = 0;
            if (forwardConfig != null)
            {
                if (suitAttriDataList.grid != null)
                {
                    // Places the awakening list below the suit list, using one grid cell per suit
                    // row. For example, 4 rows of 30 units starting at y = -200 give -200 - 120 -
                    // 3 = -323.
                    awakenY = maxCellHeight - suitAttriDataList.itemObjList.Count * suitAttriDataList.grid.cellHeight - 3;
                }
            }
            else
            {
                // Without a suit section, this repeats the same bottom-edge calculation used for
                // maxCellHeight, from the buff labels or else from the stat rows.
                if (nextTip.buffTips.Count > 0)
                {
                    awakenY = buffTextList[buffTextList.Count - 1].transform.localPosition.y - buffTextList[buffTextList.Count - 1].GetComponent<UILabel>().height - 15;
                }
                else
                {
                    awakenY = attributeNormalList[attributeNormalList.Count - 1].localPosition.y - attributeNormalList[attributeNormalList.Count - 1].transform.FindChild("data").GetComponent<UILabel>().height - 10;
                }
            }
            awakenDataList.transform.localPosition = new Vector3(awakenDataList.transform.localPosition.x, awakenY, 0);

            List<AttributeTip.Tip> awakenAttriList = new List<AttributeTip.Tip>();
            AttributeTip.Tip awakenTitle = new AttributeTip.Tip();
            awakenTitle.uitext = StrUtil.GetStr("[de8800]【觉醒效果】");
            awakenTitle.isActiveShow = false;
            awakenAttriList.Add(awakenTitle);

            List<AwakenShow> awakenList = new List<AwakenShow>();
            foreach (var item in equip.equipAwakenDataDic)
            {
                awakenList.Add(new AwakenShow(item.Key, item.Value));
            }

            // Orders awaken entries by ascending openLevel, using a subtraction comparer.
            awakenList.Sort(delegate (AwakenShow a, AwakenShow b) {
                return a.openLevel - b.openLevel;
            });

            foreach (AwakenShow detailTip in awakenList)
            {
                AttributeTip.Tip awakenTip = new AttributeTip.Tip();
                // The description text comes from config, keyed by the awaken entry's type,
                // quality and level.
                awakenTip.uitext = UIEquipAwakenAttriConfigLoad.GetAwakenAttriDes(detailTip.awakenData.type, detailTip.awakenData.quality, detailTip.awakenData.level, true);

                awakenTip.isActiveShow = false;
                awakenAttriList.Add(awakenTip);
            }
            awakenDataList.SetList(awakenAttriList);

            awakenDataList.ResetPosition();
        }
        else
        {
            awakenDataList.gameObject.SetActive(false);
        }

        // The strengthen button is hidden when no strengthen config exists for the prototype
        // quality and star, or when that config's limit is 0.
        if ((UIEquipStrengthenConfigLoad.GetStrengthByKey(equipData.prototype.quality,equipData.star) == null) ||
            (UIEquipStrengthenConfigLoad.GetStrengthByKey(equipData.prototype.quality, equipData.star).limit == 0))
        {
            if (strengthen.gameObject.activeSelf)
            {
                strengthen.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!strengthen.gameObject.activeSelf)
            {
                strengthen.gameObject.SetActive(true);
            }
        }

        // Scrolls the detail view back to its start, since the content height may have changed.
        detailView.ResetPosition();
    }

    /// <summary>
    /// Opens the upgrade sub-panel for the shown equipment with Refresh as its completion callback.
    /// With nothing selected, it shows a hint instead.
    /// </summary>
    void Upgrade()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (equipData != null)
        {
            equipUpgradePanel.gameObject.SetActive(true);
            equipUpgradePanel.Init(equipData, Refresh);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前未选中任何装备"), 0);
        }
    }

    /// <summary>
    /// Same flow as Upgrade, but opens the strengthen tip panel.
    /// </summary>
    void Strengthen()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (equipData != null)
        {
            equipStrengthTip.gameObject.SetActive(true);
            equipStrengthTip.Init(equipData, Refresh);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前未选中任何装备"), 0);
        }
    }

    /// <summary>
    /// Opens the UIEquipForward panel through UIPanelBase.Show, passing the equipment and Refresh
    /// together in a ForwardData.
    /// </summary>
    void Forward()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (equipData != null)
        {
            ForwardData data = new ForwardData(equipData, Refresh);
            UIPanelBase.Show<UIEquipForward>(data);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前未选中任何装备"), 0);
        }
    }

    /// <summary>
    /// Drops the selection and hides the header, the stat rows and both lists.
    /// </summary>
    public void clearData()
    {
        equipData = null;
        if (headObj.activeSelf)
        {
            headObj.SetActive(false);
        }

        for (int i = 0; i < attributeNormalList.Count; i++)
        {
            if (attributeNormalList[i].gameObject.activeSelf)
            {
                attributeNormalList[i].gameObject.SetActive(false);
            }
        }

        suitAttriDataList.gameObject.SetActive(false);
        awakenDataList.gameObject.SetActive(false);

        // The loop starts at 1 because index 0 is the template buffText. That label stays active
        // and is blanked below instead of hidden.
        for (int i = 1; i < buffTextList.Count; i++)
        {
            if (buffTextList[i].gameObject.activeSelf)
            {
                buffTextList[i].gameObject.SetActive(false);
            }
        }

        buffText.text = string.Empty;
    }

	/// <summary>
	/// Registers both templates as pool entry 0 before any InitData call. Forward visibility here
	/// depends only on the module, and InitData adds the equipment checks.
	/// </summary>
	void Awake()
    {
        instance = this;

        attributeNormalList.Add(attribute_normal);
        buffTextList.Add(buffText);

        if (SystemManager.IsModuleOpened(SystemManager.SystemEnum.equipAdvanced))
        {
            forward.gameObject.SetActive(true);
        }
        else
        {
            forward.gameObject.SetActive(false);
        }
	}
}
