/*
 * Plays the sounds set for one model animation at their frames. InitPlayer fetches the sorted
 * frame list from SndManage and resets the counter. After that, each Update or UpdatePlay call
 * fires at most the next pending sound, once its frame is reached. m_sndPlayedCnt is the index of
 * that next entry, so each entry plays once per InitPlayer.
 */
using UnityEngine;

public class ModuleAnimSndPlayer
{
    private SndModuleAnimDefine.ModuleAnimSndInfo m_info;

    public int m_sndPlayedCnt;

    public bool m_isActive;

    public AnimationState m_animState;
    
    public Transform m_object;

    public bool InitPlayer(string moduleId, string animName, AnimationState animState = null, Transform trans = null)
    {
        m_info = SndManage.GetModuleAnimInfo(moduleId, animName);
        if (m_info == null)
        {
            m_isActive = false;
            return false;
        }

        m_isActive = true;

        m_animState = animState;

        m_object = trans;

        m_sndPlayedCnt = 0;

        Update();

        return true;
    }

    public void Update()
    {
        if (!m_isActive || m_animState == null || !m_animState.enabled)
            return;

        if (m_sndPlayedCnt >= m_info.m_frames.Count)
            return;

        // Frames count at 24 per second of animation time, so an entry at frame 12 fires once time
        // reaches 0.5.
        if (m_info.m_frames[m_sndPlayedCnt].m_frame <= m_animState.time * 24)
        {
            SndManage.PlayEffectSnd(m_info.m_frames[m_sndPlayedCnt].m_sndId, m_object);
            m_sndPlayedCnt++;
        }
    }

    /// <summary>
    /// The frame number and the follow transform come from the caller, not from m_animState or
    /// m_object, and the active flag is not checked here.
    /// </summary>
    public void UpdatePlay(int frame, Transform trans)
    {
        if (m_info == null)
            return;

        if (m_sndPlayedCnt >= m_info.m_frames.Count)
            return;

        if (m_info.m_frames[m_sndPlayedCnt].m_frame <= frame)
        {
            SndManage.PlayEffectSnd(m_info.m_frames[m_sndPlayedCnt].m_sndId, trans);
            m_sndPlayedCnt++;
        }
    }
}
