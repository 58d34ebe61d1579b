/*
 * Spawns one projectile prefab and sets it up through a UFO component. effectImpl stores the
 * target and calls Parse, which turns the pipe-separated parameter into a born position, born
 * rotation, target role and target point held in fields, or sets m_noNeedCreate to cancel.
 * PlayEvent then reads those fields: it looks up the prototype, poses a shared helper transform in
 * GetUFOInfo and starts an asynchronous prefab load. The load's callback, OnPrefabLoadEnd, scales,
 * parents and initialises the projectile.
 */
using System.Collections.Generic;
using UnityEngine;

public class UFOEvent : BaseEvent
{
    public const string NAME = "飞出物体";

    /// <summary>
    /// Set from the effect target and possibly replaced in Parse. PlayEvent reads it when no
    /// explicit target position exists.
    /// </summary>
    private BaseRole target;

    protected Vector3 m_bornPos;
    protected Vector3 m_targetPos;
    protected Quaternion m_bornRotation;
    protected SkillInputLogic.Info m_inputInfo;

    /// <summary>
    /// Set by Parse when no projectile should be spawned. effectImpl clears it before each parse.
    /// </summary>
    bool m_noNeedCreate = false;

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (prototype.effectTarget.type == SkillEffectTarget.Type.Target)//事件定义为对自己
        {
            if (source != target)
            {
                Debuger.LogError("影响对象不是自己，飞出物事件出错");
            }
        }
        this.target = target;
        string[] ss = param.Split('|');

        string id = ss[0];

        //初始化参数，处理AI
        m_noNeedCreate = false;
        // Parse must run before PlayEvent, because it fills the born pose, target and target
        // position that PlayEvent reads.
        Parse(source, param, point);
        if (m_noNeedCreate)
        {
            return true;
        }

        PlayEvent(id, source, 1);

