/*
 * Shows one guide talk in a small, middle or big tip panel, chosen by the talk type, and keeps the
 * game paused while it is up. SetData records the talk, pauses the game, may play its sound and
 * opens one panel. Del resumes the game, may play the closing sound, closes the panel and returns
 * the object to ObjectPool. Del also runs whenever the global spirit_talk_end event fires, which
 * Awake subscribes to.
 */
using UnityEngine;

public class HUDBigSpirit : MonoBehaviour
{
    public UIGuideSmallTips m_smallTips;
    public UIGuideMiddleTips m_middleTips;
    public UIGuideBigTips m_bigTips;

    private UIGuideBase m_curGuideTips;

    private GameObject m_go;

    private TalkTable.TalkInfo m_curInfo;

    /// <summary>
    /// Points at the instance that last received SetData, so other code can reach the active talk;
    /// it is cleared when that object is destroyed.
    /// </summary>
    public static HUDBigSpirit s_curHudBigSprite = null;

    void Awake()
    {
        m_go = gameObject;

        CE.GlobalEventSet.SubscribeEvent(CE.eEventType.spirit_talk_end, OnGuideEnd);
    }

    void OnDestroy()
    {
        s_curHudBigSprite = null;
    }

    bool OnGuideEnd(CE.EventArgs eventArgs)
    {
        Del();

        return true;
    }

    public void SetData(TalkTable.TalkInfo info, Transform posObj = null)
    {
        m_curInfo = info;
        s_curHudBigSprite = this;

        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        // A sndTrigerType of 0 plays the talk sound on show, while 1 plays it in Del instead.
        if (info.sndTrigerType == 0 && !string.IsNullOrEmpty(info.sndId))
        {
            SndManage.PlayTalkSnd(info.sndId, info.sndDelayTime);
        }

        m_go.SetActive(true);

        // All three panels are hidden first so that only the one picked below stays visible, even
        // when the object is reused from the pool.
        m_smallTips.gameObject.SetActive(false);
        m_middleTips.gameObject.SetActive(false);
        m_bigTips.gameObject.SetActive(false);

        switch (info.talkType)
        {
            case 4:
                m_curGuideTips = m_smallTips;

                m_smallTips.ShowTips(info.content);
                if (posObj != null)
                {
                    m_smallTips.SetPosition(posObj, info.posIndex, info.offPos);
                }
                else
                {
                    Debuger.LogError("HUDBigSpirit小引导提示框没有相对位置对象，对话id:" + info.id);
                }
                break;

            case 3:
                m_curGuideTips = m_middleTips;

                m_middleTips.ShowTips(info.content);
                break;

            case 2:
                m_curGuideTips = m_bigTips;

                m_bigTips.ShowTips(info.content);
                m_bigTips.SetPosition(info.posIndex);
                break;

            // Unknown talk types are logged and shown in the big panel as a fallback.
            default:
                Debuger.LogError("HUDBigSpirit不支持显示该类型：" + info.talkType + ", 对话id:" + info.id);
                m_curGuideTips = m_bigTips;

                m_bigTips.ShowTips(info.content);
                m_bigTips.SetPosition(info.posIndex);
                break;
        }
    }

    public void Del()
    {
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }

        if (m_curInfo.sndTrigerType == 1 && !string.IsNullOrEmpty(m_curInfo.sndId))
        {
            SndManage.PlayTalkSnd(m_curInfo.sndId, m_curInfo.sndDelayTime);
        }

        if (m_curGuideTips != null)
        {
            m_curGuideTips.CloseTips();
        }

        if (m_go != null)
        {
            ObjectPool.Destroy(m_go);
        }
    }
}
