/*
 * Static helpers that scan the role list from MainThread.instance.roleManager.GetRoles() to pick
 * friends or enemies by relation, distance, risk, event eligibility or angle. Raycast helpers find
 * enemies along a direction and read ground heights, and there are small transform and parsing
 * utilities. Most distance checks go through GetRoleDistance, which ignores height. Several enemy
 * finders start from GetEnemy and then add their own filters. No state is kept between calls: each
 * query rescans the current role list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ObjectHelp
{
    /// <summary>
    /// Returns the horizontally nearest living, non-prop role that the source does not treat as an
    /// enemy, or null if there is none. The first match sets the baseline and later ones replace it
    /// only when strictly closer, so on a tie the role earlier in the list is kept.
    /// </summary>
    public static BaseRole GetClosestFriend(BaseRole source)
    {
        BaseRole result = null;
        float nearestDistance = float.MaxValue;
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole baseRole = roles[i];
            if (!(baseRole == source) && !baseRole.IsProp())
            {
                // The transform comparison uses Unity's equality, so roles whose object has been
                // destroyed are skipped as well as those with no transform.
                if (!(baseRole.transform == null) && !baseRole.isdeath)
                {
                    if (!source.IsEnemy(baseRole))
                    {
                        if (result == null)
                        {
                            result = baseRole;
                            nearestDistance = ObjectHelp.GetRoleDistance(baseRole.transform.position, source.transform.position);
                        }
                        else
                        {
                            float roleDistance = ObjectHelp.GetRoleDistance(baseRole.transform.position, source.transform.position);
                            if (roleDistance < nearestDistance)
                            {
                                result = baseRole;
                                nearestDistance = roleDistance;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Collects every other non-prop, living role with an active GameObject that the source treats
    /// as an enemy. With isCanBeEvent true, which is the default, a role is also kept only if its
    /// controller's CtrlCanBeEvent returns true. Passing false drops that check. Returns an empty
    /// list, not null, when nothing matches.
    /// </summary>
    public static List<BaseRole> GetEnemy(BaseRole source, bool isCanBeEvent = true)
    {
        List<BaseRole> list = new List<BaseRole>();
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole baseRole = roles[i];
            if (!(baseRole == source) && !baseRole.IsProp())
            {
                if (!(baseRole.transform == null) && !baseRole.isdeath && baseRole.transform.gameObject.activeSelf)
                {
                    if (source.IsEnemy(baseRole))
                    {
                        if (!isCanBeEvent || baseRole.baseController.CtrlCanBeEvent())
                        {
                            list.Add(baseRole);
                        }
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the nearest enemy strictly inside distance, measured horizontally. Unlike the
    /// finders built on GetEnemy, it neither requires an active GameObject nor checks
    /// CtrlCanBeEvent. Example: with distance 5, an enemy at 5.0 is skipped and one at 4.9 can be
    /// returned.
    /// </summary>
    public static BaseRole GetClosestEnemyByCircle(BaseRole source, float distance)
    {
        float nearestDistance = float.MaxValue;
        BaseRole result = null;
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole baseRole = roles[i];
            if (!(baseRole == source) && !baseRole.IsProp())
            {
                if (!(baseRole.transform == null) && !baseRole.isdeath)
                {
                    if (source.IsEnemy(baseRole))
                    {
                        float roleDistance = ObjectHelp.GetRoleDistance(source.transform.position, baseRole.transform.position);
                        if (roleDistance < distance)
                        {
                            if (roleDistance < nearestDistance)
                            {
                                result = baseRole;
                                nearestDistance = roleDistance;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Apart from excluding props, every filter is left to targetInfo.IsTargetType, so this method
    /// adds no self, death or transform check of its own.
    /// </summary>
    public static BaseRole GetClosestObject(BaseRole source, SkillEffectTarget targetInfo)
    {
        BaseRole result = null;
        float nearestDistance = 1000000f;
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole baseRole = roles[i];
            if (!baseRole.IsProp())
            {
                if (targetInfo.IsTargetType(source, baseRole, null))
                {
                    float roleDistance = ObjectHelp.GetRoleDistance(source.transform.position, baseRole.transform.position);
                    // The null test makes the first matching role win regardless of the 1000000
                    // starting value; after that, only a strictly closer role replaces it.
                    if (result == null || roleDistance < nearestDistance)
                    {
                        result = baseRole;
                        nearestDistance = roleDistance;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Works on GetEnemy(source, true), so candidates are already limited to active enemies that
    /// can take events.
    /// </summary>
    public static BaseRole GetClosestEnemy(BaseRole source, bool ignoreObstacle = false, float findDis = -1f, string eventType = null)
    {
        List<BaseRole> enemy = ObjectHelp.GetEnemy(source, true);
        BaseRole result = null;
        // findDis acts as an exclusive radius: with findDis 8, an enemy at 8 is rejected and one
        // at 7.5 is accepted. The value -1 means there is no limit.
        float nearestDistance = (findDis != -1f) ? findDis : float.MaxValue;
        foreach (BaseRole current in enemy)
        {
            // When ignoreObstacle is true, PropRole instances are skipped. A non-empty eventType
            // further keeps only enemies whose buffAgent event rates allow triggering by that
            // name.
            if (!ignoreObstacle || !(current is PropRole))
            {
                if (string.IsNullOrEmpty(eventType) || current.buffAgent.m_eventRate.IsCanTriggerByName(eventType, null))
                {
                    float roleDistance = ObjectHelp.GetRoleDistance(current.transform.position, source.transform.position);
                    if (roleDistance < nearestDistance)
                    {
                        result = current;
                        nearestDistance = roleDistance;
                    }
                }
            }
        }
        return result;
    }

    public static BaseRole GetRiskEnemy(BaseRole source, float disMin, float disMax)
    {
        return ObjectHelp.GetRiskEnemy(source, disMin, disMax, source.transform.position, false);
    }

    /// <summary>
    /// Among enemies whose horizontal distance from pos lies in [disMin, disMax], picks the one
    /// with the highest prototype.risk. Returns null if no enemy is in range.
    /// </summary>
    public static BaseRole GetRiskEnemy(BaseRole source, float disMin, float disMax, Vector3 pos, bool includeEnemyCircle = false)
    {
        List<BaseRole> enemy = ObjectHelp.GetEnemy(source, true);
        int tieCount = 0;
        BaseRole result = null;
        int topRisk = -1;
        foreach (BaseRole current in enemy)
        {
            if (!current.IsProp())
            {
                float distance = ObjectHelp.GetRoleDistance(current.transform.position, pos);
                if (includeEnemyCircle)
                {
                    // The enemy's m_beHitDistance is taken off and the result is floored at zero.
                    // An enemy 3 away with hit distance 1 counts as 2, and one 0.5 away with hit
                    // distance 1 counts as 0.
                    distance -= current.m_beHitDistance;
                    if (distance < 0f)
                    {
                        distance = 0f;
                    }
                }
                if (distance >= disMin && distance <= disMax)
                {
                    // A higher risk replaces the pick outright and resets tieCount. For an equal
                    // risk, the integer Random.Range excludes its upper bound, so the roll runs
                    // from 1 to tieCount. The second tied enemy always replaces the first, because
                    // Range(1, 2) is 1. The next tied enemy replaces the pick with a chance of one
                    // in two. tieCount grows only when a replacement happens.
                    if (topRisk < current.prototype.risk)
                    {
                        topRisk = current.prototype.risk;
                        result = current;
                        // tieCount counts how many enemies share the current top risk, for the random
                        // tie-break.
                        tieCount = 1;
                    }
                    else if (topRisk == current.prototype.risk && UnityEngine.Random.Range(1, tieCount + 1) == 1)
                    {
                        topRisk = current.prototype.risk;
                        result = current;
                        tieCount++;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns every enemy from GetEnemy whose horizontal distance from pos, not from the source,
    /// lies in [disMin, disMax], with both ends inclusive.
    /// </summary>
    public static List<BaseRole> GetEnemyDis(BaseRole source, float disMin, float disMax, Vector3 pos)
    {
        List<BaseRole> enemy = ObjectHelp.GetEnemy(source, true);
        List<BaseRole> list = new List<BaseRole>();
        foreach (BaseRole current in enemy)
        {
            if (!current.IsProp())
            {
                float roleDistance = ObjectHelp.GetRoleDistance(current.transform.position, pos);
                if (roleDistance >= disMin && roleDistance <= disMax)
                {
                    list.Add(current);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Picks a whole-degree yaw from 0 to 359, since the integer Random.Range excludes 360, and a
    /// float radius between disMin and disMax. It then steps that far from pos along the rotated
    /// forward axis, and the result keeps pos.y. Example: yaw 90 and radius 2 give pos + (2, 0, 0).
    /// </summary>
    public static Vector3 GetRandomPosDis(Vector3 pos, float disMin, float disMax)
    {
        Vector3 s = Vector3.forward;
        s = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f) * s;
        return pos + s * UnityEngine.Random.Range(disMin, disMax);
    }

    /// <summary>
    /// Casts up to three parallel rays on the enemy layer: one from pos, then one shifted 0.4 to
    /// each side. The first ray that finds a non-prop role decides the result; null is returned if
    /// all three miss.
    /// </summary>
    public static BaseRole GetDirEnemy(Vector3 pos, Vector3 dir, float disMin, float disMax)
    {
        int mask = ComLayer.GetMask(new string[]
        {
            "enemy"
        });
        dir.y = 0f;
        dir = dir.normalized;
        // a is the horizontal perpendicular of dir, because (1, 0, -x/z) dotted with (x, 0, z) is
        // zero. Example: dir (0.6, 0, 0.8) gives (1, 0, -0.75), which normalizes to (0.8, 0,
        // -0.6). The two axis-aligned branches avoid dividing by zero, and a zero dir lands in the
        // first branch.
        Vector3 a;
        if (dir.x == 0f)
        {
            a = new Vector3(1f, 0f, 0f);
        }
        else if (dir.z == 0f)
        {
            a = new Vector3(0f, 0f, 1f);
        }
        else
        {
            a = new Vector3(1f, 0f, -dir.x / dir.z);
            a = a.normalized;
        }
        BaseRole result = null;
        result = ObjectHelp.GetRayEnemy(pos, dir, disMin, disMax, mask);
        if (result != null)
        {
            return result;
        }
        result = ObjectHelp.GetRayEnemy(pos + a * 0.4f, dir, disMin, disMax, mask);
        if (result != null)
        {
            return result;
        }
        result = ObjectHelp.GetRayEnemy(pos - a * 0.4f, dir, disMin, disMax, mask);
        if (result != null)
        {
            return result;
        }
        return result;
    }

    /// <summary>
    /// Returns the role hit farthest along the ray within [disMin, disMax], skipping hits that have
    /// no RoleController and props. layer is used as a layer mask. farthestDistance starts at 0 and
    /// a strictly greater distance is required, so a hit reported at distance 0 is never picked.
    /// </summary>
    public static BaseRole GetRayEnemy(Vector3 pos, Vector3 dir, float disMin, float disMax, int layer)
    {
        BaseRole result = null;
        float farthestDistance = 0f;
        RaycastHit[] hits = Physics.RaycastAll(pos, dir, disMax, layer);
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit raycastHit = hits[i];
            RoleController roleController = raycastHit.transform.GetComponent<RoleController>();
            if (!(roleController == null))
            {
                if (roleController.character.prototype.extraType != ExtraRoleManage.PROP)
                {
                    if (raycastHit.distance > farthestDistance)
                    {
                        if (raycastHit.distance >= disMin)
                        {
                            farthestDistance = raycastHit.distance;
                            result = roleController.character;
                        }
                    }
                }
            }
        }
        return result;
    }

    public static BaseRole GetClosestAngleEnemy(BaseRole source, Vector3 pos, Vector3 dir, float disMin, float disMax, int angleLimit = 180, string eventType = null)
    {
        List<BaseRole> enemy = ObjectHelp.GetEnemy(source, true);
        BaseRole result = null;
        float nearestDistance = float.MaxValue;
        foreach (BaseRole current in enemy)
        {
            if (!current.IsProp())
            {
                if (!string.IsNullOrEmpty(eventType))
                {
                    if (!current.buffAgent.m_eventRate.IsCanTriggerByName(eventType, null))
                    {
                        continue;
                    }
                }
                float roleDistance = ObjectHelp.GetRoleDistance(current.transform.position, pos);
                if (roleDistance < nearestDistance && roleDistance >= disMin)
                {
                    if (roleDistance < disMax || disMax == -1f)
                    {
                        float angle = Vector3.Angle(dir, current.transform.position - pos);
                        if (angle <= angleLimit)
                        {
                            result = current;
                            nearestDistance = roleDistance;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Casts an unbounded ray straight down from height 100 at (x, z) and returns the highest
    /// surface hit plus 1.5. Returns -1000 when nothing is hit. Example: ground at y 3 gives 4.5.
    /// </summary>
    public static float GetDynamicY(float x, float z)
    {
        Ray ray = new Ray(new Vector3(x, 100f, z), Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        float height = -1000f;
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit raycastHit = hits[i];
            if (raycastHit.point.y + 1.5f > height)
            {
                height = raycastHit.point.y + 1.5f;
            }
            // For a hit object whose parent is named NpcRoot, its pivot height plus 2 also
            // competes. For example, an NPC with its pivot at y 3.5 standing on that ground raises
            // the result to 5.5.
            if (raycastHit.transform.parent != null)
            {
                if (raycastHit.transform.parent.name.Equals("NpcRoot"))
                {
                    if (height < raycastHit.transform.position.y + 2f)
                    {
                        height = raycastHit.transform.position.y + 2f;
                    }
                }
            }
        }
        return height;
    }

    /// <summary>
    /// Casts down from height 1000. Returns true only if at least one hit object's name starts with
    /// [Terrain or Born and no Default-layer hit has any other name. Any such Default-layer hit
    /// returns false at once, so the answer does not depend on the order in which RaycastAll
    /// reports hits.
    /// </summary>
    public static bool CheckOnRoad(Vector3 pos)
    {
        Ray ray = new Ray(new Vector3(pos.x, 1000f, pos.z), Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        if (hits == null)
        {
            return false;
        }
        if (hits.Length == 0)
        {
            return false;
        }
        bool result = false;
        RaycastHit[] hitList = hits;
        for (int i = 0; i < hitList.Length; i++)
        {
            RaycastHit raycastHit = hitList[i];
            if (raycastHit.transform.gameObject.layer == ComLayer.GetLayer("Default"))
            {
                if (!raycastHit.transform.name.StartsWith("[Terrain") && !raycastHit.transform.name.StartsWith("Born"))
                {
                    return false;
                }
            }
            if (raycastHit.transform.name.StartsWith("[Terrain") || raycastHit.transform.name.StartsWith("Born"))
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Casting down from height 100, returns the highest hit on an object whose name starts with
    /// [Terrain or Born, plus 0.01. Example: terrain at 2.0 returns 2.01.
    /// </summary>
    public static float GetTerrainY(Vector3 pos, bool tip = true)
    {
        Ray ray = new Ray(new Vector3(pos.x, 100f, pos.z), Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        float terrainY = -10000f;
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit raycastHit = hits[i];
            if (raycastHit.transform.name.StartsWith("[Terrain"))
            {
                float y = raycastHit.point.y;
                if (y > terrainY)
                {
                    terrainY = y;
                }
            }
            else if (raycastHit.transform.name.StartsWith("Born"))
            {
                float y2 = raycastHit.point.y;
                if (y2 > terrainY)
                {
                    terrainY = y2;
                }
            }
        }
        // If no such surface is found and tip is set, the error is logged and pos.y is used, still
        // plus 0.01. Without tip, float.MinValue is returned with no offset. Surfaces at or below
        // -10000 also count as missing.
        if (terrainY <= -10000f)
        {
            if (tip)
            {
                Debuger.LogError("场景=" + Application.loadedLevelName + " 诞生点下面没有地表:" + pos.x + " " + pos.z);
                terrainY = pos.y;
            }
            else
            {
                return float.MinValue;
            }
        }
        return terrainY + 0.01f;
    }

    /// <summary>
    /// Aims the transform at the point as if the point were at the transform's own height, so only
    /// the yaw changes.
    /// </summary>
    public static void LookAt(Transform trans, Vector3 point)
    {
        trans.LookAt(new Vector3(point.x, trans.position.y, point.z));
    }

    /// <summary>
    /// Performs a depth-first, pre-order search of all descendants for an exact name match; each
    /// node is checked before its children and before later siblings. Returns null on a miss,
    /// because the last recursive result is null at that point. name is never changed, even though
    /// it is passed by ref.
    /// </summary>
    public static Transform FindBone(Transform parent, ref string name)
    {
        Transform transform = null;
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            transform = parent.transform.GetChild(i);
            if (transform.name == name)
            {
                return transform;
            }
            transform = ObjectHelp.FindBone(transform, ref name);
            if (transform != null)
            {
                return transform;
            }
        }
        return transform;
    }

    /// <summary>
    /// Returns whether str parsed as an int. On success, ret is true only for exactly 1: "1" gives
    /// true, while "0" or "2" give false. On failure, such as "yes", ret keeps defaultret.
    /// </summary>
    public static bool TryIntToBool(string str, out bool ret, bool defaultret)
    {
        ret = defaultret;
        int value;
        if (int.TryParse(str, out value))
        {
            ret = ((value != 1) ? false : true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Measures horizontal distance: pos1 takes pos2's height before measuring. pos1 is a struct
    /// copy, so the caller's vector is untouched. Example: (0, 5, 0) and (3, 0, 4) give 5.
    /// </summary>
    public static float GetRoleDistance(Vector3 pos1, Vector3 pos2)
    {
        pos1.y = pos2.y;
        return Vector3.Distance(pos1, pos2);
    }

    /// <summary>
    /// Returns -1 after logging when the role's transform is gone; a real distance is never
    /// negative.
    /// </summary>
    public static float GetRoleDistance(BaseRole r1, Vector3 pos2)
    {
        if (r1.transform == null)
        {
            Debuger.LogError("GetRoleDistance 角色不存在");
            return -1f;
        }
        return ObjectHelp.GetRoleDistance(r1.transform.position, pos2);
    }

    public static float GetRoleDistance(BaseRole r1, BaseRole r2)
    {
        if (r1.transform == null || r2.transform == null)
        {
            Debuger.LogError("GetRoleDistance 角色不存在");
            return -1f;
        }
        return ObjectHelp.GetRoleDistance(r1.transform.position, r2.transform.position);
    }

    /// <summary>
    /// Returns the horizontal distance minus the second role's m_beHitDistance, which goes negative
    /// once inside that hit radius. Example: distance 3 with hit distance 1 gives 2. A missing
    /// transform yields -1 after logging.
    /// </summary>
    public static float GetRoleAttackDistance(BaseRole r1, BaseRole r2)
    {
        if (r1.transform == null || r2.transform == null)
        {
            Debuger.LogError("GetRoleDistance 角色不存在");
            return -1f;
        }
        return ObjectHelp.GetRoleDistance(r1.transform.position, r2.transform.position) - r2.m_roleModel.m_beHitDistance;
    }
}
