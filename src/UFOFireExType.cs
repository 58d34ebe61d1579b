/*
 * Moves a projectile along the flat line from its position to the skill point in stages read from
 * the prototype's type entries. Each stage covers a fraction of that distance over a frame count
 * played at 24 per second. Each stage also has its own height change, vertical profile, optional
 * facing, animation and child effects. OnUpdate moves by the current stage's velocity each tick,
 * and switches stages when time runs out unless m_notChangeStage is set. The height is locked at
 * each switch. m_finish, and so IsDestroy, is set only by setup failures in OnInit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 飞道物 复合直线类型
/// </summary>
public class UFOFireExType : UFOBaseType
{
    class Stage
    {
        private const string jksFxName = "fx_chongji_2";
        //p1,p2:p3
        public float dis, frameTime;
        public float height;
        public bool syncDir;
        public int flyType;
        public float dirSpeed;
        public string aniName = string.Empty;
        public WrapMode wrapMode = WrapMode.Once;
        public float aniSpeed = 1;

        public Animation ani;
        public GameObject jksFx;
        Dictionary<string, GameObject> fxs = new Dictionary<string, GameObject>();
        float pty;
        /// <summary>
        /// Groups are split by ':' and values by ','. The format is dis,frames[,height] :
        /// sync,flyType,dirSpeed : animation,wrapMode,speed : effect names. Example
        /// "0.5,12,2:1,1,0:run,2,1.5:fxA" covers half the distance in 0.5 seconds while rising 2.
        /// </summary>
        public Stage(string para, UFO u)
        {
            var param = para.Split(':');
            if (param.Length < 1)
            {
                Debuger.ErrorLog("UFOFireExType 缺少必要参数，是否有填路程和帧数");
                return;
            }
            int taget;
            var module1 = param[0].Split(',');
            // If the distance or frame count is missing, an error is logged and the remaining
            // fields keep their defaults.
            if (module1.Length < 2 || !float.TryParse(module1[0], out dis) || !float.TryParse(module1[1], out frameTime))
            {
                Debuger.ErrorLog("UFOFireExType 缺少必要参数，是否有填路程和帧数");
                return;
            }
            if (module1.Length < 3 || !float.TryParse(module1[2], out height))
            {
                height = 0;
            }
            if (param.Length >= 2)
            {
                var module2 = param[1].Split(',');
                if (module2.Length < 1 || !int.TryParse(module2[0], out taget))
                {
                    syncDir = false;
                }
                else
                {
                    // Only the value 1 turns on facing along the motion.
                    syncDir = taget == 1 ? true : false;
                }
                if (module2.Length < 2 || !int.TryParse(module2[1], out flyType))
                {
                    flyType = 0;
                }
                if (module2.Length < 3 || !float.TryParse(module2[2], out dirSpeed))
                {
                    dirSpeed = 0;
                }
            }
            var t = u.transform;
            // The animation is taken from the child named model, if there is one.
            var tm = t.FindChild("model");
            if (tm != null)
            {
                ani = tm.GetComponent<Animation>();
            }
            if (param.Length >= 3)
            {
                var module3 = param[2].Split(',');
                if (module3.Length >= 1)
                {
                    aniName = module3[0];
                }
                if (module3.Length < 2 || !int.TryParse(module3[1], out taget))
                {
                    wrapMode = WrapMode.Once;
                }
                else
                {
                    // The integer is cast directly to WrapMode.
                    wrapMode = (WrapMode)taget;
                }
                if (module3.Length < 3 || !float.TryParse(module3[2], out aniSpeed))
                {
                    aniSpeed = 1;
                }
            }
            if (param.Length >= 4)
            {
                var module4 = param[3].Split(',');
                foreach (var item in module4)
                {
                    // Each effect is looked up under model first, then directly under the
                    // projectile, and stored under the name as written.
                    var tf = t.FindChild("model/" + item);
                    if (tf != null)
                    {
                        fxs[item] = tf.gameObject;
                    }
                    else
                    {
                        tf = t.FindChild(item);
                        if (tf != null)
                        {
                            fxs[item] = tf.gameObject;
                        }
                        else
                        {
                            Debuger.LogError("复合直线 没有找到特效:" + item);
                        }
                    }
                }
            }
            // The fixed effect under model is remembered so Enter can hide it in stages that do
            // not list it.
            var tf2 = t.FindChild("model/" + jksFxName);
            if (tf2 != null)
            {
                jksFx = tf2.gameObject;
            }
        }
        public void Enter(List<Stage> stages, UFO u)
        {
            // The animation is restarted with this stage's wrap mode, and the stage's speed is
            // applied to the enabled states.
            if (!string.IsNullOrEmpty(aniName))
            {
                if (ani != null)
                {
                    ani.Stop();
                    ani.wrapMode = wrapMode;
                    ani.Play(aniName);
                    foreach (AnimationState item in ani)
                    {
                        if (!item.enabled)
                            continue;
                        item.speed = aniSpeed;
                    }
                }
                else
                {
                    Debuger.LogError("没有找到模型的Animation，不能播放动画");
                }
            }
            // This stage's effects are switched on. Other stages' visible effects are switched
            // off, unless this stage uses the same object.
            foreach (var item in stages)
            {
                if (item == this)
                {
                    foreach (var fx in item.fxs.Values)
                    {
                        fx.SetActive(true);
                    }
                }
                else
                {
                    foreach (var fx in item.fxs.Values)
                    {
                        if (fx.activeSelf && !fxs.ContainsValue(fx))
                        {
                            fx.SetActive(false);
                        }
                    }
                }
            }
            if (jksFx != null && !fxs.ContainsKey(jksFxName))
            {
                jksFx.SetActive(false);
            }
            pty = u.transform.position.y;
        }
        /// <summary>
        /// Returns the height change to add to the locked baseline. Flight type 2 returns 0 because
        /// its profile rises and falls back to the start.
        /// </summary>
        public float Leave(UFO u)
        {
            if (flyType == 2)
            {
                return 0;
            }            
            return height;
        }

    }

    List<Stage> m_stages = new List<Stage>();
    public bool m_notChangeStage;
    bool m_finish;
    float m_totalDis;
    Vector3 m_dir;
    float m_stageStartTime;
    int m_curStage;
    float m_oldY;
    public override void OnInit()
    {
        m_finish = false;
        m_notChangeStage = false;
        if (m_ufo.m_skill == null)
        {
            Debuger.ErrorLog("UFOFireExType 没有点的点");
            m_finish = true;
            return;
        }
        Vector3 start = m_ufo.transform.position;
        // Both ends are flattened, so the total distance and direction are horizontal.
        start.y = 0;
        Vector3 end = m_ufo.m_skill.m_skillPoint;
        end.y = 0;
        m_totalDis = Vector3.Distance(end, start);
        if (m_totalDis == 0)
        {
            Debuger.ErrorLog("UFOFireExType 距离太短");
            m_finish = true;
            return;
        }
        m_dir = (end - start).normalized;
        m_curStage = 0;
        m_stageStartTime = MainTime.instance.timePass;
        m_stages.Clear();
        // Stages are read from entry 1 onward and stop at the first empty entry.
        for (int i = 1; i < m_ufo.m_ufoPrototype.type.Length; i++)
        {
            if (string.IsNullOrEmpty(m_ufo.m_ufoPrototype.type[i]))
                break;
            m_stages.Add(new Stage(m_ufo.m_ufoPrototype.type[i], m_ufo));
        }
        // Walking backward, zero and positive heights are passed over, and the last stage with a
        // negative height gets 0.35 added. For example, heights [2,-1,0,-3] become [2,-1,0,-2.65].
        for (int i = m_stages.Count; i > 0; i--)
        {
            if (m_stages[i - 1].height == 0)
                continue;
            if (m_stages[i - 1].height < 0)
            {
                m_stages[i - 1].height += 0.350f;//临时解决比地面低的问题
                break;
            }
        }
        if (m_stages.Count == 0)
        {
            Debuger.ErrorLog("UFOFireExType 一个阶段也解析不到");
            m_finish = true;
            return;
        }
        m_stages[0].Enter(m_stages, m_ufo);

        // m_oldY is the baseline that each stage switch adds its height to.
        m_oldY = m_ufo.transform.position.y;
    }

    public override void OnUpdate()
    {
        // Nothing moves after the last stage, or if the stage start time was never set.
        if (m_curStage >= m_stages.Count || m_stageStartTime == 0)
            return;
        var curStage = m_stages[m_curStage];
        // The frame count is played at 24 per second: 12 frames last 0.5 seconds.
        if (MainTime.instance.timePass > (m_stageStartTime + curStage.frameTime / 24) && !m_notChangeStage)
        {
            m_curStage++;
            m_stageStartTime = MainTime.instance.timePass;
            Vector3 pos = m_ufo.transform.position;

            if (curStage != null)
            {
                // With baseline 0 and a stage height of 2, y is set to exactly 2, whatever
                // per-frame drift built up during the stage.
                m_oldY += curStage.Leave(m_ufo);//锁定高度
                pos.y = m_oldY;
                m_ufo.transform.position = pos;//解决切换不同角度的动画，最终锁死角度的高度有差别的问题
            }
            // A stage with a zero frame count is not entered. On a later tick its time is already
            // exceeded, so it is passed over.
            if (m_curStage >= m_stages.Count || m_stages[m_curStage].frameTime == 0)
                return;
            curStage = m_stages[m_curStage];
            curStage.Enter(m_stages, m_ufo);
        }

        // The base vertical speed is the height over the duration: 2 over 0.5 seconds gives 4 per
        // second.
        Vector3 hm = new Vector3(0, curStage.height / (curStage.frameTime / 24), 0);
        if (curStage.flyType == 1)
        {
            // Flight type 1: when rising, the speed starts at double the base and drops linearly
            // to zero. When falling, it goes from zero to double. The average is the base speed
            // either way, so the full height is covered.
            float percent = Mathf.Clamp01((MainTime.instance.timePass - m_stageStartTime) / (curStage.frameTime / 24));
            if (Mathf.Sign(curStage.height) > 0)
                hm = new Vector3(0, 2 * hm.y * (1 - percent), 0);
            else
                hm = new Vector3(0, 2 * hm.y * (percent), 0);
        }
        else if (curStage.flyType == 2)
        {
            float percent = Mathf.Clamp01((MainTime.instance.timePass - m_stageStartTime) / (curStage.frameTime / 24));
            // Flight type 2 goes from +2v down to -2v, so it rises then returns, with a net change
            // of zero.
            hm = new Vector3(0, 2 * hm.y * (1 - percent * 2), 0);
        }
        // Horizontal speed is the stage's share of the total distance over its duration: a total
        // of 10 with dis 0.5 over 0.5 seconds gives 10 per second.
        Vector3 forward = m_dir * m_totalDis * curStage.dis / (curStage.frameTime / 24);
        Vector3 nowWay = (hm + forward) * MainTime.instance.timeDelta;
        m_ufo.transform.position += nowWay;
        if (m_curStage == m_stages.Count)
        {
            if (curStage != null)
            {
                float pty = m_oldY + curStage.Leave(m_ufo);//锁定高度
                Vector3 pos = m_ufo.transform.position;
                pos.y = m_oldY;
                m_ufo.transform.position = pos;//解决切换角度 高度问题
            }
        }
        // Facing follows this tick's motion, either directly or blended at dirSpeed * timeDelta.
        if (curStage.syncDir)
        {
            if (curStage.dirSpeed == 0)
            {
                m_ufo.transform.forward = nowWay;
            }
            else
            {
                m_ufo.transform.forward = Vector3.Lerp(m_ufo.transform.forward, nowWay, MainTime.instance.timeDelta * curStage.dirSpeed);
            }
        }
    }

    public override bool IsDestroy()
    {
        return m_finish;
    }
}
