/*
 * One equipment slot of the hero equipment panel: it shows the equip worn in slotIndex by the
 * given role, or an empty add state, and marks it with hint markers. InitData first hides every
 * marker, then InitShowData reads the role's slot dictionary and hands off to EquipState when an
 * equip is found, or to NoEquipState when the slot is empty. Both of those scan the summoner's
 * equips for the same slot index. Clicking the slot runs ToDetail, which opens the middle
 * content's detail or list view. PutOn and PutOff need pRoleData, so InitData must run first.
 * RoleEquipRecommend tests an item's type against the hero prototype's recommended equip ids.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

//装备界面 装备栏 装备icon
public class UIHeroInfoEquipItemSlot : MonoBehaviour {


    //图标
    public GameObject imageIconObj;                     //有物体说明有装备，没有该物体，显示“加”状态
    public UIItemIcon itemIcon;

    //状态
    public GameObject state_upgrade;                    //升级
    public GameObject state_change;                     //找到更好的
    public GameObject state_add;                        //加，显示预览
    public GameObject state_strength;                   //物体强化
    public GameObject state_forward;                    //物体进阶
    public GameObject state_awaken;                     //觉醒状态

    //按钮功能
    public UIButton button_area;                        //跳转到装备详情或列表

    public enum SlotType
    {
        weapons,
        armor,
        ornament,
        shoes
    };
    public SlotType slotType;
    /// <summary>
    /// Key into the role's slot dictionary and into the summoner's per-slot equip lists, and the
    /// index sent with put-on and put-off requests.
    /// </summary>
    public int slotIndex;
    UIHeroInfoEquipRight rightManager;
    public string itemId;
    int itemLevel;
    public Equip nowSlotEquip;
    RoleData pRoleData;
    /// <summary>
    /// Set only by NoEquipState: true when the summoner holds at least one equip for this slot,
    /// even if none is recommended.
    /// </summary>
    private bool isCanDetail;
    Action OnHeroGuide = null;

    //将数据显示出来
    public void InitData(UIHeroInfoEquipRight right,RoleData roleData)
    {
        rightManager = right;
        pRoleData = roleData;
        // EquipState and NoEquipState only ever switch markers on, so they are all cleared here;
        // otherwise markers left over from a previous role or refresh would stay visible.
        if (state_upgrade.gameObject.activeSelf) state_upgrade.gameObject.SetActive(false);
        if (state_change.gameObject.activeSelf) state_change.gameObject.SetActive(false);
        if (state_add.gameObject.activeSelf) state_add.gameObject.SetActive(false);
        if (state_strength.gameObject.activeSelf) state_strength.gameObject.SetActive(false);
        if (state_forward.gameObject.activeSelf) state_forward.gameObject.SetActive(false);
        if (state_awaken.gameObject.activeSelf) state_awaken.gameObject.SetActive(false);
        InitShowData(roleData);
        // EventDelegate.Set replaces the click list rather than adding to it, so calling InitData
        // again does not stack ToDetail handlers.
        EventDelegate.Set(button_area.onClick, ToDetail);
    }


    //穿装备
    public void PutOn(Equip changeEquip, UIHeroInfoEquipChange equipChange)
    {
        // Only sends the request with this slot's index, the chosen equip and the role; this
        // method changes no slot display itself.
        Singleton<PutNetMessge>.Instance.SendPutOnRequest(slotIndex, changeEquip, pRoleData);
    }

    //脱装备
    public void PutOff()
    {
        // nowSlotEquip is assigned only when InitShowData found an equip in this slot.
        Singleton<PutNetMessge>.Instance.SendPutOffRequest(slotIndex, nowSlotEquip, pRoleData);
    }

    //装备界面 将数据显示出来
    void InitShowData(RoleData roleData)
    {
        Dictionary<int, Equip> slots = roleData.equipAgent.GetSlotEquips();
        if (slots.ContainsKey(slotIndex))
        {
            if (!imageIconObj.gameObject.activeSelf) imageIconObj.gameObject.SetActive(true);
            Equip equip = slots[slotIndex];
            nowSlotEquip = equip;
            itemId = equip.itemid;
            // Stored as an int for the upgrade checks in EquipState.
            itemLevel = (int)equip.level;
            //显示icon
            itemIcon.Init(equip, 0, false, false, ItemTipsType.ItemSmallTips);
            EquipState(itemId);
        }
        else
        {
            if (imageIconObj.gameObject.activeSelf) imageIconObj.SetActive(false);
            NoEquipState();
        }

    }

    //有装备  找到装备对比
    void EquipState(string itemId)
    {

        // Markers are chosen in priority order. First, a change marker if the worn item is not
        // recommended and any free (roleData null) recommended item exists. Next, a change marker
        // for a free recommended item of higher prototype quality. Next, an upgrade marker. Each
        // of these returns at once; strength, forward and awaken can then all show together.
        List<Equip> equips = GameData.instance.summoner.equip.GetEquips(slotIndex);
        if (!RoleEquipRecommend.isRecommend(itemId, pRoleData))
        {
            foreach (var item in equips)
            {
                if (RoleEquipRecommend.isRecommend(item.itemid, pRoleData) && item.roleData == null)
                {
                    state_change.gameObject.SetActive(true);
                    return;
                }
            }
        }
        foreach (var item in equips)
        {
            if (item.itemid != itemId && item.roleData == null)
            {
                // The active check keeps this loop from firing again once a change marker is
                // already showing.
                if ((ItemPrototypeLoad.GetItemPrototype(item.itemid)).quality > (ItemPrototypeLoad.GetItemPrototype(itemId)).quality && (!state_change.gameObject.activeSelf))
                {
                    if (item.roleData == null && RoleEquipRecommend.isRecommend(item.itemid, pRoleData))
                    {
                        state_change.gameObject.SetActive(true);
                        return;
                    }

                }
            }
        }
        // Example: item level 9 with summoner level 10 asks GetCanUpgradeData(9, 10); at level 10
        // or above no upgrade is offered.
        if (itemLevel < GameData.instance.summoner.level)
        {

            if (pRoleData.equipAgent.m_upgradeAgentNew.GetCanUpgradeData(itemLevel, itemLevel + 1) != null)
            {
                if (!state_upgrade.gameObject.activeSelf) state_upgrade.gameObject.SetActive(true);
                return;
            }


        }
        // These three checks are independent, so more than one marker can be shown at once.
        if (pRoleData.equipAgent.m_strengthAgentNew.IsEquipCanStrength(nowSlotEquip) && !state_strength.gameObject.activeSelf)
        {
            state_strength.gameObject.SetActive(true);
        }
        if (pRoleData.equipAgent.m_forwardAgentNew.IsEquipCanForward(nowSlotEquip) && !state_forward.gameObject.activeSelf)
        {
            state_forward.gameObject.SetActive(true);
        }

        if (pRoleData.equipAgent.m_AwakenAgentNew.IsEquipPromptAwaken(nowSlotEquip) && !state_awaken.gameObject.activeSelf)
        {
            state_awaken.gameObject.SetActive(true);
        }
    }

    //没装备  找到装备预览对比
    void NoEquipState()
    {
        List<Equip> equips = GameData.instance.summoner.equip.GetEquips(slotIndex);
        if (equips.Count > 0)
        {
            isCanDetail = true;
            foreach (var item in equips)
            {
                // The add marker needs a free, recommended item; the first match is enough, so the
                // loop stops there.
                if (item.roleData == null && RoleEquipRecommend.isRecommend(item.itemid, pRoleData))
                {
                    state_add.gameObject.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            isCanDetail = false;
        }
    }


    //跳转详情或者列表
    public void ToDetail()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        //身上的装备将详情
        if (imageIconObj.gameObject.activeSelf)
        {
            UIHeroInfoStrengthEffectShow.instance.BackFirstState();
            rightManager.middleContent.ChangeToContent_equipAttri(this,nowSlotEquip);
        }
        //没有装备跳转列表
        else if(isCanDetail)
        {
            // The list is opened for an empty slot only when isCanDetail says the summoner has
            // equips for it.
            rightManager.middleContent.ChangeToContent_equipList(this, slotIndex);
            UIHeroInfoStrengthEffectShow.instance.BackFirstState();
        }
        else
        {
            // Otherwise there is nothing to pick, so a hint is shown instead of opening a view.
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前孔位没有任何装备"), 0);
        }
        
        
    }



    public void SetHeroGuide(Action sysAction)
    {
        OnHeroGuide = sysAction;
    }

}

public class RoleEquipRecommend
{
    /// <summary>
    /// Maps the item to its type and scans the hero prototype's recommendEquipId for it; an empty
    /// array gives false.
    /// </summary>
    public static bool isRecommend(string itemId, RoleData pRoleData)
    {
        bool isRecommend = false;
        int type = ItemPrototypeLoad.GetTypeByItemId(itemId);

        int[] r = MainThread.instance.roleManager.GetHeroPrototype(pRoleData.m_rolePrototype.id).recommendEquipId;
        for (int i = 0; i < r.Length; i++)
        {
            if (type == r[i])
            {
                isRecommend = true;
                break;
            }
        }
        return isRecommend;
    }
}
