/*
 * Counts other roles in relation to the owning role and compares the count with a threshold. The
 * parameter has five '|' fields: object type, role prototype id, count, scope and comparison.
 * Scope "0" scans the role manager by friend or enemy. Any other scope asks the room manager for
 * roles with the given id.
 */
using UnityEngine;

public class AIConditionRoleCount : AIConditionBase
{
    public const string TYPE = "角色数量判定";

    int m_objType;
    string m_typeParam = string.Empty;

    int m_objCount;

    bool m_isCurrent = true;
    bool m_isMoreThan = true;

    public override bool OnCreate(string para)
    {
        string[] strs = para.Split('|');
        if (strs.Length != 5)
        {
            Debuger.LogError("角色数量判定AI条件参数个数出错，参数：" + para + "，条件ID：" + prototype.id);
            return false;
        }
        m_objType = Csv.Util.IntParse(strs[0]);
        m_typeParam = strs[1];
        m_objCount = Csv.Util.IntParse(strs[2]);
        // Field 3 equal to "0" selects the current-role scope. Field 4 equal to "0" selects the
        // at-most comparison, and anything else selects at-least.
        m_isCurrent = strs[3] == "0" ? true : false;
        m_isMoreThan = strs[4] == "0" ? false : true;

        return true;
    }

    public override bool IsMeet(BaseRole target)
    {
        int count = 0;
        if (m_isCurrent)
        {//当前面板角色数量判定
            var rolelist = MainThread.instance.roleManager.GetRoles();
            for (int i = 0; i < rolelist.Count; i++)
            {
                var role = rolelist[i];
                // Prop roles and roles not flagged afterCreateAndAlive are skipped. Types 1 and 3
                // also require the role's prototype id to equal the type parameter. Unknown types
                // count nothing.
                if (m_role == role) continue;//不判定自己
                if (role is PropRole) continue;

                if (role.afterCreateAndAlive)
                {
                    switch (m_objType)
                    {
                        case 0://友方数量判定
                            if (!m_role.IsEnemy(role))
                                count++;
                            break;
                        case 1://同类友方数量判定
                            if (!m_role.IsEnemy(role) && role.prototype.id == m_typeParam)
                                count++;
                            break;
                        case 2://敌方数量判定
                            if (m_role.IsEnemy(role))
                                count++;
                            break;
                        case 3://同类敌方数量判定
                            if (m_role.IsEnemy(role) && role.prototype.id == m_typeParam)
                                count++;
                            break;
                    }
                }
            }
            // Both comparisons are inclusive. With a threshold of 2, a count of 2 meets in both
            // the at-least and the at-most mode.
            if (m_isMoreThan)
            {
                if (count >= m_objCount) return true;
            }
            else
            {
                if (count <= m_objCount) return true;
            }
            return false;
        }
        else
        {//房间内角色数量判定
            // The room query filters only by id, with no friend or enemy check, so types 1 and 3
            // give the same count here. Types 0 and 2 never meet in this scope. A null or empty
            // list counts as 0.
            if (m_objType == 1 || m_objType == 3)
            {
                var rolelist = MainThread.instance.roomManager.GetAllRolesByID(m_typeParam);
                if (rolelist != null && rolelist.Count > 0) count = rolelist.Count;
                if (m_isMoreThan)
                {
                    if (count >= m_objCount) return true;
                }
                else
                {
                    if (count <= m_objCount) return true;
                }
                return false;
            }
            else
                return false;
        }
    }
}
