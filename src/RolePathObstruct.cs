/*
 * Each update clears the footprint's obstructed state and then sets it again, so the obstruction
 * is re-applied on every update.
 */
using CE;
using UnityEngine;

public class RolePathObstruct:RoleUpdateBase
{
    private BaseRole m_role;
    private FootprintComponent3 m_foot;
    public RolePathObstruct(FootprintComponent3 foot)
    {
        m_foot = foot;
    }

    public override bool IsNeedUpdate()
    {
        return true;
    }

    public override void OnUpdate()
    {
        m_foot.SetObstructed(false);
        m_foot.SetObstructed(true);
    }
}
