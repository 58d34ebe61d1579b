/*
 * Drives a slide-out panel that shows a role's total equipment stars and strength-reward list,
 * using three states: hidden, animating and open. One button moves between states with a position
 * tween, and clicks during a tween are ignored, so each open or close finishes before the next
 * starts. Opening refreshes the data from roleData and hides the role view; closing shows the role
 * view again once the tween ends. A checkbox toggles and stores a per-role wing-hide flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHeroInfoStrengthEffectShow : MonoBehaviour
{
    public enum ShowState { ShowOpen, ShowAni, ShowHide }

    /// <summary>
    /// Set in Awake to the latest instance, so only one panel is reachable through it.
    /// </summary>
    public static UIHeroInfoStrengthEffectShow instance;

    public UIHeroInfoGetStrengthTip getStrengthShowTip;
    public UIButton button_openShow;
    public UnityEngine.GameObject showObj;
    public UnityEngine.GameObject shade;
    public UIButton button_shade;
    public UIHeroInfoStrengthEffectShow.ShowState showState;
    public UILabel allStar;
    public RoleData roleData;
    public UIButton hideWing_kuang;
    public UnityEngine.GameObject hideWing_gou;
    public UnityEngine.Vector3 firstPosition;
    public UnityEngine.Vector3 targetPosition;
    public float moveTime;
    public UIItemList itemList;

    private void Awake()
    {
        instance = this;

        EventDelegate.Set(this.button_openShow.onClick, new EventDelegate.Callback(this.DealShow));
        EventDelegate.Set(this.hideWing_kuang.onClick, new EventDelegate.Callback(this.HideWing));

        // Starts hidden, so the first click opens the panel.
        this.showState = UIHeroInfoStrengthEffectShow.ShowState.ShowHide;
    }

    void HideWing()
    {
        // The toggle stays locked until the role reaches the star count of the first entry in its
        // reward list.
        ItemStrongTotalLoad.StrongTotleInfo firstInfo = ItemStrongTotalLoad.GetRoleBuffsList(this.roleData.roleid)[0];
        if (ItemStrongTotalLoad.GetCurTotalStar(this.roleData.equipAgent) < firstInfo.star)
        {
            return;
        }

        this.hideWing_gou.SetActive(!this.hideWing_gou.activeSelf);
        // The stored flag follows the checkbox's new visible state.
        LocalDataGlobal.SetWingHide(this.roleData.roleid, this.hideWing_gou.activeSelf);
    }

    public void SetRoleData(RoleData roleData)
    {
        this.roleData = roleData;
    }

    public void InitData(RoleData roleData)
    {
        this.roleData = roleData;

        Dictionary<int, Equip> dic = roleData.equipAgent.GetSlotEquips();
        int star = 0;

        // The label total is the plain sum of the star values of each slotted piece of equipment.
        foreach (Equip equip in dic.Values)
        {
            star += equip.star;
        }

        this.allStar.text = star.ToString();

        this.hideWing_gou.SetActive(LocalDataGlobal.IsWingHide(roleData.roleid));

        //-- Buffer
        this.itemList.SetList(ItemStrongTotalLoad.GetRoleBuffsList(roleData.roleid));
    }

    void DealShow()
    {
        this.DealShowState(null);
    }

    /// <summary>
    /// Snaps back to the closed position with no tween and no callback, ending the open state at
    /// once.
    /// </summary>
    public void BackFirstState()
    {
        showState = UIHeroInfoStrengthEffectShow.ShowState.ShowHide;
        UnityEngine.GameObject showGo = this.showObj;
        showGo.transform.localPosition = this.firstPosition;
    }
    public void DealShowState(Action fun = null)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        switch (this.showState)
        {
            case UIHeroInfoStrengthEffectShow.ShowState.ShowOpen:
                {
                    this.showState = UIHeroInfoStrengthEffectShow.ShowState.ShowAni;
                    TweenPosition hideTween = TweenPosition.Begin(this.showObj, this.moveTime, this.firstPosition);
                    hideTween.SetOnFinished(delegate
                    {
                        this.showState = UIHeroInfoStrengthEffectShow.ShowState.ShowHide;
                        UIHeroInfoPanel.instance.SetRoleViewShow(true);

                        // The optional callback runs only after a close finishes; the opening path
                        // ignores it.
                        if (fun != null)
                            fun();
                    });
                    return;
                }
            case UIHeroInfoStrengthEffectShow.ShowState.ShowAni:
                {
                    return;
                }
            case UIHeroInfoStrengthEffectShow.ShowState.ShowHide:
                {
                    this.showState = UIHeroInfoStrengthEffectShow.ShowState.ShowAni;
                    // Data is rebuilt on every open, so changes made while the panel was closed
                    // appear.
                    this.InitData(this.roleData);
                    UIHeroInfoPanel.instance.SetRoleViewShow(false);

                    TweenPosition showTween = TweenPosition.Begin(this.showObj, this.moveTime, this.targetPosition);
                    showTween.SetOnFinished(delegate
                    {
                        this.showState = UIHeroInfoStrengthEffectShow.ShowState.ShowOpen;
                    });
                    break;
                }
        }
    }
}
