/*
 * Builds and drives the presentation effects of one buff. The constructor creates an effect and
 * starts a sound for each effect id. PlayEffects and RemoveEffects pass the call on to every
 * effect, and RemoveEffects also stops the sounds.
 */
using System.Collections.Generic;

public class BuffEffectMgr
{

    List<BuffEffect> m_buffEffs;
    string[] m_effIDs;

    List<SndManage.SndClip> m_sndClipsList;

    public BuffEffectMgr(BaseRole role, string[] effIDs)
    {
        m_effIDs = effIDs;
        m_buffEffs = new List<BuffEffect>();
        m_sndClipsList = new List<SndManage.SndClip>();
        for (int i = 0; i < m_effIDs.Length; i++)
        {
            BuffEffect buffEff = MainThread.instance.buffManager.GetBuffEffect(role, m_effIDs[i]);
            // Ids that yield no effect are skipped, including their sound. Only non-null sound
            // clips are kept for stopping later.
            if (buffEff != null)
            {
                m_buffEffs.Add(buffEff);
                var c = SndManage.PlaySndTypeEff(m_effIDs[i], SndManage.SndType.BUFF, role.transform);
                if (c != null)
                {
                    m_sndClipsList.Add(c);
                }
            }
        }
    }
    /// <summary>
    /// Clears the active flag, so prefabs or materials still loading are discarded when their
    /// callbacks arrive.
    /// </summary>
    public void SetAllEffectsToFinished()
    {
        foreach (var item in m_buffEffs)
        {
            item.m_isBuffActive = false;
        }
    }

    public void PlayEffects()
    {
        foreach (var item in m_buffEffs)
        {
            item.OnEffect();
        }
    }

    public void RemoveEffects()
    {
        foreach (var item in m_buffEffs)
        {
            item.OnExit();
        }
        foreach (var item in m_sndClipsList)
        {
            SndManage.StopEffectSnd(item);
        }
    }
}
