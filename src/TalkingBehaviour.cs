/*
 * Shows a random speech bubble above a transform at a fixed interval, using texts resolved once
 * from talk table ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class TalkingBehaviour : DecorateBehaviour
{
    float m_talkingTimer;
    float m_clampTime;
    Transform m_titleObj;
    List<string> m_talkingTexts;

    public TalkingBehaviour(Transform titlePos, string[] talkingIDs, float clampTime)
    {
        m_titleObj = titlePos;
        m_clampTime = clampTime;
        m_talkingTexts = new List<string>();

        foreach (string id in talkingIDs)
        {
            TalkTable.TalkInfo info = TalkTable.Get(id);
            if (info != null)
            {
                // Unknown ids are logged and dropped, so only found texts are picked later.
                m_talkingTexts.Add(info.content);
            }
            else
            {
                Debuger.LogError("TalkingBehaviour没有找到冒泡内容,冒泡id：" + id);
            }
        }

        m_talkingTimer = 0;
    }

    public override void OnEnter()
    {
        m_talkingTimer = 0;
    }

    public override void OnUpdate()
    {
        // With no texts or no anchor, nothing is ever shown.
        if (m_talkingTexts.Count == 0 || m_titleObj == null)
        {
            return;
        }
        else
        {
            m_talkingTimer += MainTime.instance.realTimeDeltaNoScale;
            // Each time the timer passes m_clampTime it restarts. With m_clampTime set to 3, a new
            // bubble shows roughly every 3 and each lasts 3, so bubbles follow one another with
            // little gap.
            if (m_talkingTimer > m_clampTime)
            {
                m_talkingTimer = 0;

                //随机一句话
                string str = m_talkingTexts[Random.Range(0, m_talkingTexts.Count)];
                HudManager.ShowOtherBubble(m_titleObj, str, 3f);
            }
        }
    }
}
