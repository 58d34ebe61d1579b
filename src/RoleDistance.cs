using System.Collections.Generic;

public class RoleDistance : RoleUpdateBase
{
    private BaseRole m_role;

    /// <summary>
    /// Holds every role measured in the last OnUpdate; m_enemiesDistance and m_firendsDistance
    /// split the same entries by relation.
    /// </summary>
    private Dictionary<BaseRole, float> m_RoleDistance = new Dictionary<BaseRole, float>();

    private Dictionary<BaseRole, float> m_enemiesDistance = new Dictionary<BaseRole, float>();

    private Dictionary<BaseRole, float> m_firendsDistance = new Dictionary<BaseRole, float>();

    public RoleDistance(BaseRole role)
    {
        this.m_role = role;
    }

    /// <summary>
    /// The owner is never cached, so it falls through to 0. Any other role not measured in the last
    /// OnUpdate gives -1.
    /// </summary>
    public float GetRoleDistance(BaseRole role)
    {
        float result = -1f;
        if (this.m_RoleDistance.TryGetValue(role, out result))
        {
            return result;
        }
        if (role == this.m_role)
        {
            return 0f;
        }
        return -1f;
    }

    public List<BaseRole> GetCircleEnemies(float radiusDistance)
    {
        List<BaseRole> list = new List<BaseRole>();
        foreach (KeyValuePair<BaseRole, float> current in this.m_enemiesDistance)
        {
            // Entries can hold dead roles until the next OnUpdate, hence the isdeath check; the
            // radius is inclusive.
            if (current.Key != null && !current.Key.isdeath && current.Value <= radiusDistance)
            {
                list.Add(current.Key);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the nearest enemy within the inclusive radius. With retainBossOrMe, bosses and roles
    /// flagged m_isMe are set aside and returned only when no other enemy qualifies. If several are
    /// set aside, the last one iterated is kept. Starting at radius + 1 lets any in-range entry win
    /// the first comparison.
    /// </summary>
    public BaseRole GetClosestEnemyCircle(float radiusDistance, bool retainBossOrMe = true)
    {
        BaseRole result = null;
        BaseRole baseRole = null;
        float nearestDistance = radiusDistance + 1f;
        foreach (KeyValuePair<BaseRole, float> current in this.m_enemiesDistance)
        {
            if (current.Key != null && !current.Key.isdeath && current.Value <= radiusDistance)
            {
                if (current.Key.prototype.category == RoleManager.RoleCategory.BOSS || current.Key.m_isMe)
                {
                    if (retainBossOrMe)
                    {
                        baseRole = current.Key;
                        continue;
                    }
                }
                if (current.Value < nearestDistance)
                {
                    nearestDistance = current.Value;
                    result = current.Key;
                }
            }
        }
        if (result == null && retainBossOrMe)
        {
            result = baseRole;
        }
        return result;
    }

    public List<BaseRole> GetCircleFriends(float radiusDistance, bool withSelf = false)
    {
        List<BaseRole> list = new List<BaseRole>();
        foreach (KeyValuePair<BaseRole, float> current in this.m_firendsDistance)
        {
            if (current.Key != null && !current.Key.isdeath && current.Value <= radiusDistance)
            {
                list.Add(current.Key);
            }
        }
        if (withSelf)
        {
            list.Add(this.m_role);
        }
        return list;
    }

    /// <summary>
    /// Unlike the enemy and friend queries, this one does not skip dead roles; withSelf appends the
    /// owner.
    /// </summary>
    public List<BaseRole> GetCircleRoles(float radiusDistance, bool withSelf = false)
    {
        List<BaseRole> list = new List<BaseRole>();
        foreach (KeyValuePair<BaseRole, float> current in this.m_RoleDistance)
        {
            if (current.Key != null && current.Value <= radiusDistance)
            {
                list.Add(current.Key);
            }
        }
        if (withSelf)
        {
            list.Add(this.m_role);
        }
        return list;
    }

    public override bool IsNeedUpdate()
    {
        return this.m_role.IsNeedCheckDistance();
    }

    public override void OnUpdate()
    {
        float smallestGap = 10000f;
        this.m_RoleDistance.Clear();
        this.m_enemiesDistance.Clear();
        this.m_firendsDistance.Clear();
        UnityEngine.Vector3 position = this.m_role.transform.position;
        float colliderRadiu = this.m_role.baseController.movectrl.GetColliderRadiu();
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole baseRole = roles[i];
            if (baseRole.afterCreateAndAlive)
            {
                if (baseRole != this.m_role)
                {
                    if (baseRole.IsNeedCheckDistance())
                    {
                        float roleDistance = UnityEngine.Vector3.Distance(position, baseRole.transform.position);
                        this.m_RoleDistance.Add(baseRole, roleDistance);
                        // Relation is asked from the other role's side, and every role it does not
                        // call an enemy goes to the friend table.
                        if (baseRole.IsEnemy(this.m_role))
                        {
                            this.m_enemiesDistance.Add(baseRole, roleDistance);
                        }
                        else
                        {
                            this.m_firendsDistance.Add(baseRole, roleDistance);
                        }
                        // The edge gap is centre distance minus both collider radii. At distance
                        // 1.5 with radii 0.5 and 0.8 the gap is 0.2; at 1.2 it is -0.1, which
                        // counts as touching.
                        float edgeGap = roleDistance - baseRole.baseController.movectrl.GetColliderRadiu() - colliderRadiu;
                        if (edgeGap < smallestGap)
                        {
                            // Only roles the owner treats as enemies count, unless the owner is on
                            // the Enemy team, in which case every role counts.
                            if (this.m_role.m_team == IObject.Team.Enemy || this.m_role.IsEnemy(baseRole))
                            {
                                smallestGap = edgeGap;
                            }
                        }
                    }
                }
            }
        }
        // smallestGap starts at 10000, so with no counted role the controller is told false.
        this.m_role.baseController.movectrl.OnColliderOtherRole(smallestGap <= 0f);
    }
}
