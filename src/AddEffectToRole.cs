/*
 * Attaches a pooled effect prefab to a role for the life of a buff. SetPara1 clears the bone, so
 * Effect loads through OnFollowPrefabLoadEnd, which hands the object to the role model's
 * follow-bone helper. SetPara2 stores a bone name, so Effect loads through OnPrefabLoadEnd, which
 * binds the object to that bone or places it there. Both callbacks drop the object if the role has
 * left Prepare/Play or the finish callback reports that the buff has ended. OnExit detaches and
 * destroys whatever m_go holds.
 */
using UnityEngine;

internal class AddEffectToRole
{
    /// <summary>
    /// Supplied by the owning buff effect. It returns true once the buff is over, so a prefab that
    /// finishes loading after that is destroyed and never shown.
    /// </summary>
    public delegate bool IsFinishFun();
    GameObject m_go;
    float m_heightMul = 1;          //高度的倍数
    float m_heightOff = 0;          //高度偏移
    string m_followBone;            //跟随的骨骼
    bool m_followPos = true;        //跟随位置
    bool m_followRotate = false;    //跟随角度
    bool m_isValiable;              //是否有效
    bool m_isScale;                 //是否缩放

    BaseRole m_role;
    string[] m_paras;

    IsFinishFun m_inFinishFun;

    public AddEffectToRole()
    {
    }
    /// <summary>
    /// Needs at least four fields, e.g. "fx|1.5|0.2|2|1": prefab name, height multiplier, height
    /// offset, follow mode, and a scale flag that is read only when there are exactly five fields.
    /// An unparsable height field becomes 0, because TryParse writes 0 on failure.
    /// </summary>
    public bool SetPara1(BaseRole role, string para, IsFinishFun isfinishFun)
    {
        m_go = null;
        m_role = role;
        m_inFinishFun = isfinishFun;
        m_paras = para.Split('|');
        if (m_paras.Length < 4)
        {
            m_isValiable = false;
            return false;
        }

        int n = 1;

        m_followBone = null; //! 不再使用骨骼

        float.TryParse(m_paras[n++], out m_heightMul);
        float.TryParse(m_paras[n++], out m_heightOff);
        int fmode;
        // Mode 0 places the object without following it, and mode 2 follows both position and
        // rotation. Mode 1 or an unparsable value keeps the current flags, which on a fresh
        // instance mean follow position only.
        if (int.TryParse(m_paras[n++], out fmode))
        {
            if (fmode == 0)
            {
                m_followPos = false;
            }
            else if (fmode == 2)
            {
                m_followPos = true;
                m_followRotate = true;
            }
        }

        if (m_paras.Length == 5)
        {
            int ismesh;
            if (int.TryParse(m_paras[n++], out ismesh))
            {
                if (ismesh == 1)
                {
                    m_isScale = true;
                }
            }
        }

        m_isValiable = true;
        return true;
    }
    //3个参数时，不再需要模型的高度系数才做偏移
    public bool SetPara2(BaseRole role, string para, IsFinishFun isfinishFun)
    {
        // Needs exactly three fields, prefab|bone|mode. The non-null bone makes Effect use
        // OnPrefabLoadEnd. m_isScale is left as it was.
        m_go = null;
        m_role = role;
        m_inFinishFun = isfinishFun;
        m_paras = para.Split('|');
        if (m_paras.Length != 3)
        {
            m_isValiable = false;
            return false;
        }
        int n = 1;
        m_followBone = m_paras[n++];
        int fmode;
        if (int.TryParse(m_paras[n++], out fmode))
        {
            if (fmode == 0)
            {
                m_followPos = false;
            }
            else if (fmode == 2)
            {
                m_followPos = true;
                m_followRotate = true;
            }
        }
        m_isValiable = true;
        return true;
    }
    /// <summary>
    /// Does nothing if parsing failed. Otherwise it requests m_paras[0] from the pool, and m_go
    /// stays null until a load callback accepts the object.
    /// </summary>
    public void Effect()
    {
        if (m_isValiable) //这里是加载
        {
            if (m_followBone == null)
            {
                ObjectPool.LoadPrefab(m_paras[0], OnFollowPrefabLoadEnd, null);
            }
            else
            {
                ObjectPool.LoadPrefab(m_paras[0], OnPrefabLoadEnd, null);
            }
        }
    }
    void OnFollowPrefabLoadEnd(GameObject obj, object p)
    {
        if (obj == null || (m_role.m_state != BaseRole.State.Prepare && m_role.m_state != BaseRole.State.Play))
        {
            ObjectPool.Destroy(obj);
            return;
        }
        if (m_inFinishFun() == true) //如果在Buff结束后加载进来直接丢弃，为了统一桢动画的问题，持续时间绕开异步
        {
            ObjectPool.Destroy(obj);
            return;
        }
        m_go = obj;

        ComLayer.SetRenderLayer(m_go, "RenderRole");
        if (m_role.m_roleModel.followBone != null)
        {
            // The height offset is scaled by the role's prototype size, e.g. an offset of 0.5 on a
            // size-2 role becomes 1.0.
            m_role.m_roleModel.followBone.AddToFollow(m_go.transform, m_heightMul, m_heightOff * m_role.prototype.size, m_followPos, m_followRotate);
        }
        else
        {
            Debuger.LogWarning("状态添加特效找不到角色的跟随骨骼，已经没添加特效" + m_go.name);
        }
    }
    void OnPrefabLoadEnd(GameObject obj, object p)
    {
        if (obj == null || (m_role.m_state != BaseRole.State.Prepare && m_role.m_state != BaseRole.State.Play))
        {
            ObjectPool.Destroy(obj);
            return;
        }
        if (m_inFinishFun() == true) //如果在Buff结束后加载进来直接丢弃，为了统一桢动画的问题，持续时间绕开异步
        {
            ObjectPool.Destroy(obj);
            return;
        }
        m_go = obj;

        if (m_go.GetComponentInChildren<Collider>())
        {
            Debuger.LogError("状态特效不应该有碰撞体！特效预制体：" + m_go.name);
        }
        if (m_isScale) //按血条的大小进行缩放
        {
            // The scale factor is twice the model's hit distance, e.g. 0.75 gives 1.5.
            ParticleScaler.SetScale(m_go, m_role.m_roleModel.m_beHitDistance * 2);
        }

        Transform t = m_role.m_roleModel.FindBone(m_followBone);
        if (t != null)
        {
            // With position following, the object is bound to the bone. Otherwise it is placed at
            // the bone once and, if it has no parent, put under the shared effect root.
            if (m_followPos)
            {
                EffectFollowBone.AddFollow(m_go, t, m_followRotate);
            }
            else
            {
                m_go.transform.position = t.position;
                if (m_go.transform.parent == null)
                {
                    m_go.transform.parent = EffectTriggerManage.GetEffectRoot();
                }
            }
        }
        else
        {
            if (m_go.transform.parent == null)
            {
                Debuger.LogError("状态特效找不到跟随的骨骼：" + m_followBone);
                m_go.transform.parent = EffectTriggerManage.GetEffectRoot();
            }
        }
    }
    public void OnExit()
    {
        // m_go is null when no load was accepted, and then nothing happens. The transform leaves
        // the follow-bone list before the object returns to the pool.
        if (m_go != null)
        {
            if (m_role != null && m_role.m_roleModel.followBone != null)
            {
                m_role.m_roleModel.followBone.RemoveFollowObject(m_go.transform);
            }
            ObjectPool.Destroy(m_go);
        }
    }
}
