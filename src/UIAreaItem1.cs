/*
 * One row of the area list on the server select screen. Init or ToUpdate gives it an area and an
 * index, and the label shows the area name. A button press stores the row's index in the shared
 * static choosedIndex, then hands the area and row type to the callback.
 */
using System;
using UnityEngine;

public class UIAreaItem1 : MonoBehaviour
{
    public class AreaCxt
    {
        public UIAreaItem1.AreaType areaType;
        public UILogonAgent.AreaInfoEx areaInfo;
        public Action<UILogonAgent.AreaInfoEx, UIAreaItem1.AreaType> func;

        public AreaCxt(UIAreaItem1.AreaType areaType, UILogonAgent.AreaInfoEx areaInfo, Action<UILogonAgent.AreaInfoEx, UIAreaItem1.AreaType> func)
        {
            this.areaType = areaType;
            this.areaInfo = areaInfo;
            this.func = func;
        }
    }

    public enum AreaType
    {
        My,
        Recommend,
        NormalArea
    }

    public UIItemEx itemEx;

    public UILabel label;

    public UIButton buttonOnclick;

    public UILogonAgent.AreaInfoEx info;

    public Action<UILogonAgent.AreaInfoEx, UIAreaItem1.AreaType> func;

    public UIAreaItem1.AreaType areaType;

    private int areaIndex;

    /// <summary>
    /// Static, so it holds the index of the last row clicked across all rows; UIPanelServerSelect
    /// reads it to restore highlights on reused rows.
    /// </summary>
    public static int choosedIndex;

    public void Init(UIAreaItem1.AreaCxt cxt)
    {
        this.areaType = cxt.areaType;
        this.func = cxt.func;
        this.UpdateData(cxt.areaInfo);
    }

    public void ToUpdate(UILogonAgent.AreaInfoEx info, int index)
    {
        this.areaIndex = index;
        this.UpdateData(info);
    }

    public void UpdateData(UILogonAgent.AreaInfoEx info)
    {
        this.info = info;
        // A null area, as passed for the My and Recommend rows, leaves the label text as it was.
        if (info != null)
        {
            this.label.text = info.area;
        }
    }

    public void ShowDetail()
    {
        if (this.func != null)
        {
            UIAreaItem1.choosedIndex = this.areaIndex;
            this.func(this.info, this.areaType);
        }
    }

    private void Awake()
    {
        EventDelegate.Add(this.buttonOnclick.onClick, new EventDelegate.Callback(this.ShowDetail));
    }
}
