/*
 * Event update that holds the settings for one spawned effect: source and target roles, spawn,
 * target and rotation types, a distance range, a delay and timing values. On exit it ends the
 * update at most once. It can also list enemy positions.
 */
using UnityEngine;
using System.Collections.Generic;
using CE;
internal class UFOExEventUpdate : EventUpdate
{

	//特效创建者
	public BaseRole m_source;
	//被击者
	public BaseRole m_target;
	//点
	public Vector3 m_eventPoint;

	public bool m_finish;

	public Vector3 m_offset = Vector3.zero;

	public string m_ufoId;

	public int m_num;

	public int m_maxClick = 0;

	//目标点配置（场景战士脚底、场景战士头上。targerPosType
	public int m_targetPosType;
	//出生点配置（场景的点或者怪物脚底。bornPosType
	public int m_bornPosType;
	//朝向配置RotaType
	public int m_rotateType;

	//距离点的最近距离
	public int m_disMin;
	//距离点的最远距离
	public int m_disMax;

	//延迟出现特效攻击时间
	public float m_delay;

	//开始的时间
	public float m_startTime;

	public float m_destroyTime;

	public EventPrototype prototype;
    public Vector3 m_ufoPostion;

	public int m_enemyLimit;

	public override void Play(BaseEvent e)
	{
		base.Play(e);
	}

	public override void OnExit()
	{
	
		// m_finish ensures that repeated OnExit calls call FinishUpdate only once.
		if(!m_finish)
		{
			FinishUpdate();
			m_finish = true;
		} 
	}

	protected override bool IsFinishUpdateBySkill ()
	{
		return false;
	}

    /// <summary>
    /// Gets the enemy point.
    /// </summary>
    /// <returns>The enemy point.</returns>
    /// <param name="enemys">Enemys.</param>
    public List<Vector3> GetEnemyPoint (List<BaseRole> enemys)
	{
		List<Vector3> points = new List<Vector3>();
		foreach(BaseRole enemy in enemys)
		{
			points.Add(enemy.transform.position);
		}

		return points;
	}

}
