using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装载普通攻击: the role's normal attacks and the combo that chains them. A combo follows one of the
/// prototype's attack sequences, picked by weight; an attack moves the combo on only once it has landed
/// (SetAttackFlg at its attack frame), and the next one must start within the combo time of the last.
/// </summary>
public class SkillImplAttack
{
    public Skill[] m_attacks;
    public BaseRole m_role;

    private List<RolePrototype.AttackInfo> m_infos;
    private List<RolePrototype.AttackSeq> m_seqs;
    private RolePrototype.AttackSeq m_curSeq;
    private int m_seqPos;
    private bool m_attackFlg;
    private float m_comboTime;

    public SkillImplAttack(BaseRole role)
    {
        m_role = role;
        Init(role.prototype.normalAttack, role.prototype.attackSeqs);
    }

    /// <summary>
    /// Attacks given as in the role table's normal-attack column ("id|comboTime,..."), played in order
    /// (切换普攻 buff).
    /// </summary>
    public SkillImplAttack(BaseRole role, string attacks)
    {
        m_role = role;
        List<RolePrototype.AttackInfo> infos = RolePrototype.AttackInfo.Get(attacks);
        RolePrototype.AttackSeq seq = new RolePrototype.AttackSeq();
        for (int i = 0; i < infos.Count; i++)
        {
            seq.m_seq.Add(i);
        }
        Init(infos, new List<RolePrototype.AttackSeq> { seq });
    }

    private void Init(List<RolePrototype.AttackInfo> infos, List<RolePrototype.AttackSeq> seqs)
    {
        m_infos = infos;
        m_seqs = seqs;
        m_attacks = new Skill[infos.Count];
        for (int i = 0; i < infos.Count; i++)
        {
            Skill t = MainThread.instance.skillManager.CreateSkill(m_role, infos[i].id);
            if (t == null)
            {
                Debuger.LogError("普攻技能创建失败 id=" + infos[i].id + " role=" + m_role.prototype.id);
                continue;
            }
            t.m_skillType = Skill.SkillType.NormalAttack;
            t.m_roleSkillId = i;
            m_attacks[i] = t;
        }
        InitAttackSeq();
    }

    /// <summary>
    /// Starts a new combo on a sequence picked by weight.
    /// </summary>
    public void InitAttackSeq()
    {
        m_curSeq = null;
        m_seqPos = 0;
        m_attackFlg = false;
        int total = 0;
        foreach (var seq in m_seqs)
        {
            total += seq.m_weight;
        }
        if (total <= 0)
        {
            return;
        }
        int r = Random.Range(0, total);
        foreach (var seq in m_seqs)
        {
            r -= seq.m_weight;
            if (r < 0)
            {
                m_curSeq = seq;
                break;
            }
        }
    }

    /// <summary>
    /// The combo window has passed: the next attack starts a new combo.
    /// </summary>
    public void RefreshAttackNextSeq()
    {
        InitAttackSeq();
    }

    private Skill GetAttackAt(int pos)
    {
        if (m_curSeq == null || pos < 0 || pos >= m_curSeq.m_seq.Count)
        {
            return null;
        }
        return GetSkillById(m_curSeq.m_seq[pos]);
    }

    public Skill GetCurAttack()
    {
        return GetAttackAt(m_seqPos);
    }

    public Skill GetFirstAttack()
    {
        if (m_curSeq == null && m_seqs.Count > 0 && m_seqs[0].m_seq.Count > 0)
        {
            return GetSkillById(m_seqs[0].m_seq[0]);
        }
        return GetAttackAt(0);
    }

    /// <summary>
    /// The attack after the current one in the combo, null at its end.
    /// </summary>
    public Skill GetNextAttack()
    {
        return GetAttackAt(m_seqPos + 1);
    }

    public Skill GetSkillById(int id)
    {
        if (id >= 0 && id < m_attacks.Length)
        {
            return m_attacks[id];
        }
        return null;
    }

    /// <summary>
    /// The current attack has reached its attack frame.
    /// </summary>
    public void SetAttackFlg()
    {
        m_attackFlg = true;
    }

    /// <summary>
    /// The given attack has stopped: when it is the current one and it landed, the combo moves on to the
    /// next attack (none at the combo's end) and its combo time starts counting.
    /// </summary>
    public void SetNextAttack(Skill skill)
    {
        if (skill == null || skill != GetCurAttack() || !m_attackFlg)
        {
            return;
        }
        m_attackFlg = false;
        m_comboTime = m_infos[m_curSeq.m_seq[m_seqPos]].comboTime;
        m_seqPos++;
    }

    /// <summary>
    /// Whether timePass seconds after the last attack the combo may still go on.
    /// </summary>
    public bool IsComboTime(float timePass)
    {
        return timePass <= m_comboTime;
    }
}
