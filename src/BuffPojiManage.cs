/*
 * Holds the active entries built from buff parameters and combines them into a defense multiplier
 * for a hit. Each entry whose crit condition matches the hit rolls its own percentage chance and,
 * on success, subtracts its mul from 1. The result is clamped at 0, and the values are held in
 * ObscuredInt and ObscuredFloat.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// 破击类
/// </summary>
public class BuffPojiManage
{
    /// <summary>
    /// Entries are matched by reference; Remove drops one occurrence, so an Info added twice needs
    /// two removals.
    /// </summary>
    List<Info> m_list = new List<Info>();

    public void ChangeList(Info info, bool isAdd)
    {
        if (isAdd)
        {
            m_list.Add(info);
        }
        else
        {
            m_list.Remove(info);
        }
    }

    public float GetDefenseMul(bool isbaoji)
    {
        ObscuredFloat defenseMul = 1;
        foreach (var info in m_list)
        {
            // baojiType -1 matches every hit, 1 only crits and 0 only non-crits.
            if (info.baojiType == -1 || isbaoji == (info.baojiType == 1) || !isbaoji==(info.baojiType==0))
            {
                //满足破击条件
                if (UnityEngine.Random.Range(0, 100) < info.rate)
                {
                    // Example: two matching entries with mul 0.3 and 0.5 that both pass their roll
                    // give 1 - 0.3 - 0.5 = 0.2. The roll is 0 to 99, so a rate of 100 always
                    // passes and 0 never does.
                    defenseMul -= info.mul;
                }
            }
        }

        if (defenseMul < 0) defenseMul = 0;
        return defenseMul;
    }


    

    public class Info
    {
        public ObscuredInt baojiType;
        public ObscuredInt rate;
        public ObscuredFloat mul;

        /// <summary>
        /// "30%:50%" gives type -1, rate 30 and mul 0.5; "1:30:50" gives the same values but
        /// crit-only. A non-integer first part of three throws from int.Parse, an out-of-range type
        /// is logged and reset to -1, and a non-integer rate or mul returns null without a log.
        /// </summary>
        public static Info GetInfo(Buff buff)
        {
            var paras = buff.GetParam().Split(':');
            int ptr = 0;
            int type =-1;
            if (paras.Length==2)
            {
                //格式为"%:%"  (概率:加权乘数）
                //明确表示技能攻击会破击，没有区分暴击
                ptr = 0;
                type = -1;
            }
            else if (paras.Length == 3)
            {
                ptr = 1;
                type = int.Parse(paras[0]);
                if (type < -1 || type > 1)
                {
                    Debuger.LogError("破击--》状态是否暴击值出错 id=" + buff.prototype.id+", 参数："+buff.GetParam());
                    type = -1;
                }
            }
            else
            {
                Debuger.LogError("破击--》状态参数出错 id=" + buff.prototype.id + ", 参数：" + buff.GetParam());
                return null;
            }
            
            Info info = new Info();
            info.baojiType = type;
            string para=string.Empty;
            int tmp = 0;
            //填破击概率参数
            if (paras[ptr].EndsWith("%"))
            {
                para=paras[ptr].Substring(0, paras[ptr].Length - 1);
            }
            else
            {
                para = paras[ptr];
            }
            if (int.TryParse(para,out tmp))
            {
                info.rate = tmp;
                ptr++;
                //填加权减免乘数参数
                if (paras[ptr].EndsWith("%"))
                {
                    para = paras[ptr].Substring(0, paras[ptr].Length - 1);
                }
                else
                {
                    para = paras[ptr];
                }
                if (int.TryParse(para,out tmp))
                {
                    info.mul = tmp / 100f;
                    return info;
                }
            }
            
            return null;
        }
    }
}
