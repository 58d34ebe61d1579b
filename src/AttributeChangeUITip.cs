/*
 * Takes a snapshot of a role's attribute set and capacity value when constructed. When TipShow is
 * called while the game is in the main city, it shows hint popups that compare that snapshot with
 * the new values. It then refreshes the main city panel if that panel is on top. The snapshot is
 * never replaced, so every call compares against the values from construction.
 */
using UnityEngine;

//对属性变化和战力变化的数值变化界面显示情况进行单独处理;
public class AttributeChangeUITip
{
    //预存的数据，属性和战力;
    private ComAttribute lastAttribute;
    private int lastCapacity = -1;

    //设置预存数据;
    public AttributeChangeUITip(ComAttribute attribute, int capacity)
    {
        lastAttribute = attribute.Clone();
        lastCapacity = capacity;
    }

    //UI变化信息显示;
    public void TipShow(ComAttribute attribute, int capacity)
    {
        // 要跳转到主城才会刷新
        if (MainThread.instance.IsMainCity())
        {
            ComAttribute newAttribute = attribute.Clone();
            if (null != lastAttribute)
            {
                MainThread.instance.nguiManager.hintPanel.attributeHintManager.AddHint(lastAttribute, newAttribute);
            }
            // -1 is the field's initial value and marks "no capacity recorded", so the capacity
            // hint only appears once a real capacity was stored.
            if (-1 != lastCapacity)
            {
                MainThread.instance.nguiManager.hintPanel.ShowCapacityHint(lastCapacity, capacity);
            }

            // mainCityAgent may be absent, so the panel lookup falls back to null and TopCheck is
            // skipped.
            UIPanelMainCity mainCity = NGUIManager.instance.mainCityAgent != null ? NGUIManager.instance.mainCityAgent.lastPanel : null;
            if (mainCity != null && mainCity.IsTop(null) == true)
            {
                mainCity.TopCheck(false);
            }
        }
    }
}
