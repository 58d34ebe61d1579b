/*
 * Gives the target a temporary extra speed toward or away from a chosen point. Parse reads speed,
 * duration, point type and direction type into fields, shortens the duration to the travel time
 * and computes the direction. effectImpl then applies the speed. A duration still at -1 means
 * open-ended: the speed is set for 10 seconds and an update object clears it on exit.
 */
using UnityEngine;

public class MoveSpeedEvent : BaseEvent
{
    /// <summary>
    /// 默认config文件里面的技能有这个事件
    /// 这个事件通过配置文件移动某个目标
    /// </summary>
	public const string NAME = "朝向移动";

	public Vector3 m_targetPos;
	public Vector3 m_dir;
	public float m_f;
	public float m_duration;
	public bool m_dirType;

    public float m_speedExtraSetTime;

	public override bool effectImpl (BaseRole source, BaseRole target, string param, Vector3 point)
	{
        if( target == null || target.IsProp()	|| target.transform == null || source.transform == null )
			return false;

		if( !Parse(source, target, param, point))
			return false;

		target.baseController.movectrl.SetExtraSpeed(m_dir * m_f, m_duration == -1 ? 10 : m_duration);
        // The move controller's set-time stamp is kept, so the update can later tell whether this
        // is still the extra speed in force.
        m_speedExtraSetTime = target.baseController.movectrl.SpeedExtraSetTime;

		if( m_duration == -1 )
			new MoveSpeedEventUpdate(){m_target = target, m_finish = false, m_speedExtraSetTime = m_speedExtraSetTime}.Play(this);

		return true;
	}

	bool Parse(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		string[] strarr = param.Split('|');

		if(strarr.Length < 1 || !float.TryParse(strarr[0], out m_f))
			m_f = 1;
		// Defaults are speed 1, duration -1, point type 0 and movement toward the point.
		if(strarr.Length < 2 || !float.TryParse(strarr[1], out m_duration))
			m_duration = -1;
		int pointtype;
		if(strarr.Length < 3 || !int.TryParse(strarr[2], out pointtype))
			pointtype = 0;
		int dirType;
		if(strarr.Length < 4 || !int.TryParse(strarr[3], out dirType))
			m_dirType = true;
		else
			m_dirType = dirType == 1 ? true : false;
		
		m_targetPos = source.transform.position;
		// Point type 0 keeps the source position, 1 uses the skill point, 2 the event point and 3
		// the event handle's transform. Type 1 without a skill, and any unknown type, only log and
		// keep the source position.
		if(pointtype == 0)
		{} else if(pointtype == 1)
		{
			if(m_skill != null)
				m_targetPos = m_skill.m_skillPoint;
			else
				LogEventError("没有点的点");
		} else if(pointtype == 2)
			m_targetPos = point;
		else if(pointtype == 3)
        {
            SkillEventHandle h = GetEventHandle();
            if (h == null || h.Tran == null)
            {
                LogEventError("找不到SkillEventHandle");
                return false;
            }
            m_targetPos = h.Tran.position;
        }
		else
			LogEventError("无效的目标点方向");
		
		Vector3 oripos = target.transform.position;
		if(oripos == m_targetPos)
		{
			LogEventError("位置相同");
			return false;
		}
		
		oripos.y = 0;
		m_targetPos.y = 0;
		
		float dis = Vector3.Distance(oripos, m_targetPos);
		// For example, 6 units at speed 2 need 3 seconds, so a duration of 5 or -1 becomes 3 while
		// a duration of 2 stays 2. Because -1 is overwritten here, the open-ended path remains
		// only when travel needs 10 seconds or more.
		float needTime = dis/m_f;
		//持续时间比急速用的时间短的话, 以持续时间为准，因为速度其实已经设定了目标的位置
		if((m_duration == -1 && needTime < 10) || (m_duration > 0 && needTime < m_duration) )
			m_duration = needTime;

		if(m_dirType)
			m_dir = (m_targetPos - oripos).normalized;
		else
			m_dir = (oripos - m_targetPos).normalized;

		return true;
	}

	public class MoveSpeedEventUpdate : EventUpdate
	{
		public BaseRole m_target;
        public float m_speedExtraSetTime;
        public bool m_finish;

		public override void OnUpdate ()
		{
		}

		public override void OnExit ()
		{
            if (!m_finish)
            {
                // The speed is cleared only when the stamp still matches, so a newer extra speed
                // set on the target is left alone.
                if (m_target != null && m_target.afterCreateAndAlive && m_target.transform != null && m_target.baseController.movectrl.SpeedExtraSetTime == m_speedExtraSetTime)
                {
                    m_target.baseController.movectrl.SetExtraSpeed(Vector3.zero, 0);
                }
                m_finish = true;
            }
		}

		protected override bool IsFinishUpdateBySkill()
		{
			return true;
		}
	}
}
