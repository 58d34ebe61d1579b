/*
 * Moves a role straight toward another role at a set speed until it arrives, the target is gone or
 * a time limit passes. OnInitState parses a pipe-separated config, moves the role to a
 * no-collision layer and may load an effect that replaces the role's "model" child while it moves.
 * EnterOver shows the model again and then either casts a finishing skill or exits. Until then
 * every controller switch is refused.
 */
using UnityEngine;
using CE;

public class FollowController : Controller
{
	public const string ST_NAME = "追踪";	

	private Transform target;
	private Transform source;
	private bool isOver;
	private float overTime;
	private string fxModel;
	private string overSkill;
	private float stateTime;
	/// <summary>
	/// Not reset between uses, so an empty speed entry keeps the last value, which is 10 at first.
	/// The unit is units per second.
	/// </summary>
	private float speed=10;

    private ShareThingDelegate m_layerRes;
	public FollowController()
	{
		
	}

	// <para[0]:target   para[1]:"speed|overTime|fx|overSkill">
	public override void OnInitState(string preCtrl, object[] para)
	{
		target = (para[0] as BaseRole).baseController.gameObject.transform;
		// Example: "12|2.5|fx|sk" sets speed 12, a 2.5 s limit, effect "fx" and finishing skill
		// "sk". An overTime of zero or less means no limit.
		string[] configs = (para[1] as string).Split('|');
		fxModel = null;
		overSkill = null;
		if (configs.Length > 0 && configs[0] != string.Empty)
		{
			speed = float.Parse(configs[0]);
		}
		if (configs.Length > 1 && configs[1] != string.Empty)
		{
			overTime = float.Parse(configs[1]);
		}
		if (configs.Length > 2 && configs[2] != string.Empty)
		{
			fxModel = configs[2];
		}
		if (configs.Length > 3 && configs[3] != string.Empty)
		{
			overSkill = configs[3];
		}
		stateTime = 0;
		isOver = false;
		GameObject go = baseController.gameObject;
        source = go.transform;
        m_layerRes = ComLayer.SetRoleLayer(baseController.character, "noCollierRole");
        if (fxModel != null)
        {
			ObjectPool.LoadPrefab(fxModel, OnPrefabLoadEnd, new object[] { source }, Vector3.zero, Quaternion.identity, true);
        }
	}

	/// <summary>
	/// If the follow already ended before loading finished, this hides the effect; otherwise it
	/// hides the role's own model.
	/// </summary>
	private void OnPrefabLoadEnd(GameObject go,object p)
	{
		object[] objs = p as object[];
		go.transform.parent = objs[0] as Transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one * 3;
		go.name = "modelReplace";
		if (isOver)
		{
			go.SetActive(false);
		}
		else
		{
			source.FindChild("model").gameObject.SetActive(false);
		}
	}

	public override void OnExitState(string nextCtrl)
	{
		if (null == baseController || null == baseController.gameObject) return;
        m_layerRes.Release();
		if (fxModel != null)
		{
			Transform replace = source.FindChild("modelReplace");
			if (null != replace && null != replace.gameObject)
			{
				replace.gameObject.SetActive(false);
			}
		}
	}

	public override void Update()
	{
		stateTime += Time.deltaTime;
        if (baseController.character.transform == null || isOver) return;
		if (target == null)
		{
			EnterOver();
			return;
		}
		if (overTime > 0 && stateTime >= overTime)
		{	
			EnterOver();					
			return;
		}
		// With speed 10 and a 0.1 s frame the step is 1, so a target 0.5 away is snapped onto
		// instead of overshot.
		float distance = Vector3.Distance(source.position, target.position);
		float tempDis = Time.deltaTime * speed;
		if (distance <= tempDis)
		{
			source.position = target.position;
			EnterOver();
			return;
		}
		Vector3 normal = (target.position - source.position).normalized;
		source.position += normal * tempDis;
        ObjectHelp.LookAt(source, target.position);
	}

	/// <summary>
	/// Guarded so the model is restored and the finishing skill cast only once.
	/// </summary>
	private void EnterOver()
	{
		if (isOver)
		{
			Debuger.LogError("追踪事件重复进入结束态");
			return;
		}
		isOver = true;
		source.FindChild("model").gameObject.SetActive(true);
		if (overSkill != null)
		{
			baseController.character.skillAgent.ForceSkillBySkillPoint(overSkill, source.position, null, 1, true, false, null);
		}
		else
		{
			ExitController();
		}
	}

	public override bool OnChangeController(string ctrlname, object[] para)
	{
		return isOver;
	}
	public override bool CanTriggerEvent()
	{
		return false;
	}
	public override bool CanSkill()
	{
		return false;
	}
    public override bool CanSlave()
    {
        return false;
    }
	public override bool CanAttack()
	{
		return false;
	}
	public override bool CanChangeMove()
	{
		return false;
	}
}
