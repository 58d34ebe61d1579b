/*
 * Implements an aura. On init it parses "selfBuff|otherBuff|radius|objType" and, if a self buff is
 * given, applies it through the owner's halo manager. After that, at most every half second,
 * OnUpdate collects the roles inside the radius and gives each one's halo manager the other buff.
 * objType picks the gathering rule: 0 enemies, 1 friends, 2 a camp team in a moba level, -1 all
 * roles, -2 only the battle player. m_isValidate gates updates, so any parse failure leaves the
 * aura inert.
 */
using UnityEngine;

public class BuffHalo : Buff
{
    public const string NAME = "光环";
    bool m_isValidate;

    //我生效爱的周围人的状态效果id
    public string m_triggerSelfBuffId = string.Empty;

    //周围的人释放状态效果id
    public string m_triggerOtherBuffId = string.Empty;

    //触发半径,默认1米
    public float m_triggerRadius = 1f;

    //目标类型，0处理敌人，1处理小队自己，2表示全团 -1 目标是除小队之外的所有角色
    public int m_objType = 0;

    float m_timePass;

    public BuffHalo()
    {
    }
    protected override void OnInit()
    {
        string[] value = effectArg.Split('|');

        // Exactly four parts are required.
        if (value.Length != 4)
        {
            Debuger.LogError("BuffHalo-->参数个数出错：" + this.prototype.id + ",参数：" + effectArg);
            m_isValidate = false;
            return;
        }

        m_triggerSelfBuffId = value[0];

        m_triggerOtherBuffId = value[1];

        // "-1" or an empty value means no buff for others.
        if (string.IsNullOrEmpty(m_triggerOtherBuffId) || m_triggerOtherBuffId == "-1")
        {
            m_triggerOtherBuffId = string.Empty;
        }

        // The buff for others, when given, must exist, or the aura stays inactive.
        BuffPrototype buff = MainThread.instance.buffManager.GetBuffPrototype(m_triggerOtherBuffId);
        if (!string.IsNullOrEmpty(m_triggerOtherBuffId) && buff == null)
        {
            m_isValidate = false;
            Debuger.LogError("BuffHalo-->参数出错：" + this.prototype.id + ",参数找不到状态id：" + effectArg);
            return;
        }

        m_triggerRadius =Csv.Util.FloatParse(value[2], 1f);
        m_objType = 0;
        if (value.Length == 4)
        {
            m_objType = Csv.Util.IntParse(value[3]);
        }


        //光环添加我的fx，持续光环效果
        if (!string.IsNullOrEmpty(m_triggerSelfBuffId))
        {
            // The self buff is applied once, here, with the owner as both holder and source.
            m_role.buffAgent.m_haloMgr.AddHaloEffectBuff(m_triggerSelfBuffId, m_role, this, m_triggerRadius);
        }
        
        // With the timer at 0, the first refresh happens once the global timePass exceeds 0.5.
        m_timePass = 0;
        m_isValidate = true;

    }
    protected override void OnUpdate()
    {
        if (m_isValidate == false)
        {
            return;
        }

        // Half-second throttle: after a refresh at 3.0, the next one happens on the first update
        // past 3.5.
        if (MainTime.instance.timePass > m_timePass + 0.5f)
        {
            m_timePass = MainTime.instance.timePass;
            //距离系统不会自动更新，需要手动更新
            if (!m_role.CanTriggerEvent())
            {
                // The manual refresh happens only when CanTriggerEvent is false; otherwise the
                // cached distances are used as they are.
                m_role.m_distances.OnUpdate();
            }
            AddHaloBuffToRoles();
        }
    }
    /// <summary>
    /// 光环范围维护的目标角色表
    /// </summary>
    public void AddHaloBuffToRoles()
    {
        // A list left null means no role is targeted this round.
        System.Collections.Generic.List<BaseRole> roleList = null;
        //1 敌人
        if (m_objType == 0)
        {
            roleList = m_role.m_distances.GetCircleEnemies(m_triggerRadius);
        }
        // 2 小队
        else if (m_objType == 1)
        {
            roleList = m_role.m_distances.GetCircleFriends(m_triggerRadius, false);
        }
        //3 除去我身上的小队
        else if (m_objType == 2)
        {
            var g = MainThread.instance.roleManager.battlePlayer;
            if (LevelLogicManage.instance.IsMobaLevel() && null != LevelLogicMoba.instance && null != g)
            {
                // This needs a moba level, a LevelLogicMoba instance and a battle player. The camp
                // is chosen by whether the player is the owner's enemy, and members must be alive,
                // active and within the radius by straight-line distance.
                var team = LevelLogicMoba.instance.GetCampTeam(g.IsEnemy(m_role));
                if (null != team)
                {
                    var roles = team.battleLogic.GetRoles();
                    if (null != roles && roles.Count > 0)
                    {
                        roleList = new System.Collections.Generic.List<BaseRole>();
                        foreach (var role in roles)
                        {
                            if (null != role && role.afterCreateAndAlive && role.transform.gameObject.activeSelf
                                && Vector3.Distance(role.transform.position, m_role.transform.position) <= m_triggerRadius)
                            {
                                roleList.Add(role);
                            }
                        }
                    }
                }
            }
        }
        else if (m_objType == -1)
        {
            roleList = m_role.m_distances.GetCircleRoles(m_triggerRadius, false);
        }
        // 检查玩家自身
        else if (m_objType == -2)
        {
            var g = MainThread.instance.roleManager.battlePlayer;
            if (g != null && m_role != null &&
                g.afterCreateAndAlive && m_role != g)
            {
                float dis = Vector3.Distance(g.transform.position, m_role.transform.position);
                if (dis <= m_triggerRadius)
                {
                    // Only the battle player is checked, and never when it is the owner itself;
                    // the early return skips the shared loop below.
                    g.buffAgent.m_haloMgr.AddHaloEffectBuff(m_triggerOtherBuffId, m_role, this, m_triggerRadius);
                }
            }
            return; // 不扫描敌人。
        }
        if (roleList != null && roleList.Count > 0)
        {
            foreach (var role in roleList)
            {
                if (role == m_role)
                {//不能把自己也加进去
                    continue;
                }
                // When the other buff was configured as "-1" or left empty, an empty id is still
                // passed here.
                role.buffAgent.m_haloMgr.AddHaloEffectBuff(m_triggerOtherBuffId, m_role, this, m_triggerRadius);
            }
        }
    }
}
