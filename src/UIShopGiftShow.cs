/*
 * Panel that lists gift contents. Its parameter is either a packed string or a ready list of
 * string arrays, and the rows go to a UIItemList. It keeps the most recently updated instance in a
 * static field and hides its title when closed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIShopGiftShow : UIPanelBase
{
    public UIButton button_enter;

    public UIItemList itemList;

    public UILabel title;

    public static UIShopGiftShow instance;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;

        EventDelegate.Set(button_enter.onClick, ClosePanel);
        UpdatePanel(parms);
    }

    public override void UpdatePanel(object parms)
    {
        // A parameter of any other type leaves the list unchanged, but instance is still set.
        if (parms is string)
        {
            string showData = (string)parms;
            InitData(showData);
        }
        else if (parms is List<string[]>)
        {
            List<string[]> shopItemList = (List<string[]>)parms;
            InitData(shopItemList);
        }

        instance = this;
    }
    /// <summary>
    /// panel回收
    /// </summary>
    public override void ClosePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        base.ClosePanel();
        title.gameObject.SetActive(false);
    }


    public void InitData(string data)
    {
        List<string[]> iconShowList = new List<string[]>();
        // Entries are split on '|' and fields on '*': "a*1|b*2" becomes rows [a, 1] and [b, 2].
        string[] iconString = data.Split('|');
        for (int i = 0; i < iconString.Length; i++)
        {
            string[] iconData = iconString[i].Split('*');
            iconShowList.Add(iconData);
        }

        itemList.SetList(iconShowList);
        itemList.ResetPosition();
    }

    public void InitData(List<string[]> shopItemList)
    {
        itemList.SetList(shopItemList);
        itemList.ResetPosition();
    }
}
