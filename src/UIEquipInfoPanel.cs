/*
 * Runs the equipment window, which has three tabs: upgrade, compose and decompose. Open stores an
 * optional close callback and asks the UI manager to show the panel. InitImp then binds the panel
 * to the shared equip-info agent and wires the tab and close buttons. UpdatePanel resets the
 * filter screen, picks or refreshes a tab from its parameter, and updates the compose badge. After
 * the opening animation, OnOpenAniEnd repositions the active tab's scroll list. ClosePanel runs
 * the stored callback once.
 */
using UnityEngine;
using System;

public class UIEquipInfoPanel : UIPanelBase
{
    public UIEquipInfoScreen screenPanel;
    // 装备升级
    public UIEquipInfoUpgrade content_upgrade;
    // 装备合成
    public UIEquioInfoCompose content_compose;
    // 装备分解
    public UIEquipInfoDecomposition content_decomposition;
    public UIButton button_toUpgrade;
    public UIButton button_toCompose;
    public UIButton button_toDecompose;
    public UIButton button_close;
    public UILabel canComposeNum;

    UIEquipInfoAgent equipInfoAgent;

    /// <summary>
    /// Static, so Open can store it before any panel instance exists. ClosePanel invokes it once
    /// and then clears it, so a later close without a new callback does nothing.
    /// </summary>
    static Action closeFunc = null;

    // 打开面板
    public static void Open(object parms = null, Action closeFun = null)
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO), parms, false);
        closeFunc = closeFun;
    }

    // 初始化面板
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        
        equipInfoAgent = mainThread.nguiManager.equipInfoAgent;
        // The agent keeps this panel, so later agent calls such as IsCanComposeData and
        // ShowEquipIsMax act on it.
        equipInfoAgent.InitPanel(this);

        EventDelegate.Set(button_toUpgrade.onClick, toUpgrade);
        EventDelegate.Set(button_toCompose.onClick, toCompose);
        EventDelegate.Set(button_toDecompose.onClick, toDecompose);
        EventDelegate.Set(button_close.onClick, ClosePanel);
    }

    /// <summary>
    /// Clears all three tab toggles, then checks and loads one. Type 1 is upgrade, 2 is compose and
    /// 3 is decompose. Any other value leaves every toggle unchecked and loads nothing.
    /// </summary>
    public void SetOpenToggle(int type, string toItemId = null)
    {
        //先将所有类型的tggle按钮值设置为非选中状态
		button_toUpgrade.gameObject.GetComponent<UIToggle>().value = false;
        button_toCompose.gameObject.GetComponent<UIToggle>().value = false;
        button_toDecompose.gameObject.GetComponent<UIToggle>().value = false;

        switch (type)
		{
			// 1为装备升级
            case 1:
        		button_toUpgrade.gameObject.GetComponent<UIToggle>().value = true;
                toUpgrade();
				break;
			// 2为装备合成
            case 2:
                // With an item id, the compose tab opens with that target passed to Init. Without
                // one, Init gets null.
                if (toItemId != null)
                {
                    toComposeS(toItemId);
                }
                else
                {
                    toCompose();
                }
        		button_toCompose.gameObject.GetComponent<UIToggle>().value = true;
				break;
			// 3为装备分解
			case 3:
        		button_toDecompose.gameObject.GetComponent<UIToggle>().value = true;
                toDecompose();
				break;
		}
    }

    // 更新面板
    public override void UpdatePanel(object parms)
    {
        // Marks the upgrade toggle as the starting tab each time the panel updates.
        button_toUpgrade.gameObject.GetComponent<UIToggle>().startsActive = true;

        // Resets the shared filter screen to everything selected before any tab reloads its list.
        screenPanel.Init();

        // Without a parameter, each tab content that is already active is reinitialised, so a
        // refresh keeps the current tab.
        if (parms == null)
        {
            if (content_upgrade.gameObject.activeSelf)
            {
                toUpgrade();
            }
            if (content_compose.gameObject.activeSelf)
            {
                toCompose();
            }
            if (content_decomposition.gameObject.activeSelf)
            {
                toDecompose();
            }
        }
        else if (parms is int)
        {
            SetOpenToggle((int)parms);
        }else if (parms is string[])
        {
            // A string array carries the tab type as a number string at index 0 and a target item
            // id at index 1. For example, {"2", id} opens compose aimed at that id. int.Parse
            // throws on non-numeric text, and an array shorter than two throws on strs[1].
            string[] strs = parms as string[];
            int type = int.Parse(strs[0]);
            SetOpenToggle(type, strs[1]);
        }

        SetCanComposeData();
    }

    public void SetCanComposeData()
    {
        // Drives the compose badge. A count of 0 or less hides the badge's parent object, 1 to 9
        // shows the digit, and 10 or more shows "9+". For example, 12 shows "9+".
        int composeCount = equipInfoAgent.IsCanComposeData();
        if (composeCount > 0)
        {
            if (composeCount < 10)
            {
                canComposeNum.text = composeCount.ToString();
                canComposeNum.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                canComposeNum.text = "9+";
                canComposeNum.transform.parent.gameObject.SetActive(true);
            }
        }
        else
        {
            canComposeNum.transform.parent.gameObject.SetActive(false);
        }
    }

	// 点击 装备升级  按钮
    void toUpgrade()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        content_upgrade.gameObject.SetActive(true);
        content_upgrade.Init();
    }

    void toComposeS(string itemId = null)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        content_compose.gameObject.SetActive(true);
        content_compose.Init(itemId);
    }

    // 点击 装备合成  按钮
    void toCompose()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        content_compose.gameObject.SetActive(true);
		content_compose.Init(null);
	}

	// 点击 装备分解  按钮
	public void toDecompose()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        content_decomposition.gameObject.SetActive(true);
        content_decomposition.Init();
    }

    // 面板销毁时调用
    override protected void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        base.ClosePanel();
        // The one-click decompose singleton exists only while its object is alive, hence the null
        // check before Reset.
        if (UIEquipOnceDecompose.instance != null)
        {
            UIEquipOnceDecompose.instance.Reset();
        }
        if (closeFunc != null)
        {
            closeFunc();
            closeFunc = null;
        }
    }

    /// <summary>
    /// Runs after the opening animation. Scroll lists are repositioned here, once the animation no
    /// longer moves their layout.
    /// </summary>
    public override void OnOpenAniEnd()
    {
        if (this.content_upgrade.gameObject.activeSelf)
        {
            equipInfoAgent.ShowEquipIsMax(null, null);
            this.content_upgrade.equipItemList.ResetPosition();
        }
        else if (this.content_compose.gameObject.activeSelf)
        {
            this.content_compose.scrollDetail.ResetPosition();
            this.content_compose.scrollDetail.UpdatePosition();
            // Compose first tries to scroll to its target equipment. If that returns false, it
            // falls back to the same agent call used by the upgrade tab.
            bool moveToTargetEquip = this.content_compose.MoveToTargetEquip();
            if (!moveToTargetEquip)
            {
                equipInfoAgent.ShowEquipIsMax(null, null);
            }
        }
    }
}
