using UnityEngine;
using System;

/// <summary>
/// One unit of a UITweenExSequence timeline: at m_time the sequence plays it on m_go, by type
/// (show/hide, item state, the object's tweens, a number or progress tween, an animator state).
/// m_playTime -1 keeps it until the sequence ends; otherwise Stop runs that many seconds later.
/// </summary>
[Serializable]
public class UISeqElement
{
    public enum enType
    {
        ShowHide = 0,
        stateSet,
        tween,
        numTween,
        progressTween,
        animator,
    }
    public int m_id;
    public enType m_type = enType.ShowHide;
    public float m_time = 0f;
    public float m_playTime = -1f;
    public GameObject m_go;
    public bool m_show = true;      //ShowHide
    public int m_state = 0;         //stateSet
    public int m_iFrom = 0;         //numTween
    public int m_iTo = 0;
    public float m_fFrom = 0f;      //progressTween
    public float m_fTo = 0f;
    public float m_duration = -1f;  //numTween/progressTween, -1 keeps the tween's own duration
    public string m_aniName = string.Empty; //animator

    [NonSerialized]
    bool m_alreadyPlay = false;
    public bool AlreadyPlay
    {
        get
        {
            return m_alreadyPlay;
        }
    }
    [NonSerialized]
    bool m_needPlay = true;
    /// <summary>
    /// The panel switches elements off for a run (stars not earned, no items); an element without
    /// a target object has nothing to play.
    /// </summary>
    public bool IsNeedPlay
    {
        get
        {
            return m_needPlay && m_go != null;
        }
        set
        {
            m_needPlay = value;
        }
    }

    public UISeqElement()
    {
    }
    public UISeqElement(enType type, int id, float time)
    {
        m_type = type;
        m_id = id;
        m_time = time;
    }

    public void Play(UITweenExSequence seq, float rate)
    {
        m_alreadyPlay = true;
        if (!IsNeedPlay)
            return;
        switch (m_type)
        {
            case enType.ShowHide:
                m_go.SetActive(m_show);
                break;
            case enType.stateSet:
                {
                    UIItemEx ex = m_go.GetComponent<UIItemEx>();
                    if (ex != null)
                        ex.SetState(m_state, true, true);
                }
                break;
            case enType.tween:
                if (!m_go.activeSelf)
                    m_go.SetActive(true);
                foreach (UITweener tw in m_go.GetComponents<UITweener>())
                {
                    tw.ResetToBeginning();
                    tw.PlayForward();
                }
                break;
            case enType.numTween:
                {
                    UITweenExNum num = m_go.GetComponent<UITweenExNum>();
                    if (num != null)
                    {
                        num.from = m_iFrom;
                        num.to = m_iTo;
                        if (m_duration >= 0f)
                            num.duration = m_duration / rate;
                        num.ResetToBeginning();
                        num.PlayForward();
                    }
                }
                break;
            case enType.progressTween:
                {
                    UITweenExProgress pro = m_go.GetComponent<UITweenExProgress>();
                    if (pro != null)
                    {
                        pro.from = m_fFrom;
                        pro.to = m_fTo;
                        if (m_duration >= 0f)
                            pro.duration = m_duration / rate;
                        pro.ResetToBeginning();
                        pro.PlayForward();
                    }
                }
                break;
            case enType.animator:
                PlayAnimator(m_go, m_aniName);
                break;
        }
    }

    /// <summary>
    /// Ends the element's effect: a shown object is hidden again and running tweens stop. With
    /// reset the element may play again on the next lap.
    /// </summary>
    public void Stop(bool reset)
    {
        if (reset)
            m_alreadyPlay = false;
        if (!IsNeedPlay)
            return;
        if (m_type == enType.ShowHide)
        {
            m_go.SetActive(!m_show);
        }
        else if (m_type == enType.tween || m_type == enType.numTween || m_type == enType.progressTween)
        {
            foreach (UITweener tw in m_go.GetComponents<UITweener>())
            {
                tw.enabled = false;
            }
        }
    }

    public void Reset()
    {
        m_alreadyPlay = false;
    }

    public void PlayAnimator(GameObject go, string aniName)
    {
        if (go == null || string.IsNullOrEmpty(aniName))
            return;
        if (!go.activeSelf)
            go.SetActive(true);
        Animator ani = go.GetComponent<Animator>();
        if (ani != null)
        {
            ani.Play(aniName);
        }
    }
}
