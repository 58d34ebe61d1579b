/*
 * Plays a short visual on a role by adding a temporary "default_empty" buff. The buff carries one
 * effect id and expires after m_timelen seconds, 0.2 by default. An empty id plays nothing.
 */
using UnityEngine;

public class BuffHurtEffect
{
    public string m_effectid;
    public float m_timelen = 0.2f;

    public BuffHurtEffect()
    { 
    }

    public void PlayEffect(BaseRole role)
    {
        if (!string.IsNullOrEmpty(m_effectid))
        {
            Buff effectBuff = MainThread.instance.buffManager.CreateBuff("default_empty", null);
            effectBuff.SetEffectIds(new string[]{m_effectid});
            effectBuff.SetTimeLen(m_timelen, BuffPrototype.DestroyType.ByTime);
            
            role.buffAgent.AddBuffTemp(effectBuff, null);
        }
    }
}
