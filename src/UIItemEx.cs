using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 多状态控件: each UIItemExElement stores one value per state; SetState applies state n to every
/// element, blending over time where the element's state is smooth. A click on the item's collider
/// calls the AddClick listeners with the item.
/// </summary>
[AddComponentMenu("NGUI/UI/NGUI ItemEx")]
public class UIItemEx : MonoBehaviour
{
    /// <summary>
    /// The int values are passed to SetState, so they are state indexes of the item.
    /// </summary>
    public enum ItemExState
    {
        Normal = 0,
        Gray = 1,
        EnableButtonActive = 0,
        DisableButtonActive = 1,
        BattleSettngToggle_noactive = 0,
        BattleSettngToggle = 1,
    }
    public enum State
    {
        None = 0,
        Big = 1,
        NotGet = 0,
        Exist = 1,
    }
    public enum ExState
    {
        EB_CrossWin = 0,
        EB_CrossLose,
        EB_CrossDafen,
        EB_CrossBefen,
    }
    public enum BtnState
    {
        UP = 0,
        Down,
    }
    public enum ContentType
    {
        Left = 0,
        Center,
        Right,
    }

    public List<UIItemExElement> m_elements = new List<UIItemExElement>();
    public int m_stateCount = 0;
    public int m_curState = 0;

    Action<UIItemEx> m_clickCb;
    bool m_smoothing = false;

    /// <summary>
    /// Applies the state to every element that has it. Without force, asking for the current state
    /// again does nothing. A smooth state keeps blending in Update until every element finishes.
    /// </summary>
    public void SetState(int state, bool smooth = true, bool force = false)
    {
        if (state < 0)
            return;
        if (!force && state == m_curState && !m_smoothing)
            return;
        m_curState = state;
        m_smoothing = false;
        foreach (UIItemExElement e in m_elements)
        {
            if (e == null || state >= e.stateInfos.Count)
                continue;
            if (e.SetState(state, smooth, true))
                m_smoothing = true;
        }
    }
    public void SetState(Enum state, bool smooth = true, bool force = false)
    {
        SetState(Convert.ToInt32(state), smooth, force);
    }

    void Update()
    {
        if (!m_smoothing)
            return;
        bool going = false;
        foreach (UIItemExElement e in m_elements)
        {
            if (e == null || m_curState >= e.stateInfos.Count)
                continue;
            if (e.SetState(m_curState, true, false))
                going = true;
        }
        m_smoothing = going;
    }

    /// <summary>
    /// With reset the callback replaces every listener (null clears them); otherwise an equal
    /// delegate is not added twice.
    /// </summary>
    public void AddClick(Action<UIItemEx> cb, bool reset = false)
    {
        if (m_clickCb == null || reset)
        {
            m_clickCb = cb;
            return;
        }
        foreach (Delegate del in m_clickCb.GetInvocationList())
        {
            if (del == (Delegate)cb)
                return;
        }
        m_clickCb += cb;
    }

    void OnClick()
    {
        if (m_clickCb != null)
            m_clickCb(this);
    }

    public T GetItem<T>() where T : Component
    {
        return GetComponent<T>();
    }
}
