/*
 * Steers through several stages while always moving forward at prototype speed. Each type entry
 * from index 1 is parsed as angle, turn rate, start frame and duration frame. Time is counted from
 * OnInit in frames of 1/24 s. In its window, a stage lerps the heading toward either a fixed yaw
 * offset taken when the stage starts, or the target when the angle is -1. Stages whose windows
 * overlap are applied in list order in the same frame. IsDestroy is true only when no stage
 * parsed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOTurnType : UFOBaseType
{
    bool m_finish;
    Transform m_tran; // 自身
    Transform m_sourceTran; // 施放者
    float m_stageStartTime; // 阶段开始时间。
    class Stage
    {
        public float angle; // 角度（不会自动计算，必须有，如果是-1，则看向目标）
        public float turnSpeed; // 转弯速度（角度每秒）
        public int startFrame; // 阶段开始时间（转向时间）
        public int durationFrame; // 阶段持续时间（转弯后朝该方向飞行的时间）
        public bool isInitSuccess; // 是否初始化成功（内部变量）
        public Vector3 targetDir; // 转向方向（内部变量，通过angle算出轴向）
        public BaseRole target; // 目标（目标值为-1时，朝目标飞行）
        public bool isEnter; // 阶段是否开始（内部变量）
        public bool isTouch; // 是否已碰触（目标值为-1时，朝目标飞行至碰触时）

        /// <summary>
        /// Needs at least four comma-separated fields, and extra fields are ignored. Any failed
        /// parse leaves isInitSuccess false so OnInit drops the stage.
        /// </summary>
        public Stage(string para, UFO u)
        {
            string[] strs = para.Split(',');
            if (strs.Length < 4)
            {
                Debuger.ErrorLog("UFOTurnType 缺少必要参数");
                isInitSuccess = false;
                return;
            }
            if (!float.TryParse(strs[0], out angle))
            {
                Debuger.ErrorLog("UFOTurnType 转向角度填写不正确");
                isInitSuccess = false;
                return;
            }
            if (!float.TryParse(strs[1], out turnSpeed))
            {
                Debuger.ErrorLog("UFOTurnType 转向速度填写不正确");
                isInitSuccess = false;
                return;
            }
            if (!int.TryParse(strs[2], out startFrame))
            {
                Debuger.ErrorLog("UFOTurnType 开始帧数填写不正确");
                isInitSuccess = false;
                return;
            }
            if (!int.TryParse(strs[3], out durationFrame))
            {
                Debuger.ErrorLog("UFOTurnType 持续帧数填写不正确");
                isInitSuccess = false;
                return;
            }
            isEnter = false;
            isTouch = false;
            isInitSuccess = true;
        }
    }
    List<Stage> m_stages = new List<Stage>();

    public override void OnInit()
    {
        m_finish = false;
        m_stages.Clear();
        m_tran = m_ufo.transform;
        m_stageStartTime = MainTime.instance.timePass;
        m_sourceTran = m_ufo.m_source != null ? m_ufo.m_source.transform : null;
        // Parsing stops at the first empty entry; invalid stages are skipped but later ones are
        // still read.
        for (int i = 1; i < m_ufo.m_ufoPrototype.type.Length; i++)
        {
            if (string.IsNullOrEmpty(m_ufo.m_ufoPrototype.type[i]))
            {
                break;
            }
            Stage stage = new Stage(m_ufo.m_ufoPrototype.type[i], m_ufo);
            if (stage.isInitSuccess)
            {
                m_stages.Add(stage);
            }
        }
        // With no valid stage, IsDestroy becomes true and the projectile tears down on its next
        // Update.
        if (m_stages.Count == 0)
        {
            Debuger.ErrorLog("UFOTurnType 一个阶段也解析不到");
            m_finish = true;
            return;
        }
    }

    public override void OnUpdate()
    {
        // 检测转弯是否结束，即时生效。
        float nowTime = MainTime.instance.timePass;
        foreach (Stage st in m_stages)
        {
            // 确认阶段是否开始。
            if (!st.isEnter && nowTime > m_stageStartTime + st.startFrame / 24f) // 阶段开始帧数达成。
            {
                st.isEnter = true;
                if (st.angle == -1) // 如果为自动转弯，则将目标设为自动目标。
                {
                    if (m_ufo.m_target != m_ufo.m_source)
                    {
                        st.target = m_ufo.m_target;
                    }
                    else
                    {
                        // While the target equals the source, the stage is re-entered and checked
                        // again every frame.
                        st.isEnter = false; // 目标不存在，无法正常查找，下一帧重新进入并查找。
                    }
                }
                else // 其他情况则看向指定角度。
                {
                    // The target heading is the current forward rotated by angle degrees of yaw at
                    // entry, flattened and normalised; a later stage measures from the heading at
                    // its own entry.
                    st.targetDir = Quaternion.Euler(0,st.angle,0) * m_tran.forward;
					st.targetDir.y = 0;
					st.targetDir.Normalize();
                }
            }
            // 转向过程。
            if (st.isEnter && nowTime <= m_stageStartTime + st.startFrame / 24f + st.durationFrame / 24f)
            {
                if (st.target != null)
                {
                    Transform tarTran = st.target.transform;
                    if (tarTran != null && !st.isTouch)
                    {
                        Vector3 tarDir = (tarTran.position - m_tran.position);
                        // 碰触检测（距离小于1则认为碰触）。
                        if (tarDir.sqrMagnitude < 1f)
                        {
                            st.isTouch = true;
                        }
                        tarDir.y = 0f;
                        tarDir.Normalize();
                        // The lerp factor is timeDelta times turnSpeed, so 0.02 and 5 move the
                        // heading 10% of the way each frame; Lerp clamps factors above 1.
                        m_tran.forward = Vector3.Lerp(m_tran.forward, tarDir, MainTime.instance.timeDelta * st.turnSpeed);
                    }
                }
                else
                {
                    m_tran.forward = Vector3.Lerp(m_tran.forward, st.targetDir, MainTime.instance.timeDelta * st.turnSpeed);
                }
            }
        }

        // 飞行。
        m_tran.position += m_tran.forward * m_ufo.m_ufoPrototype.speed * MainTime.instance.timeDelta;
    }

    public override bool IsDestroy()
    {
        return m_finish;
    }
}
