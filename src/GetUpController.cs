/*
 * Plays the get-up animation once and exits when it stops. If the role's prototype sets
 * m_qishenBati to 1, the role is immune to normal attacks for the duration. The immunity is added
 * on entry and removed on exit, which keeps the buff count balanced.
 */
using UnityEngine;

//被击死亡后起身
public class GetUpController : Controller
{
	public const string ST_NAME = "起身";
	private AnimationState m_st;
	public GetUpController()
	{
		
	}
	public override void OnInitState(string preCtrl, object[] para)
	{
		m_st=baseController.AniPlay("qishen", WrapMode.Once, true);
		if (baseController.character.prototype.m_qishenBati == 1)
		{
			baseController.character.buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneNormalAttack, 1);
		}
	}
	public override void OnExitState(string nextCtrl = null)
	{
		if (baseController.character.prototype.m_qishenBati==1)
		{
			baseController.character.buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneNormalAttack, -1);
		}
	}

	public override void Update()
	{
		if(m_st==null||!m_st.enabled)
		{
			ExitController();
		}
	}

	public override bool OnChangeController(string ctrlname, object[] para)
	{
		// The player's own role cannot be interrupted while rising; other roles can.
		if(baseController.character.m_isMe)
		{
			return false;
		} 
		return true;
	}
	public override bool CanSkill()
	{
        return false;
	}
    public override bool CanSlave()
    {
        return CanSlaveByBattleTeam();
    }
	public override bool CanAttack()
	{
        return false;
	}
}
