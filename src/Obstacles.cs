/*
 * Pooled decoration used as a scene obstacle. After its model loads, it gets an ObjectController
 * and all its child colliders move to its collider layer. Destroying it plays a death clip and
 * hands those colliders to the controller's dead logic.
 */
using UnityEngine;

/// <summary>
/// 障碍物
/// </summary>
public class Obstacles : BaseDecorate
{
    Collider[] m_cols;
    public ObjectController m_controller;
	public Obstacles()
	{

	}

    public override void Reset()
    {
        base.Reset();
        // Pooled instances keep their fields between uses, so the collider cache and the
        // controller are cleared here.
        m_cols = null;
        m_controller = null;
    }

    public override void Free()
    {
        BaseRolePool.Free(this);
    }

    public static Obstacles Create(RolePrototype p, Room.MonsterData data)
    {
        Obstacles obj = BaseRolePool.Create<Obstacles>();
        obj.Reset();
        obj.CreateObject(p, data);
        return obj;
    }

    protected override void InitAfterLoad()
    {
        m_controller = m_trans.gameObject.AddComponent<ObjectController>();
        m_controller.InitController(prototype.modId, this, m_model);
        //碰撞检测
        int pLayer = ComLayer.GetLayer(GetColliderLayer());
        m_cols = transform.gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider c in m_cols)
        {
            c.gameObject.layer = pLayer;
            // Only path-system obstacles get a FootprintComponent2 on each collider.
            if (IsPathSystemObstacle())
            {
                c.gameObject.AddComponent<FootprintComponent2>();
            }
        }
    }
    public virtual string GetColliderLayer()
    {
        return "ObstacleButFriend";
    }
    public virtual bool IsPathSystemObstacle()
    {
        return true;
    }


    public override void DestoryObject()
    {
        if (m_controller != null)
        {
            AnimationState st = m_controller.AniPlay("siwang", WrapMode.ClampForever, true);
            // Setting Dead is what makes ObjectController.Update start running the dead logic each
            // frame.
            m_state = IObject.State.Dead;
            m_controller.m_deadLogic.Init(this.transform.gameObject, this, st, m_cols);
        }
    }
}
