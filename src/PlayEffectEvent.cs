/*
 * Loads an effect prefab and attaches it to a role's follow bone, optionally turned by a direction
 * from the source to the target. Both public entry points pack the role, a turn flag, a direction
 * and a height factor into an object array. The load callback unpacks that array in the same
 * order.
 */
using UnityEngine;

public class PlayEffectEvent : BaseEvent
{
	public const string NAME = "播放特效";
	
	public static void PlayEffect(BaseRole r, string effect, float ymul = 0)
	{
		if( string.IsNullOrEmpty(effect) )
			return ;
		
		ObjectPool.LoadPrefab(effect, OnPrefabLoadEnd, new object[]{r, false, Vector3.zero, ymul});
	}
	
	public static void PlayEffectByRot(BaseRole source, BaseRole target, string effect, int wayType, float ymul = 0)
	{
		if( string.IsNullOrEmpty(effect) )
			return ;
		
		if( target == null || target.transform == null || source == null || source.transform == null )
			return ;
		
		Vector3 dir = Vector3.zero;
		if( wayType == 1 )
		{
			if( target.transform == null )
				return ;
			dir = target.transform.position - source.transform.position;
		}
		
		// Any nonzero way type sets the turn flag, but only type 1 computes a source-to-target
		// direction.
		ObjectPool.LoadPrefab(effect, OnPrefabLoadEnd, new object[]{target, wayType != 0, dir, ymul});
	}
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		string[] strarr = param.Split('|');
		string effect = strarr[0];
        float ymul = 0f;
        // param is "effect|height factor|way type"; missing or unparsable numbers stay 0.
        int wayType = 0;//0默认朝向，1朝向目标
        Vector3 dir = Vector3.zero;
        if (strarr.Length > 1)
        {
            float.TryParse(strarr[1], out ymul);
        }

        if (strarr.Length > 2)
        {
            int.TryParse(strarr[2], out wayType);
        }

        PlayEffectByRot(source, target, effect, wayType, ymul);
		return true;
	}
	
	static void OnPrefabLoadEnd(GameObject obj, object p)
	{
		// Outside a battle level the loaded instance is destroyed, as it also is when the role has
		// died or gone during the load.
		if (!LevelLogicManage.instance.IsBattleLevel())
		{
			ObjectPool.Destroy(obj);
			return;
		}
		object[] ps = (object[])p;
		BaseRole r = (BaseRole)ps[0];
		bool steply = (bool)ps[1];
		Vector3 dir = (Vector3)ps[2];
		float ymul = (float)ps[3];
		if( r != null && r.afterCreateAndAlive )
		{
			GameObject o = obj;
            r.m_roleModel.followBone.AddToFollow(o.transform, ymul, 0, false, false);
            if( steply )
				o.transform.forward = dir;
		}else
		{
			ObjectPool.Destroy(obj);
		}
	}
}
