/*
 * Pushes a role along a forced path while blocking attacks, skills and move changes. OnInitState
 * reads the mode, speed and target point from the parameters and derives a play time. Each frame,
 * Update steers through RoleMoveControl and exits when steering returns nullV3 or the play time
 * runs out. OnExitState then returns the role to idle.
 */
using UnityEngine;

public class ForceMoveController : Controller {
    public const string ST_NAME = "强制移动";

    public enum MoveType
    {
        MoveForward,
        MoveBack,
        Rand,
    }

	private MoveType m_moveType;
	private float m_moveSpeed;
	private Vector3 m_targetPoint;
	private float m_maxPlayTime;
	private float m_rad;
	private float m_minRandomTime;
	private float m_maxRandomTime = 1;
	private float m_beginTime;
	private float m_lastRandPointTime;
	private float m_lastRandTime;
	private Vector3 m_beginPos;
	private Vector3 m_beginForward;
	private int lastIndex = -1;
	private bool m_isCanChangeCtrl = true;
    public ForceMoveController()
    {

    }
	public override void OnInitState (string preCtrl, object[] para)
	{
		// para[0] to para[2] are required. Rand also reads an optional play time from para[3] and
		// a radius from para[4]. It reads a min and max re-pick interval from para[5] and para[6],
		// but only when both are present.
		m_moveType = (MoveType)((int)para[0]);
		m_moveSpeed=(float)para[1];
		m_targetPoint=(Vector3)para[2];
		m_beginTime = MainTime.instance.timePass;
        Transform t = m_baseController.character.transform;
        m_beginPos = t.position;
        m_beginForward = t.forward;
		if (m_moveType == MoveType.Rand)
		{
			m_maxPlayTime = 3;
			if (para.Length >= 4)
			{
				m_maxPlayTime = (float)para[3];
			}
			m_rad = 15;
			if (para.Length >= 5)
			{
				m_rad = (float)para[4];
			}
			
			if (m_rad <= 1)
			{
				m_rad = 1.1f;
			}
			m_minRandomTime = 0.5f;
			m_maxRandomTime = 0.5f;
			if (para.Length >= 7)
			{
				m_minRandomTime = (float)para[5];
				m_maxRandomTime = (float)para[6];
			}
		}
		else
		{	
			if (m_moveSpeed == 0)
			{
				m_maxPlayTime = 0;
			}
			else
			{
				// Travel time plus 0.2 s: 10 units at speed 5 gives 2.2 s. Speed 0 gives 0, so the
				// first Update after the start time exits.
				m_maxPlayTime = Vector3.Distance(m_targetPoint, m_beginPos) / m_moveSpeed + 0.2f;
			}
			if (m_moveType == MoveType.MoveBack)
			{
                Vector3 off = m_beginPos - m_targetPoint;
                // Moving back aims 1000 units beyond the start, directly away from the given
                // point.
                m_targetPoint = m_beginPos + off.normalized * 1000f;
			}
		}  
	}
	public override void Update ()
	{
        if (m_moveType == MoveType.MoveForward || m_moveType == MoveType.MoveBack)
        {
            m_targetPoint = RoleMoveControl.CalculateSpeedAddDirection(baseController, m_targetPoint, true);
            if (m_targetPoint == nullV3)
            {
                ExitController();
            }
        }
        else if (m_moveType == MoveType.Rand)
        {
            m_targetPoint = RoleMoveControl.CalculateSpeedAddDirection(baseController, m_targetPoint, true);
            // Picks a new point when steering returns nullV3 or the current random interval has
            // run out.
            if (m_targetPoint == nullV3 || MainTime.instance.timePass - this.m_lastRandPointTime > this.m_lastRandTime)
			{
                Transform t=this.m_baseController.character.transform;
                // The new point lies on a circle of radius m_rad around the start, at a random yaw
                // from the current facing.
                Vector3 off=Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0) * t.forward;
                m_targetPoint = m_beginPos + off.normalized * this.m_rad;
				this.m_lastRandTime = UnityEngine.Random.Range(this.m_minRandomTime, this.m_maxRandomTime);
				this.m_lastRandPointTime = MainTime.instance.timePass;
			}
        }
       if ( MainTime.instance.timePass - this.m_beginTime > this.m_maxPlayTime)
        {
			this.ExitController();
		}
	}
	public override void OnExitState (string nextCtrl=null)
	{
		baseController.movectrl.SetDaiJi ();
	}
    /// <summary>
    /// m_isCanChangeCtrl is never changed here, so any switch is allowed.
    /// </summary>
    public override bool OnChangeController(string ctrlname, object[] para)
    {
		return m_isCanChangeCtrl;
	}

	public override bool CanAttack()
	{
		return false;
	}
	public override bool CanSkill()
	{
		return false;
	}
	public override bool CanChangeMove()
	{
		return false;
	}
}
