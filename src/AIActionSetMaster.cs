/*
 * Makes the target role follow a master role, from "masterId|followDistance|idleDistance". Init
 * requires exactly three fields. Action resolves the master, stores it and both distances on the
 * target, and forces the "跟随主人" controller with the same values.
 */
using Csv;
using UnityEngine;
using System;

public class AIActionSetMaster : AIActionBase
{

    public const string TYPE = "设置跟随主人";	//类型名称.

    private string m_roleid = string.Empty;		//角色id.

    private float m_followDistance = 5f;
    private float m_idleDistance = 10f;

    public AIActionSetMaster()
	{

	}

	public override bool Init(string para)
	{
		string[] strs = para.Split('|');
        if (strs.Length == 3)
        {
            m_roleid = strs[0];
            m_followDistance = Util.FloatParse(strs[1], 5);
            m_idleDistance = Util.FloatParse(strs[2], 10);
            return true;
        }
        Debuger.LogError("设置跟随主人行为参数不正确，参数：" + para + ",行为ID:" + prototype.m_id);
        return false;
	}

	public override bool Action(BaseRole source, BaseRole target)
	{
        // Only Npc and AssemblerRole targets are supported; any other type fails the action.
        if (target is Npc || target is AssemblerRole)
        {
            BaseRole curtar = null;
            // "-1" selects the battle player; any other id is looked up by prototype id.
            if (m_roleid == "-1")
            {
                curtar = MainThread.instance.roleManager.battlePlayer;
            }
            else
            {
                curtar = MainThread.instance.roleManager.GetRoleByProtoId(m_roleid);
            }

            if (curtar != null)
            {
                target.m_master = curtar;
                target.m_followMasterDistance = m_followDistance;
                target.m_keepMasterDistance = m_idleDistance;
                target.baseController.controller.ForceChangeController("跟随主人", new object[] { curtar, m_followDistance, m_idleDistance });
            }
            else
            {
                Debuger.LogError("设置跟随主人,没有找到跟随的主人：" + m_roleid + ",参数：" + m_para + ",行为ID:" + prototype.m_id);
            }
            // A missing master is only logged, and the action still succeeds.
            return true;
        }
        Debuger.LogError("设置跟随主人行为的角色类型不正确，只支持杂兵类型，角色id: " + target.prototype.id);
        return false;
	}

}
