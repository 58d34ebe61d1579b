/*
 * Drives an obstacle's lifecycle on its GameObject. It runs the born logic until that logic
 * reports done, runs the dead logic every frame once the owning decoration is Dead, and frees the
 * decoration when the GameObject is destroyed.
 */
using UnityEngine;

/// <summary>
/// 扩展对象控制器
/// </summary>
public class ObjectController : BaseController
{
    private BaseDecorate m_decorate;
    public BornLogicObstacles m_bornLogic = new BornLogicObstacles();
    public DeadLogicObstacles m_deadLogic = new DeadLogicObstacles();

    public void InitController(string modid, BaseDecorate obj,GameObject model)
    {
        m_decorate = obj;
        Init(modid, model);
        if (m_bornLogic == null)
        {
            m_bornLogic = new BornLogicObstacles();
        }
        if (!m_bornLogic.InitLogic(m_decorate, 0))
        {
            m_bornLogic.ExitLogic();
        }
    }

    private void Update()
    {
        if (m_bornLogic != null)
        {
            if (m_bornLogic.OnUpdateLogic())
            {
                m_bornLogic.ExitLogic();
                // Dropping the reference stops the born logic from being updated or exited again.
                m_bornLogic = null;
            }
        }
        if (m_decorate.m_state == IObject.State.Dead)
        {
            m_deadLogic.Update();
        }
    }

    private void OnDestroy()
    {
        m_decorate.Free();
    }

}
