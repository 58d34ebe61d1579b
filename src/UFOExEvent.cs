/*
 * Spawns a series of projectiles over time from one event. effectImpl builds a UFOExEventUpdate
 * holding the source, target, point and start time, and fills it in ParseParam. If parsing
 * succeeds, it starts the CreateUfOs coroutine on RoomRoot. The coroutine gathers candidates once,
 * then for each shot picks a born position, target and rotation by the configured types. It reuses
 * UFOEvent's GetUFOInfo and OnPrefabLoadEnd to load the prefab, and the inherited m_bornPos,
 * m_bornRotation and m_inputInfo fields are shared by every shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOExEvent : UFOEvent
{
    public new const string NAME = "飞出多个";

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        UFOExEventUpdate up = new UFOExEventUpdate();
        up.m_source = source;
        up.m_target = target;
        up.m_eventPoint = point;
        up.m_finish = false;
        up.m_startTime = MainTime.instance.timePass;

        // A failed parse still returns true but spawns nothing.
        if (!ParseParam(up, param))
        {
            return true;
        }
        up.prototype = prototype;
        up.Play( this);
        RoomRoot.instance.StartCoroutine(CreateUfOs(up));

        return true;
    }

    bool ParseParam(UFOExEventUpdate up, string param)
    {
        // The format is
        // 'id|num|maxClick|targetPosType|bornPosType|rotateType|disMin|disMax|delay|destroyTime|enemyLimit|offset'.
        // Only the id and a positive num are required. The rest default to 0, except disMax, which
        // defaults to 20, and destroyTime and enemyLimit, which default to -1.
        string[] ss = param.Split('|');
        Transform myTransform = up.m_source.transform;
        
        //传来的值就是飞出物id
        if (ss.Length < 1)
        {
            LogEventError(string.Format("没有填飞出物id"));
            return false;
        }
        up.m_ufoId = ss[0];
        if (ss.Length < 2)
        {
            LogEventError(string.Format("没有填数量"));
            return false; 
        }
        if (!int.TryParse(ss[1], out up.m_num) || up.m_num <= 0)
        {
            LogEventError(string.Format("数量解析出错"));
            return false; 
        }
        if (ss.Length < 3 || !int.TryParse(ss[2], out up.m_maxClick))
        {
            up.m_maxClick = 0;
        }
        if (ss.Length < 4 || !int.TryParse(ss[3], out up.m_targetPosType))
        {
            up.m_targetPosType = 0;
        }
        if (ss.Length < 5 || !int.TryParse(ss[4], out up.m_bornPosType))
        {
            up.m_bornPosType = 0;
        }
        if (ss.Length < 6 || !int.TryParse(ss[5], out up.m_rotateType))
        {
            up.m_rotateType = 0;
        }
        if (ss.Length < 7 || !int.TryParse(ss[6], out up.m_disMin))
        {
            up.m_disMin = 0;
        }
        if (ss.Length < 8 || !int.TryParse(ss[7], out up.m_disMax))
        {
            up.m_disMax = 20;
        }
        if (ss.Length < 9 || !float.TryParse(ss[8], out up.m_delay))
        {
            up.m_delay = 0;
        }
        if (ss.Length < 10 || !float.TryParse(ss[9], out up.m_destroyTime))
        {
            up.m_destroyTime = -1;
        }
        if (ss.Length < 11 || !int.TryParse(ss[10], out up.m_enemyLimit))
        {
            up.m_enemyLimit = -1;
        }
        if (ss.Length >= 12)
        {
            up.m_offset = StringUtils.ParseVector(ss[11], ',');
        }

        SkillEventHandle h = GetEventHandle();
        if (h != null && h.Tran != null)
        {
            // The handle's position is the centre used for the type-5 enemy search and its random
            // points.
            up.m_ufoPostion = h.Tran.position;
        }

        if (m_skill != null)
        {
            // Extra shots come from input clicks, capped by maxClick: num 3, maxClick 2 and 5
            // clicks give 5 shots. The input info is also stored for OnPrefabLoadEnd.
            m_inputInfo = m_skill.m_input.GetInputInfo();
            //额外传来一个点击次数
            up.m_num += m_inputInfo.clickCount > up.m_maxClick ? up.m_maxClick : m_inputInfo.clickCount;
        }
        return true;
    }

    IEnumerator CreateUfOs(UFOExEventUpdate update)
    {
        UFOPrototype pro = MainThread.instance.skillManager.GetUFOPrototype(update.m_ufoId);
        if (pro == null || this == null)
        {
            update.OnExit();
            yield break;
        }

        if (update.m_finish)
        {
            update.OnExit();
            yield break;
        }

        //之前放下面的，用来计算角度的,但是保持所有psoition计算一致，为了方便用ai锁定目标
        List<BaseRole> enemyTransform = new List<BaseRole>();
        // Candidate lists and their positions are built once, before any shot, so every shot uses
        // positions from that moment. Enemies are taken from disMin..disMax around the event
        // point.
        if (update.m_targetPosType == 3 || update.m_bornPosType == 2 || update.m_targetPosType == 4 || update.m_targetPosType == 6)
            enemyTransform = ObjectHelp.GetEnemyDis(update.m_source, update.m_disMin, update.m_disMax, update.m_eventPoint);

        List<Vector3> enemyPos = update.GetEnemyPoint(enemyTransform);

        List<BaseRole> roleTransform = new List<BaseRole>();
        if (update.m_targetPosType == 2)
        {
            //想让拿目标的方式和效果形状使用者的类型相同，所以交换一下类型值
            SkillEffectTarget.Type type = prototype.effectTarget.type;
            // The effect target type is switched to Enemy only for the shape query, then restored
            // immediately so the event's own target type is unchanged.
            prototype.effectTarget.type = SkillEffectTarget.Type.Enemy;
            prototype.effectShape.GetRoleTargetsByShape(update.m_source, prototype.effectTarget, ref roleTransform);
            prototype.effectTarget.type = type;
        }

        List<Vector3> rolePos = update.GetEnemyPoint(roleTransform);

        List<BaseRole> enemyUfoTransform = new List<BaseRole>();
         
        // Type 5 searches around the handle position captured in ParseParam instead of the event
        // point.
        if (update.m_targetPosType == 5 || update.m_bornPosType == 5)
              enemyUfoTransform = ObjectHelp.GetEnemyDis(update.m_source, update.m_disMin, update.m_disMax, update.m_ufoPostion);
         
        List<Vector3> enemyUfoPos = update.GetEnemyPoint(enemyUfoTransform);

        Transform sourceTransform = update.m_source.transform;

        BaseRole curTarget;
        var curTargetPos = new Vector3();
        // The default target for every shot is the event's live target, or else the source itself.
        if (update.m_target != null && update.m_target.transform != null)
        {
            curTarget = update.m_target;
            curTargetPos = update.m_target.transform.position;
        }
        else
        {
            curTarget = update.m_source;
            curTargetPos = update.m_source.transform.position;
        }
        // Forward and position are captured once, so the ring and fan layouts stay anchored to the
        // source's starting pose even if it moves.
        Vector3 sourceForward = update.m_source.transform.forward;
        Vector3 sourcePosition = update.m_source.transform.position;

        for (int i = 0; i < update.m_num; i++)
        {
            // The first shot fires at once and later ones wait the delay. With delay 0.2 and num
            // 4, shots fire at about 0, 0.2, 0.4 and 0.6 seconds.
            if (update.m_delay * i != 0)
            {
                yield return new WaitForSeconds(update.m_delay);
            }
            // Before each shot the run stops if the event is gone, it was finished, the source's
            // transform is gone or the source is dead, or destroyTime, counted from m_startTime,
            // has passed.
            if (this == null)
            {
                //事件被销毁
                break;
            }

            //技能被中断
            if (update.m_finish)
            {
                break;
            }

            //update.m_source 产生者因为多种原因被消耗
            if (sourceTransform == null)
            {
                break;
            }

            //到达持续时间
            if (update.m_destroyTime != -1 && MainTime.instance.timePass >= update.m_startTime + update.m_destroyTime)
            {
                break;
            }

            if (update.m_source != null && update.m_source.isdeath)
            {
                break;
            }

            // Per-shot copies, so a type-specific choice never carries into the next shot.
            BaseRole curTargetNum = curTarget;
            Vector3 curTargetPosNum = curTargetPos;

            m_bornPos = sourceTransform.position;
            m_bornRotation = sourceTransform.rotation;

            //出生点类型
            if (update.m_bornPosType == 0)
            {
                //do nothing
            }
            else if (update.m_bornPosType == 1)
            {
                if (m_skill != null)
                {
                    m_bornPos = m_skill.m_skillPoint;
                }
                else
                {
                    LogEventError(string.Empty);
                }
            }
            else if (update.m_bornPosType == 2)
            {
                // Born types 2 and 5 spawn at the i-th candidate and skip shots beyond the list,
                // so fewer enemies mean fewer shots.
                if (i < enemyPos.Count)
                {
                    m_bornPos = enemyPos[i];
                }
                else
                {
                    continue;
                }
            }
            else if (update.m_bornPosType == 3)
            {
                // Ring layout: the angle uses integer division, so num 7 gives 0, 51, 102 and so
                // on. The radius uses Unity's integer Random.Range, whose upper bound is
                // exclusive, so disMin 2 and disMax 5 yield 2, 3 or 4.
                float ang = i * 360 / update.m_num;
                m_bornPos = sourcePosition + Quaternion.Euler(0, ang, 0) * sourceForward * Random.Range(update.m_disMin, update.m_disMax);
            }
            else if (update.m_bornPosType == 4)
            {
                m_bornPos = prototype.effectShape.GetRandomPos(update.m_source);
            }
            else if (update.m_bornPosType == 5)
            {
                if (i < enemyUfoPos.Count)
                {
                    m_bornPos = enemyUfoPos[i];
                }
                else
                {
                    continue;
                }
            }
            else if (update.m_bornPosType == 6)
            {
                if (m_skill != null)
                {
                    // A random point within disMax of the skill point.
                    m_bornPos = ObjectHelp.GetRandomPosDis(m_skill.m_skillPoint, 0, update.m_disMax);
                }
                else
                {
                    LogEventError(string.Empty);
                }
            }
            else if (update.m_bornPosType == 7)
            {

                Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
                if (cam == null)
                {
                    LogEventError("找不到场景相机");
                    continue;
                }
                // Same camera-yaw placement as UFOEvent's showType 10, using the parsed offset.
                m_bornPos = cam.transform.position + Quaternion.LookRotation(Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up)) * update.m_offset;
            }
            else
            {
                LogEventError("无效的出生点");
            }

            if (update.m_targetPosType == 0)
            {
                //do nothing
            }
            else if (update.m_targetPosType == 1)
            {
                // Aims at a random point in the effect shape, with the source as the role.
                curTargetNum = update.m_source;
                curTargetPosNum = prototype.effectShape.GetRandomPos(update.m_source);
            }
            else if (update.m_targetPosType == 2)
            {
                // Types 2, 3 and 5 pair the i-th candidate with the i-th shot. Once candidates run
                // out, they fall back to the source and a random point.
                if (i < roleTransform.Count)
                {
                    curTargetNum = roleTransform[i];
                    curTargetPosNum = rolePos[i];
                }
                else
                {
                    curTargetNum = update.m_source;
                    curTargetPosNum = prototype.effectShape.GetRandomPos(update.m_source);
                }
            }
            else if (update.m_targetPosType == 3)
            {
                if (i < enemyTransform.Count)
                {
                    curTargetNum = enemyTransform[i];
                    curTargetPosNum = enemyPos[i];
                }
                else
                {
                    curTargetNum = update.m_source;
                    curTargetPosNum = ObjectHelp.GetRandomPosDis(update.m_eventPoint, update.m_disMin, update.m_disMax);
                }
            }
            else if (update.m_targetPosType == 4)
            {

                // Round-robin over enemies: shot i hits enemy i % count in round i / count, and a
                // positive enemyLimit ends the run once the round exceeds it. With 2 enemies and
                // limit 1, shots 0 to 3 fire and shot 4 ends the loop. With no enemies, the loop
                // ends at once.
                if (enemyTransform.Count == 0)
                {
                    break;
                }

                int round = i / enemyTransform.Count;
                int enemyIndex = i % enemyTransform.Count;
                if (update.m_enemyLimit > 0 && round > update.m_enemyLimit)
                {
                    break;
                }
                curTargetNum = enemyTransform[enemyIndex];
                curTargetPosNum = enemyPos[enemyIndex];


            }
            else if (update.m_targetPosType == 5)
            {
                if (i < enemyUfoTransform.Count)
                {
                    curTargetNum = enemyUfoTransform[i];
                    curTargetPosNum = enemyUfoPos[i];
                }
                else
                {
                    curTargetNum = update.m_source;
                    curTargetPosNum = ObjectHelp.GetRandomPosDis(update.m_ufoPostion, update.m_disMin, update.m_disMax);
                }
            }
            else if (update.m_targetPosType == 6)
            {

                // Same round-robin as type 4, but with no enemies, or past the limit, the shot
                // still fires at a random point around the event point.
                if (enemyTransform.Count == 0)
                {
                    curTargetNum = update.m_source;
                    curTargetPosNum = ObjectHelp.GetRandomPosDis(update.m_eventPoint, update.m_disMin, update.m_disMax);
                }
                else
                {
                    int round = i / enemyTransform.Count;
                    int enemyIndex = i % enemyTransform.Count;
                    //超过了最大攻击目标个数
                    if (update.m_enemyLimit > 0 && round > update.m_enemyLimit)
                    {
                        curTargetNum = update.m_source;
                        curTargetPosNum = ObjectHelp.GetRandomPosDis(update.m_eventPoint, update.m_disMin, update.m_disMax);
                    }
                    else 
                    {
                        curTargetNum = enemyTransform[enemyIndex];
                        curTargetPosNum = enemyPos[enemyIndex];
                    }
                }
            }
            else if (update.m_targetPosType == 7)
            {
                if (m_skill != null)
                {
                    // Keeps the default role and aims at the skill point itself when disMin is 0,
                    // or otherwise at a random point within disMin of it.
                    if (update.m_disMin == 0)
                        curTargetPosNum = m_skill.m_skillPoint;
                    else
                    curTargetPosNum = ObjectHelp.GetRandomPosDis(m_skill.m_skillPoint,0, update.m_disMin);
                }
                else
                {
                    LogEventError(string.Empty);
                }
            }
            else
            {
                LogEventError("目标类型");
            }

            //朝向处理
            if (update.m_rotateType == 0)
            {
                //do nothing
            }
            else if (update.m_rotateType == 1)
            {
                // A random yaw applied on top of the source's current rotation.
                m_bornRotation = Quaternion.Euler(0, Random.Range(0, 360), 0) * m_bornRotation;
            }
            else if (update.m_rotateType == 2)
            {
                // Faces the chosen target point in full 3D, so height differences add pitch.
                m_bornRotation = Quaternion.LookRotation(curTargetPosNum - m_bornPos);
            }
            else if (update.m_rotateType == 3)
            {
                float fi = i * 360 / update.m_num;
                // Fan layout from the starting forward, with the same integer-division angles as
                // born type 3.
                m_bornRotation = Quaternion.Euler(0, fi, 0) * Quaternion.LookRotation(sourceForward);
            }
            else
            {
                LogEventError("方向类型");
            }

            // The size is 1 here, so the prefab scale is the prototype's size. The shared helper
            // transform is read at once into the load call.
            Transform t = GetUFOInfo(pro, update.m_source, 1);
            ObjectPool.LoadPrefab(pro.GetFxCheckFashion(update.m_source), OnPrefabLoadEnd, new object[]{t.parent, pro, update.m_source, curTargetNum, pro.size, curTargetPosNum
                                                }, t.position, t.rotation);
        }
        // Reached both after all shots and after any break. Only the two checks before the loop
        // call OnExit instead.
        update.FinishUpdate();
    }


}
