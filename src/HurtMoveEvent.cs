/*
 * Knocks back a hit role. HandlePara turns the hit point into a flat push direction and scales the
 * distances by the target's buffs. Play loads the result into the target's hurt-move controller
 * and then activates it. effectImpl reads its values from the creation string; for a floating
 * target it sends the alternate horizontal and vertical values through TiaoFeiEvent instead.
 */
using UnityEngine;

public class HurtMoveEvent : BaseEvent
{
	public const string NAME = "被击移动";
	public const float DIS_OFF = 0.05f;

    private float movelen;
    private float moveTime;
    private float moveX;
    private float moveY;

	public static void HandlePara(BaseRole source, BaseRole target, Vector3 point, ref float moveLen, ref float heightLen, ref Vector3 direction)
	{
		//双方接近重合时
		if( Vector3.Distance(target.transform.position, new Vector3(point.x, target.transform.position.y, point.z)) < DIS_OFF )
        {
            //后退时，暂时没有要向前击飞的技能
            if (moveLen < 0)
            {
                direction = Vector3.zero;
            }
            else if (source == null || source.transform == null)
            {
                direction = (target.transform.position - point).normalized;
            }
            else
            {
                direction = source.transform.forward;
            }
        }
        else
            direction = target.transform.position - new Vector3(point.x, target.transform.position.y, point.z);
		
		direction.y = 0;
		direction.Normalize();

        // A negative length means a pull toward the point: the direction is flipped and the length
        // made positive, so -2 becomes 2 toward the point. In the near-overlap case the direction
        // is already zero and stays zero.
        if (moveLen < 0)
        {
            direction = -direction;
            moveLen = -moveLen;
        }
		//受到晕眩状态的影响
	    if( target.buffAgent.GetBuffType(BuffBaseAgent.Type.StopXMove) > 0 )
			moveLen = 0;
	    if( target.buffAgent.GetBuffType(BuffBaseAgent.Type.StopYMove) > 0 )
			heightLen = 0;

		moveLen = moveLen*target.buffAgent.GetBuffValue(BuffBaseAgent.Value.HurtMoveMul);
		heightLen = heightLen*target.buffAgent.GetBuffValue(BuffBaseAgent.Value.HurtMoveMul);
	}

	/// <summary>
	/// 该方法被 HurtMoveEvent 和 SkillController 共用
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="target">Target.</param>
	/// <param name="point">Point.</param>
	/// <param name="moveLen">Move length.</param>
	/// <param name="type">Type.</param>
	/// <param name="heightLen">Height length.</param>
	/// <param name="moveTime">Move time.</param>
	/// <param name="aniName">Ani name.</param>
	/// <param name="aniSpeed">Ani speed.</param>
	/// <param name="groundTime">Ground time.</param>
	public static void Play(BaseRole source, BaseRole target, Vector3 point, float moveLen, AccelerationMove.Type type, float heightLen, float moveTime,
		string aniName, float aniSpeed = 1, float groundTime = 0)
	{
		Vector3 dir = Vector3.zero;
		
		HandlePara(source, target, point, ref moveLen, ref heightLen, ref dir);

		// The controller is fetched and filled before SetController activates it, so the move and
		// animation settings are in place when it starts.
		HurtMoveController c = (HurtMoveController)target.baseController.controller.GetController(NAME);
		c.m_move.PlaySpeed(moveLen, heightLen, 0, moveTime, type, dir, false);
		c.m_moveTime = moveTime;
		c.m_aniName = aniName;
		c.m_aniSpeed = aniSpeed;
		c.m_groundTime = groundTime;
		c.m_attackTrans = source != null ? source.transform : null;
		c.m_attackPos = point;
		target.baseController.controller.SetController(NAME, new object[] { 1 });
	}

	public override bool OnCreate (string param)
	{
		string[] strarr = param.Split('|');
		int paraindex = 0;
		// The order is distance|time|horizontal|vertical. The horizontal value defaults to the
		// distance when absent, and the vertical value stays 0.
		float.TryParse(strarr[paraindex++], out movelen);
		if (strarr.Length > paraindex)
			float.TryParse(strarr[paraindex++], out moveTime);
        moveX = movelen;
        if (strarr.Length > paraindex)
            float.TryParse(strarr[paraindex++], out moveX);
        if (strarr.Length > paraindex)
            float.TryParse(strarr[paraindex++], out moveY);
        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if( target == null || target.transform == null )
			return false;

        var dir = target.transform.position - new Vector3(point.x, target.transform.position.y, point.z);

        if (target.IsFloat())
        {
            TiaoFeiEvent.Play(source, target, point, moveX, moveY, 0, false);
        }
        else
        {
            // A grounded target gets a decelerating move with the controller's hit animation, an
            // animation speed of -1 and no ground time.
            Play(source, target, point, movelen, AccelerationMove.Type.DOWN, 0, moveTime, target.baseController.GetAniCtrl().BEIJI, -1, 0);
        }
       
        return true;
	}
}
