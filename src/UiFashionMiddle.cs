/*
 * Middle fashion panel that lists attributes and slides a sub-object between two positions when a
 * button is clicked. When GeiCurListInfo returns fashions, it sums their attributes; when that
 * list is empty, it shows the attributes of the first fashion id for the role instead. Init with
 * isFirst true must come first, since it stores the role and fashion data that later refreshes
 * with isFirst false reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiFashionMiddle : MonoBehaviour 
{
    public UIButton m_toShowAttri;//转换按钮
    public UIScrollView m_scroll;
    //属性显示
    public UIItemExGroup m_itemGrop;
    //动画相关
    public GameObject m_goGo;//动画游戏物体
    public Vector3 m_firstPosition;//第一个坐标
    public Vector3 m_endPosition;//第二个坐标
    private FashionData m_fashionData;
    public float m_time;
    private RoleData m_roleData;
    private ShowPanelState m_state;
    /// <summary>
    /// Keyed by the tip's display text, so tips with the same text from different fashions merge
    /// into one entry.
    /// </summary>
    private Dictionary<string,AttributeTip.Tip> m_ttriDic = new Dictionary<string,AttributeTip.Tip>();
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="roledata">要显示的数据</param>
    /// <param name="isFirst">是否是第一次显示</param>
    public void Init(RoleData roledata, bool isFirst = true)
    {
        // With isFirst false, all setup is skipped and only the attribute list is rebuilt from the
        // stored fashion data.
        if (isFirst == true)
        {
            m_scroll.ResetPosition();
            m_state = ShowPanelState.ShowOpen;
            EventDelegate.Set(m_toShowAttri.onClick, OnClickShowPanle);
            m_fashionData = roledata.fashionData;
            m_roleData = roledata;
            m_goGo.transform.localPosition = m_firstPosition;
        }
        SetAttribution();
    }
    private void SetAttribution()
    {
        // Cleared on every rebuild so sums do not carry over from the previous call.
        m_ttriDic.Clear();
        List<FashionInfo> list = m_fashionData.GeiCurListInfo();
        ItemShowTip iteminfo = null;
        List<AttributeTip.Tip> tips = null;
        // When the list is empty, the panel falls back to the first fashion id for this role and
        // lists its tips one per label without merging.
        if (list.Count <= 0)
        {
            string costString = FashionInfo.GetFirstId(m_roleData);
            iteminfo = new ItemShowTip(costString, ItemShowTip.ShowType.Fashion);
            tips = new List<AttributeTip.Tip>(iteminfo.tips);
            m_itemGrop.SetGroupItemCount(tips.Count);
            for (int i = 0; i < tips.Count; i++)
            {
                UILabel tempLabel = m_itemGrop.GetItem<UILabel>(i);
                tempLabel.text = string.Format("{0}: [3badee]{1}", tips[i].uitext, tips[i].uiValue);
            }
        }
        else
        {
            // For example, two fashions that each give a tip with the same text, worth 100 and 50,
            // end up as one line showing 150.
            for (int i = 0; i < list.Count; i++)
            {
                iteminfo = new ItemShowTip(list[i].m_prop_id, ItemShowTip.ShowType.Fashion);
                for (int j = 0; j < iteminfo.tips.Count; j++)
                {
                    SetInDic(iteminfo.tips[j]);
                }
            }
            // The label order follows the dictionary's enumeration order.
            m_itemGrop.SetGroupItemCount(m_ttriDic.Count);
            int k = 0;
            foreach (KeyValuePair<string, AttributeTip.Tip> temp in m_ttriDic)
            {
                UILabel tempLabel = m_itemGrop.GetItem<UILabel>(k);
                tempLabel.text = string.Format("{0}: [3badee]{1}", temp.Key, temp.Value.uiValue);
                k ++;
            }
        }
    }
    /// <summary>
    /// 添加进字典
    /// </summary>
    private void SetInDic(AttributeTip.Tip tip)
    {
        if (!m_ttriDic.ContainsKey(tip.uitext))
        {
            m_ttriDic.Add(tip.uitext, tip);
        }
        else
        {
            // The tip object stored first for a text is changed in place, so its value becomes the
            // running sum of every matching tip.
            m_ttriDic[tip.uitext].value += tip.value;
            // Rate attributes other than MP are reformatted through AttributeTip.GetTextValue;
            // every other attribute shows the raw sum as text.
            if (m_ttriDic[tip.uitext].IsRate() == true &&
                m_ttriDic[tip.uitext].attriDefine.type != AttributeDefine.Type.MP)
            {
                m_ttriDic[tip.uitext].uiValue = AttributeTip.GetTextValue(m_ttriDic[tip.uitext].value, 0f, true);
            }
            else
            {
                m_ttriDic[tip.uitext].uiValue = m_ttriDic[tip.uitext].value.ToString();
            }
        }
    }
    /// <summary>
    ///切换左右页
    /// </summary>
    private void OnClickShowPanle()
    {
        // Clicks are ignored while a tween is running, because ShowIng does nothing. Each finished
        // tween sets the state that the next click reads.
        switch (m_state)
        {
            case ShowPanelState.ShowOpen:
                m_state = ShowPanelState.ShowIng;
                TweenPosition tweenpos = TweenPosition.Begin(m_goGo, m_time, m_firstPosition);
                tweenpos.SetOnFinished(() => { m_state = ShowPanelState.ShowClose; });
                break;
            case ShowPanelState.ShowIng:
                break;
            case ShowPanelState.ShowClose:
                m_state = ShowPanelState.ShowIng;
                TweenPosition tweenpos1 = TweenPosition.Begin(m_goGo, m_time, m_endPosition);
                tweenpos1.SetOnFinished(() => { m_state = ShowPanelState.ShowOpen; });
                break;
            default:
                break;
        }
    }
    public enum ShowPanelState
    {
        ShowOpen,
        ShowIng,
        ShowClose,
    }
}
