/*
 * A frame-timed effect entry that spawns a pooled prefab once per animation loop, when the frame
 * reaches m_frame. The prefab is placed at an optional bone, and can be scaled by the bone, made
 * to follow it, and put under the effect root. The caller drives it with Update(frame, loopCnt,
 * ani) each frame and Finish at the end. Spawned objects are kept in m_goList so that a stop frame
 * or Finish can destroy them. SetAnimation can resolve the bone by name before spawning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EffectDefine : FrameDefine
{
    public GameObject m_prefabs;
    // 绑定父节点
    public GameObject m_bone;
    // 绑定父节点名称
    public string m_boneName;
    // 是否跟随父节点
    public bool m_follow;
    public int m_frame;
    /// <summary>
    /// -1 means there is no stop frame.
    /// </summary>
    public int m_stopFrame = -1;//结束时间
    public bool m_aotoDestroy = true;
    public bool m_aotoDestroyByObj;
    public bool m_isScale;
    public bool m_loop;
    public bool m_isRotate;

    public bool m_aotoStopFollow;
    // 是否使用自身旋转
    public bool m_useSelfRotation = false;
    private List<GameObject> m_goList = new List<GameObject>();

    /// <summary>
    /// Holds the loop count of the last spawn. -1 means nothing has spawned since the last Finish.
    /// </summary>
    private int m_loopCnt = -1;
    private bool printerror = false;//播放为空 添加一个格式错误报告

    public override void Update(int frame, int loopCnt, string ani)
    {
        if (m_prefabs == null)
        {
            // Logs the missing prefab only once for the life of this entry.
            if (printerror == false)
            {
                printerror = true;
                Debuger.LogError("特效预设为空 modid=" + transform.parent.name + " 动作=" + ani);
            }
            return;
        }

        //到达结束帧后逐个销毁已播放的特效
        if (m_stopFrame != -1 && frame >= m_stopFrame && m_goList.Count > 0)
        {
            var go = m_goList[m_goList.Count - 1];
            if (go.activeInHierarchy)
                ObjectPool.Destroy(go);
            m_goList.Remove(go);
            return;
        }

        // Without m_loop, only loop 0 can spawn.
        if (loopCnt >= 1 && m_loop == false)
        {
            return;
        }

        bool oper = m_frame <= frame;

        // Spawns at most once per loop count. The first Update at or after m_frame in a new loop
        // triggers it.
        if (m_loopCnt != loopCnt && oper)
        {
            m_loopCnt = loopCnt;

            Vector3 vPos = Vector3.zero;
            Quaternion qRotation = Quaternion.identity;
            if (m_bone != null)
            {
                vPos = m_bone.transform.position;

                // With m_useSelfRotation, the position still comes from the bone but the rotation
                // stays identity.
                if (!m_useSelfRotation)
                    qRotation = m_bone.transform.rotation;
            }

            GameObject go = ObjectPool.Instantiate(m_prefabs, vPos, qRotation);
            if (go == null)
                return;

            if (go != null)
            {
                SndManage.PlayObjectSnd(m_prefabs.name, null);
            }

            if (go.activeSelf == false)
                go.SetActive(true);
            // With m_aotoDestroyByObj, the trigger manager is in charge of destruction. A
            // non-auto-destroyed object with no stop frame is handed to ObjectPool.CheckDestroy
            // instead.
            if (m_aotoDestroyByObj)
            {
                triggerManage.AddNeedDestroyByObj(go);
            }
            else if (m_aotoDestroy == false && m_stopFrame == -1 && !m_aotoDestroyByObj)
            {
                ObjectPool.CheckDestroy(go, "动作");
            }

            SetLayer2Obj(go);
            m_goList.Add(go);
            // 根据骨骼节点来统一放大或者缩小
            if (m_bone != null && m_isScale == true)
            {
                Vector3 eventScale = m_prefabs.transform.localScale;
                Vector3 roleScale = m_bone.transform.localScale;
                // Component-wise product. For example, a prefab scale of (1, 2, 1) and a bone
                // scale of (2, 2, 2) give (2, 4, 2).
                go.transform.localScale = new Vector3(eventScale.x * roleScale.x, eventScale.y * roleScale.y, eventScale.z * roleScale.z);
            }

            if (m_follow == true && m_bone != null)
            {
                EffectFollowBone.AddFollow(go, m_bone.transform, m_isRotate);
            }

            //没有父节点的特效统一挂到特效根节点下
            if (go.transform.parent == null)
            {
                go.transform.parent = EffectTriggerManage.GetEffectRoot();
            }
        }
    }

    public override void Finish()
    {
        // Resetting this lets the next playback spawn again from loop 0.
        m_loopCnt = -1;
        if (m_aotoDestroy || m_stopFrame != -1)
        {
            foreach (var go in m_goList)
            {
                if (go != null)
                    ObjectPool.Destroy(go);
            }
        }

        // Clears the follow target of each spawned object. This assumes every non-null object
        // carries EffectFollowBone.
        if (m_aotoStopFollow && m_follow)
        {
            foreach (var go in m_goList)
            {
                if (go != null)
                    go.GetComponent<EffectFollowBone>().m_trans = null;
            }
        }

        m_goList.Clear();
    }

    /// <summary>
    /// Depth-first search in pre-order. It returns the first descendant named name, or null, and
    /// never matches parent itself.
    /// </summary>
    Transform FindBone(Transform parent, ref string name)
    {
        Transform trans = null;
        for (int n = 0; n < parent.transform.childCount; ++n)
        {
            trans = parent.transform.GetChild(n);
            if (trans.name == name)
                return trans;
            trans = FindBone(trans, ref name);
            if (trans != null)
                return trans;
        }
        return trans;
    }

    public override void SetAnimation(Animation ani)
    {
        if (ani == null)
            return;

        // Runs only while no bone is assigned, so an explicit m_bone is never overridden.
        if (m_bone == null && string.IsNullOrEmpty(m_boneName) == false)
        {
            Transform mod = FindBone(ani.transform, ref m_boneName);
            if (mod != null)
            {
                m_bone = mod.gameObject;
            }
        }
    }

}
