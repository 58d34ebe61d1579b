using UnityEngine;
using System.Collections.Generic;
public class UFOFollowType : UFOBaseType
{
    Transform m_target;
    BaseRole m_brTarget;
    bool m_touchRole;
    float m_distance;
    float m_delayTime;
    float m_touchTime;
    bool m_use3DPos;
    string[] m_buffIds;
    public UFOFollowType(UFO ufo)
    {
        m_buffs = new List<Buff>();
        m_touchRole = false;
        m_distance = 0;
        m_delayTime = 0;
#if UNITY_EDITOR
        if (ufo.m_debugTarget != null && ufo.m_target == null)
        {
            ufo.m_target = ufo.m_debugTarget.GetComponent<BaseRole>();
        }
#endif
        m_target = null;
        if (ufo.m_target == null)
        {
            m_brTarget = ObjectHelp.GetClosestEnemy(ufo.m_source);
            if (m_brTarget != null)
            {
                m_target = m_brTarget.transform;
            }
        }
        else
        {
            m_brTarget = ufo.m_target;
            if (m_brTarget != null)
            {
                m_target = m_brTarget.transform;
            }
        }
        string[] data = ufo.m_ufoPrototype.type;
        if (data.Length > 1)
        {
            int ii;
            if (int.TryParse(data[1], out ii))
            {
                if (ii == -1)
                {
                    m_delayTime = float.MaxValue;
                }
                else
                {
                    m_delayTime = ii / 1000f;
                }
            }
            else
            {
                Debuger.LogError("飞出物表 类型参数2出错 id=" + ufo.m_ufoPrototype.id);
            }
        }
        if (data.Length > 2 && !float.TryParse(data[2], out m_distance))
        {
            m_distance = 0;
        }
        if (data.Length > 3)
        {
            m_buffIds = string.IsNullOrEmpty(data[3]) ? null : data[3].Split(',');
        }

        if (data.Length > 4)
        {
            m_use3DPos = data[4] == "1";
        }
        else
        {
            m_use3DPos = false;
        }
        OffsetRoleTop offsetRoleTop = ufo.gameObject.GetComponent<OffsetRoleTop>();
        if (offsetRoleTop != null && m_brTarget != null)
        {
            offsetRoleTop.Init(m_brTarget);
        }
    }

    List<Buff> m_buffs;
    void SetTouch()
    {
        if (!m_touchRole)
        {
            if (m_buffIds != null && m_target != null && m_brTarget != null && m_ufo != null && m_ufo.m_source != null &&
                m_ufo.m_source.afterCreateAndAlive && m_brTarget.afterCreateAndAlive)
            {
                foreach (string bid in m_buffIds)
                {
                    if (string.IsNullOrEmpty(bid) || bid == "0")
                    {
                        continue;
                    }
                    Buff buff = MainThread.instance.buffManager.CreateBuff(bid, m_ufo.m_skill);
                    if (buff == null)
                    {
                        continue;
                    }
                    buff.SetTimeLen(float.MaxValue, BuffPrototype.DestroyType.ByTime);
                    if (m_brTarget.buffAgent.AddBuffTemp(buff, m_ufo.m_source))
                    {
                        m_buffs.Add(buff);
                    }
                }
            }
            m_touchRole = true;
            m_touchTime = Time.realtimeSinceStartup;
        }
    }
    public override void OnUpdate()
    {
        if (m_target == null)
        {
            SetTouch();
            return;
        }
        float y = Mathf.Min(m_ufo.transform.position.y, m_target.position.y + 0.4f);
        Vector3 vec = m_target.position;   //往头部飞行
        vec.y = y;
        m_ufo.transform.LookAt(vec);

        Vector3 pos = m_target.transform.position;
        if (!m_use3DPos)
        {
            pos.y = m_ufo.transform.position.y;
        }
        float distance = Vector3.Distance(m_ufo.transform.position, pos);
        float left = Time.deltaTime * m_ufo.m_ufoPrototype.speed;
        if (distance - m_distance <= left)
        {
            SetTouch();
        }
        if (distance <= left)
        {
            m_ufo.transform.position = m_target.transform.position;
        }
        else
        {
            m_ufo.transform.position += m_ufo.transform.forward * left;
        }
    }
    public override bool IsDestroy()
    {
        return m_touchRole && Time.realtimeSinceStartup - m_touchTime >= m_delayTime && m_delayTime != -1;
    }
    public override void OnDestroy()
    {
        if (m_target != null && m_brTarget != null && m_brTarget.afterCreateAndAlive)
        {
            foreach (Buff buff in m_buffs)
            {
                m_brTarget.buffAgent.RemoveBuff(buff);
            }
        }
    }
}
