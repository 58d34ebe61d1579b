/*
 * Holds the hero's equipment slot views and the one-click upgrade button. InitData binds each slot
 * to this panel and the role and wires the button, and Refresh rebinds the slots with the stored
 * role. GoUpgrade runs three checks, each of which can stop with a hint, before opening the
 * one-click upgrade panel. The remaining getters return slot objects by position or by a
 * condition.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHeroInfoEquipRight : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy.
    /// </summary>
    public static UIHeroInfoEquipRight instance;

    //武器，衣服，饰品
    public List<UIHeroInfoEquipItemSlot> itemEquipSlotList = new List<UIHeroInfoEquipItemSlot>();

    public UIHeroInfoEquip equipContent;
    public UIHeroInfoEquipLeft leftContent;
    public UIHeroInfoEquipMiddle middleContent;
    public UIHeroInfoEquipRight rightContent;

    public UIButton button_uppgrade;
    public UIHeroInfoEquipOnceUpgrade onceUpgrade;

    private RoleData pRoleData;

    void OnDestroy()
    {
        instance = null;
    }

    public void InitData(RoleData roleData)
    {
        pRoleData = roleData;
        for (int i = 0; i < itemEquipSlotList.Count; i++)
        {
            itemEquipSlotList[i].InitData(this, roleData);
        }
        EventDelegate.Set(button_uppgrade.onClick, GoUpgrade);
    }

    public GameObject GetFirstItemGO()
    {
        return itemEquipSlotList[0].gameObject;
    }

    /// <summary>
    /// Checks only the first two slots and returns the first one with an empty itemId, so at least
    /// two slots must exist.
    /// </summary>
    public GameObject GetEmptyWeaponGO()
    {
        for (int i = 0; i < 2; i++)
        {
            var item = itemEquipSlotList[i];
            if (string.IsNullOrEmpty(item.itemId))
            {
                return item.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first of the first two slots that holds an item whose prototype quality is 2, or
    /// null.
    /// </summary>
    public GameObject GetBlueWeaponGO()
    {
        for (int i = 0; i < 2; i++)
        {
            var item = itemEquipSlotList[i];
            if (!string.IsNullOrEmpty(item.itemId))
            {
                if (item.nowSlotEquip.prototype.quality == 2)
                {
                    return item.gameObject;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Stops with a hint when the role wears nothing, when every worn piece has reached the
    /// summoner level, or when the upgrade gold total is 0. Otherwise it resets the strength
    /// effect, hides the role view and opens the one-click upgrade panel.
    /// </summary>
    private void GoUpgrade()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // 判断是否有装备可以升级

        // if no
        if (pRoleData.equipAgent.GetSlotEquips().Count == 0)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前身上没有任何装备"));
            return;
        }

        // A single piece below the summoner level clears the flag and ends the scan.
        bool isAllUpToSummoner = true;
        foreach (var item in pRoleData.equipAgent.GetSlotEquips())
        {
            if (item.Value.level < GameData.instance.summoner.level)
            {
                isAllUpToSummoner = false;
                break;
            }
        }

        if (isAllUpToSummoner)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前身上装备的所有装备已经达到召唤师的等级"));
            return;
        }
        if (!IsCanUpgrade())
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("身上金币不足，身上任何装备都无法升级"));
            return;
        }

        UIHeroInfoStrengthEffectShow.instance.BackFirstState();
        UIHeroInfoPanel.instance.SetRoleViewShow(false);
        onceUpgrade.gameObject.SetActive(true);
        onceUpgrade.InitAllData(pRoleData);
    }

    public void ShowItemDetail(int index)
    {
        // An index at or past the slot count is ignored.
        if (index < itemEquipSlotList.Count)
        {
            itemEquipSlotList[index].ToDetail();
        }
    }

    /// <summary>
    /// True when the gold total reported for upgrading all equips, computed with the summoner
    /// level, is positive.
    /// </summary>
    bool IsCanUpgrade()
    {
        return pRoleData.equipAgent.m_upgradeAgentNew.GetAllEquipUpgradeGold((int)GameData.instance.summoner.level) > 0;
    }

    /// <summary>
    /// Rebinds every slot using the role stored by InitData, so InitData must have run first.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < itemEquipSlotList.Count; i++)
        {
            itemEquipSlotList[i].InitData(this, pRoleData);
        }
    }

    void Awake()
    {
        instance = this;
    }
}
