/*
 * Flies a pooled projectile in an arc from its spawn point to the skill point, which is kept at
 * the spawn height. The constructor reads the arc height, the duration in frames, the turn flag
 * and an offset from the type fields. OnInit builds the arc and resets m_finish. OnUpdate adds
 * each offset from ParabolicMove and can turn the nose along it. Destruction comes from the base
 * touch rule.
 */
using UnityEngine;
/// <summary>
/// 起点和终点假设在XZ平面，弓形轨迹
/// type[0]=4
/// type[1]=Height 顶端的高度
/// type[2]=tlen 约等于飞行时间（以表现方式的帧数为单位，一帧约1/24秒）
/// type[3]=是否转向 0:false 1:ture
/// type[4]=飞行物起落点Y轴高度差
/// </summary>
public class UFOParabolicType : UFOBaseTouchDestroyType
{
    Vector3 m_target;
    bool m_finish;
    bool m_needTurn;
    float yEndOff;
    float tlen;
    float height;
    float m_delayTime;
    ParabolicMove m_ymove = new ParabolicMove();
    public UFOParabolicType(UFO ufo)
    {
        #region 自由终点和目标终点 同算法, 物理高下落
        // type[4] is read twice, here as a start-height offset and below as the delay, so one
        // value sets both.
        if (ufo.m_ufoPrototype.type.Length < 5 || !float.TryParse(ufo.m_ufoPrototype.type[4], out yEndOff))
        {
            yEndOff = 0;  // 起飞高度 差异
        }
        // type[1] and type[2] are read without a length check, so the type array needs at least
        // three entries.
        if (!float.TryParse(ufo.m_ufoPrototype.type[1], out height) || !float.TryParse(ufo.m_ufoPrototype.type[2], out tlen))
        {
            Debuger.LogError("飞出物表 类型参数3出错 id=" + ufo.m_ufoPrototype.id);
        }
        int trun;  // 是否转向
        if (ufo.m_ufoPrototype.type.Length < 4 || !int.TryParse(ufo.m_ufoPrototype.type[3], out trun))
        {
            m_needTurn = false;
        }
        else
        {
            m_needTurn = trun != 0 ? true : false;
        }
        if (ufo.m_ufoPrototype.type.Length < 5 || !float.TryParse(ufo.m_ufoPrototype.type[4], out m_delayTime))
        {
            m_delayTime = -1;
        }
        SetDelayTime(m_delayTime);
        return;
        #endregion
    }
    /// <summary>
    /// 是否使用对象池
    /// </summary>
    /// <returns></returns>
    public override bool IsObjectPool()
    {
        return true;
    }
    public override void OnInit()
    {
        base.OnInit();

        #region 自由终点和目标终点 同算法, 物理高下落
        UFO ufo = this.m_ufo;
        m_target = ufo.m_skill.m_skillPoint; // 终点就是目标点的坐标
        m_target.y = (ufo.transform.position).y; // 终点 != 起点
        if (string.IsNullOrEmpty(ufo.m_ufoPrototype.m_bindBone) || !ufo.m_ufoPrototype.m_rotateFollowBone)
        {
            m_way = (m_target - ufo.transform.position).normalized;
        }
        float distance = Vector3.Distance(ufo.transform.position, m_target);
        float step = tlen / 24;// 时间是总帧*每帧秒
        // The arc starts at the projectile's height above its source plus the type[4] offset.
        float beginY = (ufo.transform.position - ufo.m_source.transform.position).y + yEndOff;
        m_ymove.PlaySpeed(distance, height, beginY, step, AccelerationMove.Type.FIX, m_way);
        m_finish = false;
        SetDelayTime(m_delayTime);
        return;
        #endregion
    }

    public override void OnUpdate()
    {
        if (m_finish)
        {
            return;
        }
        
        #region 自由终点和目标终点 同算法, 物理高下落
        Vector3 dir;
        if (m_ymove != null)
        { 
            dir = m_ymove.UpdateMove();
            m_ufo.transform.position += dir;
            // Turning is skipped when a step has no vertical part, which keeps the last facing.
            if (m_needTurn && dir.y!=0)
            {
                m_ufo.transform.forward = dir.normalized; // 头部序列化z轴正方向
            }
        }
        return;
        #endregion
    }
    public override bool IsDestroy()
    {
        return m_finish || IsDestroyByTouch();
    }

}
