/*
 * Plays an animation on the source and moves it at once to a random point around the target, with
 * the source on a temporary layer during the move.
 */
using UnityEngine;

public class FlashEvent : BaseEvent
{
	public const string NAME = "闪现";

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if (target == null || target.transform == null)
			return false;

		// param is "animation|offset"; the offset stays 0 when it is missing or unparsable, and it
		// is added to the target's hit distance to give the radius.
		string[] strarr = param.Split('|');
        string resname = strarr[0];
		float offset = 0f;
		if (strarr.Length == 2)
			float.TryParse(strarr[1], out offset);
		//翻滚动作
        source.baseController.AniPlay(resname, WrapMode.ClampForever, true);
		//移动目标的xz面半径范围内 随机取一个方向
		Vector3 dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
		dir.Normalize();
		Vector3 newpos = target.baseController.transform.position + dir * (target.m_roleModel.m_beHitDistance + offset);

        //设置新的位置
        Vector3 dpos = newpos - source.transform.position;
        // The source is put on the "noCollierRole" layer only for the immediate move, and the
        // handle returned by SetRoleLayer is released right after it.
        ShareThingDelegate d = ComLayer.SetRoleLayer(source, "noCollierRole");
        source.baseController.movectrl.SetMovementImmediately(dpos);
        d.Release();
        return true;
	}
}
