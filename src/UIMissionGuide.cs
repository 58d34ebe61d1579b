/*
 * Shows m_animObject for m_animTime seconds at a time. The hidden gap between showings grows by
 * m_addStepTime after each showing, up to m_maxIdleTime, and all timing uses real time.
 */
using UnityEngine;

//卷轴演出
public class UIMissionGuide : MonoBehaviour
{
    public GameObject m_animObject;
    private UIWidget m_animWidget;

    //间隔时间
    private float m_lastAnimTime;

    //动画播放时间
    public float m_animTime = 5f;
    //闲置时间
    public float m_idleTime = 5f;

    //增加时间
    public float m_addStepTime = 5f;
    public float m_maxIdleTime = 20f;

    //处理省略上次增加的时间
    private float m_tempIdleTime = 5f;

    void OnEnable()
    {
        if (m_animWidget == null)
        {
            m_animWidget = m_animObject.GetComponent<UIWidget>();
        }

        if (m_animWidget != null)
        {
            m_animWidget.alpha = 0f;
        }

        m_animObject.SetActive(false);
        // Marks the last show or hide switch; both phases measure from it.
        m_lastAnimTime = Time.realtimeSinceStartup;
    }

    void OnDisable()
    {
        if(m_animObject != null)
        {
            m_animObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after the first OnEnable, so the first gap is 1 s rather than the field's 5.
        // With the defaults, the gaps run 1, 6, 11, 16, 20, 20 s; OnEnable resets the timing but
        // not this growth.
        m_tempIdleTime = 1;
    }

    // Update is called once per frame
    void Update()
    {
        if(m_animObject.activeSelf)
        {
            if(Time.realtimeSinceStartup > m_lastAnimTime + m_animTime)
            {
                m_animObject.SetActive(false);
                m_lastAnimTime = Time.realtimeSinceStartup;
            }
        }
        else
        {
            if (Time.realtimeSinceStartup > m_lastAnimTime + m_tempIdleTime)
            {
                m_animObject.SetActive(true);
                m_lastAnimTime = Time.realtimeSinceStartup;

                m_tempIdleTime += m_addStepTime;
                if(m_tempIdleTime > m_maxIdleTime)
                {
                    m_tempIdleTime = m_maxIdleTime;
                }
            }
        }
    }
}