        return true;
    }

    //方向和坐标的处理
    void Parse(BaseRole source, string param, Vector3 point)
    {
        // myTransform stays the source's transform, and the facing code below measures from it,
        // not from the chosen born position.
        Transform myTransform = source.transform;

        m_bornPos = myTransform.position;
        m_bornRotation = myTransform.rotation;

        BaseRole ourSource = null;
        BaseRole ourTarget = null;
        BaseRole ourPoint = null;
        string[] ss = param.Split('|');
        int showType = 0;
        int rotateType = 0;
        int targetType = 0;
        int disMin = 0;
        int disMax = 20;
        Vector3 vOff = Vector3.zero;

        // The fields after the id are 'showType|rotateType|targetType|disMin|disMax|offset'. A
        // missing or unparseable field falls back to 0, or to 20 for disMax. The offset is read
        // only when a seventh field exists.
        if (ss.Length < 2 || !int.TryParse(ss[1], out showType))
        {
            showType = 0;
        }
        if (ss.Length < 3 || !int.TryParse(ss[2], out rotateType))
        {
            rotateType = 0;
        }
        if (ss.Length < 4 || !int.TryParse(ss[3], out targetType))
        {
            targetType = 0;
        }
        if (ss.Length < 5 || !int.TryParse(ss[4], out disMin))
        {
            disMin = 0;
        }
        if (ss.Length < 6 || !int.TryParse(ss[5], out disMax))
        {
            disMax = 20;
        }
        if (ss.Length >= 7)
        {
            vOff = StringUtils.ParseVector(ss[6], ',');
        }

        //AI处理
        if (showType == 3 || targetType == 1 || targetType == 7)
        {
            // Candidate roles are looked up once, up front, and only for the born and target types
            // that use them later: the closest enemy, a random enemy, or the risk enemy within
            // disMin..disMax of the point.
            ourSource = ObjectHelp.GetClosestEnemy(source, false, -1f, null);
        }

        if (showType == 4 || targetType == 2)
        {
            List<BaseRole> re = ObjectHelp.GetEnemy(source, true);
            if (re.Count > 0)
            {
                ourTarget = re[UnityEngine.Random.Range(0, re.Count)];
            }
        }

        if (showType == 5 || showType == 6 || targetType == 3)
        {
            ourPoint = ObjectHelp.GetRiskEnemy(source, disMin, disMax, point, false);
        }

        if (showType == 8 || showType == 9)
        {
            SkillEventHandle handle = GetEventHandle();
            if (handle == null || handle.Tran == null)
            {
                LogEventError("找不到SkillEventHandle");
                m_noNeedCreate = true;
                return;
            }

            // Types 8 and 9 search from the event handle's transform, using its position and
            // forward with disMin, disMax and 180.
            ourPoint = ObjectHelp.GetClosestAngleEnemy(source, handle.Tran.position, handle.Tran.forward, disMin, disMax, 180, null);
        }

        if (m_skill != null)
        {
            m_inputInfo = m_skill.m_input.GetInputInfo();
        }

        // (0, 10000, 0) marks "no explicit target position". Only targetType 6 replaces it here,
        // and rotateType 1 and PlayEvent test for it.
        m_targetPos = new Vector3(0, 10000, 0);

        if (targetType != 0)
        {
            // A target type only applies when the event's effect target is NONE. Otherwise it is
            // logged and treated as 0, which keeps the caller's target.
            if (prototype.effectTarget.type != SkillEffectTarget.Type.NONE)
            {
                LogEventError(string.Format("飞出物事件 目标参数是{0} 作用对象必需为0 请策划检查", targetType));
                targetType = 0;
            }
        }

        if (targetType == 0)
        {

        }
        else if (targetType == 1)
        {
            // disMin acts as a maximum range here, and 0 disables the check. With disMin 8, an
            // enemy 10 away cancels the spawn.
            if (ourSource == null || ourSource.transform == null
                || (disMin != 0 && Vector3.Distance(ourSource.transform.position, source.transform.position) > disMin))
            {
                //目标为空或超出范围
                m_noNeedCreate = true;
                return;
            }
            target = ourSource;
        }
        else if (targetType == 7)
        {
            // Same range test as type 1, but a missing or distant enemy clears the target instead
            // of cancelling, so the projectile still spawns.
            if (ourSource != null && ourSource.transform != null)
            {
                if (disMin == 0 || Vector3.Distance(ourSource.transform.position, source.transform.position) <= disMin)
                {
                    target = ourSource;
                }
                else
                {
                    target = null;
                }
            }
            else
            {
                target = null;
            }
        }
        else if (targetType == 2)
        {
            if (ourTarget != null)
            {
                target = ourTarget;
            }
        }
        else if (targetType == 3)
        {
            if (ourPoint != null)
            {
                target = ourPoint;
            }
        }
        else if (targetType == 4)
        {
            SkillEventHandle handle = GetEventHandle();
            if (handle == null || handle.Tran == null)
            {
                LogEventError("找不到SkillEventHandle");
                m_noNeedCreate = true;
                return;
            }

            UFO ufo = handle.Tran.GetComponent<UFO>();
            if (ufo == null)
            {
                LogEventError("找不到事件组所属的飞出物");
                m_noNeedCreate = true;
                return;
            }
            // Takes the target of the UFO component on the event handle's transform.
            target = ufo.m_target;
        }
        else if (targetType == 5)
        {
            if (source == null || source.skillAgent == null || source.skillAgent.LastSkillTarget == null)
            {
                m_noNeedCreate = true;
                return;
            }
            target = source.skillAgent.LastSkillTarget;
        }
        else if (targetType == 6)
        {
            // Only this type supplies a target point; every other type sets a role whose position
            // PlayEvent uses.
            m_targetPos = point;
        }
        else
        {
            LogEventError("无效的目标类型");
        }

        //出生点类型
        if (showType == 0)
        {

        }
        else if (showType == 1)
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
        else if (showType == 2)
        {
            m_bornPos = point;
        }
        else if (showType == 3)
        {

            if (ourSource == null || ourSource.transform == null)
            {
                m_noNeedCreate = true;
                return;
            }

            m_bornPos = ourSource.transform.position;
        }
        else if (showType == 4)
        {
            if (ourTarget == null || ourTarget.transform == null)
            {
                m_noNeedCreate = true;
                return;
            }
            m_bornPos = ourTarget.transform.position;
        }
        else if (showType == 5)
        {
            if (ourPoint == null || ourPoint.transform == null)
            {
                m_noNeedCreate = true;
                return;
            }
            m_bornPos = ourPoint.transform.position;
        }
        else if (showType == 6)
        {
            // Types 6 and 8 are the inverse of 5 and 9: they spawn only when no candidate enemy
            // was found, at the point or at the handle respectively.
            if (ourPoint != null)
            {
                m_noNeedCreate = true;
                return;
            }
            m_bornPos = point;
        }
        else if (showType == 7)
        {
            SkillEventHandle handle = GetEventHandle();
            if (handle == null || handle.Tran == null)
            {
                LogEventError("找不到SkillEventHandle");
                m_noNeedCreate = true;
                return;
            }

            m_bornPos = handle.Tran.position;
        }
        else if (showType == 8)
        {
            if (ourPoint != null)
            {
                m_noNeedCreate = true;
                return;
            }
            SkillEventHandle handle = GetEventHandle();
            if (handle == null || handle.Tran == null)
            {
                LogEventError("找不到SkillEventHandle");
                m_noNeedCreate = true;
                return;
            }

            m_bornPos = handle.Tran.position;
        }
        else if (showType == 9)
        {
            if (ourPoint == null || ourPoint.transform == null)
            {
                m_noNeedCreate = true;
                return;
            }

            m_bornPos = ourPoint.transform.position;
        }
        else if (showType == 10)
        {
            Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
            if (cam == null)
            {
                m_noNeedCreate = true;
                return;
            }
            // Places the born point relative to the camera's yaw only. Forward is flattened onto
            // the ground plane, so an offset of (0, 0, 5) lands 5 units ahead horizontally even
            // when the camera looks down.
            m_bornPos = cam.transform.position + Quaternion.LookRotation(Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up)) * vOff;
        }
        else
        {
            LogEventError("无效的出生点方向");
        }

        //朝向处理
        if (rotateType == 0)
        {
            //do nothing
        }
        else if (rotateType == 1)
        {
            if (m_targetPos != new Vector3(0, 10000, 0))
            {
                // Height is zeroed so the rotation only turns about the vertical axis.
                Vector3 vframe = m_targetPos - myTransform.position;
                vframe.y = 0;
                m_bornRotation = Quaternion.LookRotation(vframe);
            }
            else if (target != null && target.transform != null && source != target)
            {
                Vector3 vframe = target.transform.position - myTransform.position;
                vframe.y = 0;
                m_bornRotation = Quaternion.LookRotation(vframe);
            }
            else
            {
                LogEventError("飞出物事件找不到目标，是不是作用对象填成自己了");
            }
        }
        else if (rotateType == 2)
        {
            // Faces along the drawn input stroke from drawBegin to drawEnd, and only when both
            // ends are non-zero.
            if (m_inputInfo != null && m_inputInfo.drawBegin != Vector3.zero && m_inputInfo.drawEnd != Vector3.zero)
            {
                Vector3 vframe = m_inputInfo.drawEnd - m_inputInfo.drawBegin;
                vframe.y = 0;
                m_bornRotation = Quaternion.LookRotation(vframe);
            }
        }
        else if (rotateType == 3)
        {
            // A random yaw that keeps the existing pitch and roll.
            m_bornRotation.eulerAngles = new Vector3(m_bornRotation.eulerAngles.x, Random.Range(0, 360), m_bornRotation.eulerAngles.z);
        }
        else
        {
            LogEventError(string.Empty);
        }
    }

    /// <summary>
    /// Spawns with a pose, target and skill given directly, skipping Parse, and finishes the event
    /// right after.
    /// </summary>
    public void PlayEvent(Skill skill, BaseRole source, BaseRole target, Vector3 pos, Quaternion rot, float size, string ufoid, Transform followTarget = null)
    {
        m_skill = skill;
        m_bornPos = pos;
        m_bornRotation = rot;
        this.target = target;
        PlayEvent(ufoid, source, size, followTarget);
        FinishEvent();
    }

    public void PlayEvent(string ufoid, BaseRole source, float size, Transform followTarget = null)
    {
        UFOPrototype up = MainThread.instance.skillManager.GetUFOPrototype(ufoid);

        if (up == null)
        {
            return;
        }
        Transform t;

        if (followTarget == null)
        {
            t = GetUFOInfo(up, source, size);
        }
        else
        {
            t = followTarget;
            // With a follow target, the projectile is parented to it and the prototype is flagged
            // to follow the bone. OnPrefabLoadEnd then attaches it with EffectFollowBone.
            up.m_moveFollowBone = true;
        }

        // Falls back from the explicit point to the target's current position, or to the origin
        // when there is no live target.
        m_targetPos = (m_targetPos != new Vector3(0, 10000, 0)) ? m_targetPos : (target == null || target.transform == null) ? Vector3.zero : target.transform.position;
        // OnPrefabLoadEnd reads the argument array by index: parent, prototype, source, target,
        // scale (prototype size times size), target position. The prefab spawns at the helper
        // transform's world pose.
        ObjectPool.LoadPrefab(up.GetFxCheckFashion(source), OnPrefabLoadEnd, new object[]{followTarget != null ? followTarget : t.parent, up, source, target, up.size * size, m_targetPos
                                                }, t.position, t.rotation);
    }

    protected void OnPrefabLoadEnd(GameObject go, object p)
    {
        object[] o = p as object[];
        UFOPrototype up = (UFOPrototype)o[1];
        UFO ufo = go.GetComponent<UFO>();
        if (ufo == null)
        {
            ufo = go.AddComponent<UFO>();
        }
        // With particleScale, only the x component of the scale is used, applied through
        // ParticleScaler instead of localScale.
        if (up.particleScale)
        {
            ParticleScaler.SetScale(go, ((Vector3)o[4]).x);
        }
        else
        {
            go.transform.localScale = (Vector3)(o[4]);
        }

        go.transform.parent = o[0] as Transform;
        // Projectiles with no parent, or whose prototype does not follow the bone, are moved under
        // the effect root instead.
        if (go.transform.parent == null || !up.m_moveFollowBone)
        {
            go.transform.parent = EffectTriggerManage.GetEffectRoot();
        }
        else
        {
            EffectFollowBone.AddFollow(go, go.transform.parent, up.m_rotateFollowBone, up.position);
        }

        // The input info comes from the event's field at load time, not from the argument array.
        ufo.SetPrototype(up, GetEventSkill(), (BaseRole)o[2], (BaseRole)o[3], m_inputInfo, (Vector3)o[5]);
        // A lifetime of -1 with any destroy type other than ByEvent hands the object to
        // ObjectPool.CheckDestroy.
        if (up.lifeTime == -1 && up.m_destroyType != UFOPrototype.DestroyType.ByEvent)
        {
            ObjectPool.CheckDestroy(go, "飞出物");
        }

    }

    protected Transform GetUFOInfo(UFOPrototype up, BaseRole source, float size)
    {
        // Every call reuses one shared transform and overwrites its parent and pose, so callers
        // must read its pose and parent at once, as PlayEvent does when building the load call.
        Transform t = GetUFOParent();
        t.parent = null;
        if (!string.IsNullOrEmpty(up.m_bindBone))
        {
            Transform tSkin = source.m_roleModel.FindBone(up.m_bindBone);
            if (tSkin != null)
            {
                t.parent = tSkin;
            }
            else 
            {
                Debuger.LogError("飞出物的绑定骨骼找不到 id=" + up.id + "  骨骼=" + up.m_bindBone);
            }
            // With a bind bone, the offset is local to the bone. If the bone is missing, it is
            // logged and the offset becomes a world position, since the parent was cleared.
            t.localPosition = up.GetPosOff(source);
            t.localRotation = Quaternion.identity;
        }
        else
        {
            t.position = m_bornPos;
            t.rotation = m_bornRotation;
            // Unit scale keeps TransformPoint from scaling the offset.
            t.localScale = Vector3.one;

            // Offset modes: 0 rotates the offset by the born rotation (yaw 90 with offset (0,0,2)
            // moves 2 along world +x). 1 uses the prototype's position as an absolute world point.
            // Anything else adds the offset on world axes (2 along +z).
            if (up.m_relativePos == 0)
            {
                t.position = t.TransformPoint(up.GetPosOff(source));
            }
            else if (up.m_relativePos == 1)
            {
                t.position = up.position;
            }
            else
            {
                t.position = t.position + up.GetPosOff(source);
            }
        }
        return t;
    }

    /// <summary>
    /// Created lazily and recreated when it no longer exists. It is shared by all events.
    /// </summary>
    static Transform m_ufoParent;
    protected Transform GetUFOParent()
    {
        if (m_ufoParent == null)
        {
            GameObject go = new GameObject("UFOParent");
            m_ufoParent = go.transform;
        }
        return m_ufoParent;
    }
}
