/*
 * Drives a timeline of UISeqElement entries from a UITweener. Each OnUpdate turns the tween factor
 * into elapsed time within one pass, plays each not-yet-played element whose start time is
 * reached, and stops those whose own play time has run out. Elements live in a dictionary keyed by
 * id for lookup, and in a list sorted by start time for editing and neighbour queries. The
 * sequence ends when the tween finishes or when m_playTime, scaled by Rate, elapses; OnEnd then
 * disables the component and fires m_endCb. ResetPlay restarts from the beginning, and ResetStop
 * rewinds, plays the start element and leaves the component disabled.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

 

[AddComponentMenu("NGUI/UI/NGUI UITweenExSequence")]
public class UITweenExSequence : UITweener
{
    public class enTween { public const int From = 1; } // element id of the number tween
    #region 属性
    public bool IsPlaying { get; protected set; }
    public int m_elementCounter = 0; //UISeqElement id计数
    /// <summary>
    /// Length of one pass in sequence time; the stored duration is this value divided by m_rate.
    /// Example: rate 2 and onceDuration 4 store duration 2.
    /// </summary>
    public float onceDuration
    {
        get
        {
            return duration * m_rate;
        }
        set
        {
            duration = value / m_rate;
        }
    }
    [SerializeField]
    float m_rate = 1f;
    public float Rate
    {
        get
        {
            return m_rate;
        }
        set
        {
            // Holds onceDuration fixed while the rate changes, so only the real duration changes.
            // Example: rate going from 1 to 2 halves duration from 4 to 2.
            float plTime = onceDuration;
            m_rate = value;
            duration = plTime / m_rate;
        }
    }
    public bool m_endHide = false;
    public float m_playTime = -1f; //作为整体，播放时间。-1永久不关闭
    private float m_playStartTime = 0f;
    private float m_curTime = 0f; //当前经过时间
    public float CurTime
    {
        get
        {
            return m_curTime;
        }
    }
    #endregion
    #region Unity编辑器里面用
    public List<UISeqElement> m_elementList = new List<UISeqElement>(); //UISeqElement列表,根据时间排序
    #endregion
    #region 非Unity编辑器用
    private Dictionary<int, UISeqElement> m_elements = new Dictionary<int, UISeqElement>();
    #endregion
    #region unity相关
    private void Awake()
    {
        IsPlaying = false;
        m_playStartTime = 0f;
        m_curTime = 0f;
        // Rebuilds the id dictionary from the serialized list, because the private dictionary is
        // not serialized.
        CheckListSyncDict();
    }
    private void OnDisable()
    {
        IsPlaying = false;
    }
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (!IsPlaying && !isFinished)
        {
            IsPlaying = true;
            m_playStartTime = Time.unscaledTime;
        }
        float curTime = onceDuration * factor;
        // Elapsed time falling while looping means a new pass began, so every element is reset to
        // replay.
        if (m_curTime > curTime && style == Style.Loop)
        {
            Reset();
        }
        m_curTime = curTime;
        //处理需要运行的单元，不管是列表循环还是OnceTime，所以单独抽出来
        foreach (var e in m_elements.Values)
        {
            // An element with its own play time, not -1, stops once elapsed time passes its start
            // plus that time.
            if (e.m_playTime != -1 && e.AlreadyPlay)
            {
                if (curTime > e.m_time + e.m_playTime)
                {
                    e.Stop(false);
                }
            }
            if (!e.AlreadyPlay && curTime >= e.m_time)
            {
                e.Play(this, Rate);
            }
        }
        if (isFinished)
        {
            OnEnd();
        }
        else
        {
            if (m_playTime != -1)
            {
                // Example: delay 0.5, m_playTime 4 and Rate 2 end the sequence 2.5 unscaled
                // seconds after play started.
                if (Time.unscaledTime - m_playStartTime > delay + m_playTime / Rate) //需要间隔除以rate的时间
                {
                    OnEnd(); //结束动画
                }
            }
        }
    }

    #endregion
    #region 接口
    /// <summary>
    /// 隐藏、禁用，清空播放状态，恢复时间，END赋值可以保留
    /// </summary>
    public void OnEnd(bool isReset = false)
    {
        // A repeated end only disables the component, logging an error unless it came from a
        // reset.
        if (!IsPlaying)
        {
            if (!isReset)
            {
                Debug.LogError("重复进入结束");
            }
            enabled = false;
            return;
        }
        if (m_endHide)
        {
            gameObject.SetActive(false);
        }
        enabled = false;
        IsPlaying = false;
        m_curTime = 0f;
        // Resets skip the callback, so m_endCb fires only on a real end.
        if (m_endCb != null && !isReset)
        {
            m_endCb(this);
        }
    }
    public Action<UITweenExSequence> m_endCb; //结束的时候回调
    /// <summary>
    /// 重置——可以作为一个整体重播
    /// </summary>
    public void ResetStop()
    {
        OnEnd(true);
        Reset(); ;
        m_playStartTime = 0f;
        UISeqElement e = FindStartItemEx();
        if (e != null)
        {
            e.Play(this, Rate);
        }
        enabled = false;
    }
    public void Reset()
    {
        for (int i = m_elementList.Count - 1; i >= 0; --i)
        {
            m_elementList[i].Reset();
        }
    }
    public void ResetPlay()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        if (!enabled)
        {
            enabled = true;
        }
        // Clearing IsPlaying lets the next OnUpdate record a fresh start time.
        IsPlaying = false;
        Reset();
        ResetToBeginning();
        Play(true);
    }
    #endregion
    #region 编辑器相关,这里是同步，包括增删改
    void CheckListSyncDict()
    {
        // Equal counts are taken as in sync; only a count difference triggers a rebuild from the
        // list.
        if (m_elementList.Count == m_elements.Count)
        {
 
            return;
        }

        m_elements.Clear();
        foreach (var v in m_elementList)
        {
            m_elements[v.m_id] = v;
        }
    }
    /// <summary>
    /// 添加展示元素
    /// </summary>
    public UISeqElement AddElement(UISeqElement.enType type , float time = 0)
    {
        CheckListSyncDict();
        // Ids come from a counter that only grows, so removed ids are not reused. A collision with
        // an existing id is logged and null is returned.
        ++m_elementCounter;
        UISeqElement e = FindElement(m_elementCounter);
        if (e != null)
        {
            Debug.LogError("AddElement id重复。id=" + m_elementCounter);
            return null;
        }
        m_elements[m_elementCounter] = new UISeqElement(type, m_elementCounter , time);
        m_elementList = m_elements.Values.OrderBy(s => s.m_time).ToList();
        return m_elements[m_elementCounter];
    }
    public void RemoveElement(UISeqElement e)
    {
        CheckListSyncDict();
        if(e == null)
        {
            Debug.LogError("UISeqElement 传进来为空");
            return;
        }
        UISeqElement ex;
        if(!m_elements.TryGetValue(e.m_id , out ex))
        {
            Debug.LogError("UISeqElement 找不到");
            return;
        }
        // Requires the very instance stored under that id, not just a matching id.
        if(ex != e)
        {
            Debug.LogError("UISeqElement 不对应");
            return;
        }
        m_elements.Remove(e.m_id);
        m_elementList = m_elements.Values.OrderBy(s => s.m_time).ToList();
    }
    public void OrderList()
    {
        CheckListSyncDict();
        m_elementList = m_elements.Values.OrderBy(s => s.m_time).ToList();
    }
    public UISeqElement FindElement(int id)
    {
        CheckListSyncDict();
        UISeqElement e;
        if(!m_elements.TryGetValue(id , out e))
        {
            return null;
        }
        return e;
    }

    public int GetElementListIdx(UISeqElement e)
    {
        for(int i = 0;i < m_elementList.Count; ++i)
        {
            if(m_elementList[i] == e)
            {
                return i;
            }
        }
        return -1;
    }
    public UISeqElement GetPreviousElement(UISeqElement e)
    {
        int idx = GetElementListIdx(e);
        // The first element has no predecessor, the same as an element not in the list.
        if(idx == -1 || idx == 0 || m_elementList.Count == 0)
        {
            return null;
        }
        return m_elementList[idx - 1];
    }
    public UISeqElement GetNextElement(UISeqElement e)
    {
        int idx = GetElementListIdx(e);
        if(idx == -1 || idx + 1 >= m_elementList.Count)
        {
            return null;
        }
        return m_elementList[idx + 1];
    }
    /// <summary>
    /// Returns the first ShowHide or stateSet element in list order that starts at exactly 0, or
    /// null.
    /// </summary>
    public UISeqElement FindStartItemEx()
    {
        foreach (var e in m_elementList)
        {
            if (e.m_type == UISeqElement.enType.ShowHide || e.m_type == UISeqElement.enType.stateSet)
            {
                if (e.m_time == 0)
                {
                    return e;
                }
            }
        }
        return null;
    }
    #endregion
}
