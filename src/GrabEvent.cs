/*
 * Configures a grab once from its creation string. When triggered, it kills the enemy closest to
 * the skill's event handle and force-switches that enemy to the grab controller with a context
 * built from the parsed settings. OnCreate must run before effectImpl, because effectImpl only
 * copies the stored fields into a fresh context each time. The buff lists are copied, so a context
 * never shares the stored lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrabEvent : BaseEvent
{
	public const string NAME = "抓取";
	
    private float m_findDis;
    private int m_endType = 0;
    private float m_endSpeed = 10;
    private Vector3 m_angle;
    private float m_time;
    private float m_endTime;
	private List<string> m_grabBuffs = new List<string>();
	private List<string> m_endBuffs = new List<string>();
    private string m_endUFO;

	public override bool OnCreate(string para)
    {
		//   搜索距离|形态1,参数1,参数2...但当前只有飞行物
        string [] strQueue = para.Split('|');

		int index = 0;
        // Fields are read by position: search distance (default 3); a comma group of end type, end
        // speed and three "key=value" angles; time and end time (default -1); grab buffs; end
        // buffs; and an end flying-object name.
        if (strQueue.Length <= index || !float.TryParse(strQueue[index++], out m_findDis))
            m_findDis = 3;

        if (strQueue.Length > index)
        {
            string[] aniParas = strQueue[index].Split(',');
            if (aniParas.Length > 0)
                int.TryParse(aniParas[0], out m_endType);
            if (aniParas.Length > 1)
                float.TryParse(aniParas[1], out m_endSpeed);
            if (aniParas.Length > 4)
            {
                // The angles are read only when at least five comma values exist, each taking the
                // text after its first '='; float.Parse throws on bad text instead of keeping a
                // default.
                m_angle.x = float.Parse(aniParas[2].Split('=')[1]);
                m_angle.y = float.Parse(aniParas[3].Split('=')[1]);
                m_angle.z = float.Parse(aniParas[4].Split('=')[1]);
            }
        }
        // This skips the comma group whether or not it was present, so the later fields keep fixed
        // positions.
        index++;
        if (strQueue.Length <= index || !float.TryParse(strQueue[index++], out m_time))
            m_time = -1;
        if (strQueue.Length <= index || !float.TryParse(strQueue[index++], out m_endTime))
            m_endTime = -1;
		if( strQueue.Length > index && !string.IsNullOrEmpty(strQueue[index]))
			m_grabBuffs = new List<string>(strQueue[index].Split(','));
		index++;
		if( strQueue.Length > index && !string.IsNullOrEmpty(strQueue[index]))
			m_endBuffs = new List<string>(strQueue[index].Split(','));
		index++;
        if (strQueue.Length > index)
            m_endUFO = strQueue[index];
		index++;

        return true;
	}
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		SkillEventHandle h = GetEventHandle();
        if (h == null || h.Tran == null)
        {
            LogEventError("找不到SkillEventHandle");
            return false;
        }
        var closestTar = ObjectHelp.GetClosestAngleEnemy(source, h.Tran.position, h.Tran.forward, 0, m_findDis, 180, NAME);
        if (closestTar == null)
            return false;

		// 先杀死
		Damage d = new Damage(MainThread.instance.roleManager.battlePlayer, closestTar.hp + 1, true, false);
        closestTar.GotoDead(d);

		GrabController.Cxt cxt = new GrabController.Cxt();

        cxt.m_eventPoint = point;
        cxt.skill = GetEventSkill();
        cxt.srcEventHandle = m_eventHandle;
		cxt.endType = m_endType;
        cxt.endSpeed = m_endSpeed;
        cxt.moveAngle = m_angle;
        cxt.time = m_time;
        cxt.endTime = m_endTime;
		cxt.role = source;
		cxt.grabBuffs = new List<string>(m_grabBuffs);
		cxt.endBuffs = new List<string>(m_endBuffs);
		cxt.endUFO = m_endUFO;

		closestTar.baseController.controller.ForceChangeController(NAME, cxt);
		return true;
	}
}
