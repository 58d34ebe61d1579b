/*
 * Counts attack stamps for each registered buff and grants a buff once enough have built up.
 * AddStamp raises each StampTriggerPara whose stamp kind matches the attack. DoSelfTriggerBuffs
 * and DoTargetTriggerBuffs then ask each rule on the matching side whether it fires. A rule that
 * fires adds its buff to the given role, with m_role as releaser.
 */
using UnityEngine;
using System.Collections.Generic;
public class BuffStampTriggerMgr
{
    public class StampTriggerPara
    {
        public int m_attackStampType = 0;//0计算普攻盖，1计算技能盖，2计算普攻盖和技能盖
        public int m_attackTriggerType = 0;//0普攻盖触发，1技能盖触发 2不限制
        public bool m_isTriggerSelf;//是否是自己触发
        private int m_tmpStampCnt = 0;//当前盖数
        public int m_stampCnt = 1;//叠加盖数
        public string m_buffId = string.Empty;
        /// <summary>
        /// Becomes false after a trigger fires; the next counted stamp then resets the count to 0
        /// before adding.
        /// </summary>
        private bool m_recount = true;
        public StampTriggerPara() { }
        public void AddStamp(bool isSkill)
        {
            if ((m_attackStampType == 2) || (isSkill && m_attackStampType == 1) || (!isSkill && m_attackStampType == 0))
            {
                if (m_recount == false)
                {
                    m_tmpStampCnt = 0;
                    m_recount = true;
                }
                m_tmpStampCnt++;
            }
        }
        /// <summary>
        /// Arms when the count exceeds m_stampCnt rather than reaching it: with m_stampCnt 3, the
        /// fourth counted stamp arms it. It then fires once, on the next normal skill, active skill
        /// or either, as m_attackTriggerType selects.
        /// </summary>
        public bool TryTrigger(Skill skill)
        {
            //盖数超过
            if (m_recount && m_tmpStampCnt > m_stampCnt)
            {
                //触发时机符合 自己是普攻或主动技 还是受击
                if ((m_attackTriggerType == 0 && skill.m_isNormalSkill) 
                    || (m_attackTriggerType == 1 && skill.m_isActiveSkill) 
                    || (m_attackTriggerType == 2 && (skill.m_isNormalSkill || skill.m_isActiveSkill)))
                {
                    m_recount = false;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 解析属性
        /// </summary>
        /// <param name="paras">参数</param>
        public bool Init(string[] paras)
        {
            // Expects at least five fields: stamp kind, stamp count, trigger kind, 0 for
            // self-triggered, and buff id. If the id has no prototype, the method returns false
            // and the other fields keep their defaults; a non-numeric field makes int.Parse throw.
            m_tmpStampCnt = 0;
            BuffPrototype proto = MainThread.instance.buffManager.GetBuffPrototype(paras[4]);
            if (proto != null)
            {
                m_buffId = proto.id;
                m_attackStampType = int.Parse(paras[0]);
                m_stampCnt = int.Parse(paras[1]);
                m_attackTriggerType = int.Parse(paras[2]);
                m_isTriggerSelf = int.Parse(paras[3]) == 0 ? true : false;
                return true;
            }
            return false;
        }
    }
    public BaseRole m_role = null;
    //攻击盖数触发
    private Dictionary<Buff, StampTriggerPara> m_stampTriggerDict = new Dictionary<Buff, StampTriggerPara>();
    public BuffStampTriggerMgr()
    {
    }
    public void DoSelfTriggerBuffs(BaseRole selfRole, Skill skill)
    {
        DoTriggerBuffs(selfRole, true, skill);
    }
    public void DoTargetTriggerBuffs(BaseRole targetRole, Skill skill)
    {
        DoTriggerBuffs(targetRole, false, skill);
    }
    public void AddStamp(bool isSkill)
    {
        foreach (var item in m_stampTriggerDict)
        {
            item.Value.AddStamp(isSkill);
        }
    }
    private void DoTriggerBuffs(BaseRole role, bool isSelfRole, Skill skill)
    {
        foreach (var item in m_stampTriggerDict)
        {
            if (isSelfRole == item.Value.m_isTriggerSelf)
            {
                if (item.Value.TryTrigger(skill))
                {
                    role.buffAgent.CreateAndBuffTemp(item.Value.m_buffId, m_role);
                }
            }
        }
    }
    /// <summary>
    /// 添加攻击条件触发
    /// </summary>
    /// <param name="buff"></param>
    /// <param name="para"></param>
    public void AddStampTrigger(Buff buff, StampTriggerPara para)
    {
        // A buff that is already registered keeps its first rule, and the later one is ignored.
        if (!m_stampTriggerDict.ContainsKey(buff))
        {
            m_stampTriggerDict.Add(buff, para);
        }
    }
    public void RemoveStampTrigger(Buff buff)
    {
        if (m_stampTriggerDict.ContainsKey(buff))
        {
            m_stampTriggerDict.Remove(buff);
        }
    }
}
