/*
 * Loads a team effect prefab for the target. Once it is loaded, the prefab is placed under the
 * NGUI root and filled with the prototype ids of the target and its living teammates. The load is
 * asynchronous, so the callback checks again that the role is still alive and that a camera
 * exists, and destroys the instance otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 队伍图片
/// </summary>
public class HeroImageEvent : BaseEvent
{
	public const string FX_NAME = "fx_roll_htj";
    public const string NAME = "队伍图片";

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
        if (target == null || target.m_battleTeam == null || target.m_battleTeam.battleLogic == null)
        {
            Debuger.LogError("对象没有找到，或者没有队伍，不能召唤备战英雄");
            return false;
        }
		
		ObjectPool.LoadPrefab(FX_NAME, OnPrefabLoadEnd, target);
        return true;
	}
	
	protected void OnPrefabLoadEnd(GameObject go, object p)
	{
		BaseRole role = p as BaseRole;
		if (role == null || !role.afterCreateAndAlive)
		{
            ObjectPool.DestroyImpl(go);
			return;
		}
		
 	   	Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
		if (cam == null)
		{
            ObjectPool.DestroyImpl(go);
			return;
		}
		
		Transform t = go.transform;
		t.parent = NGUIManager.instance.transform;
        t.localPosition = Vector3.zero;
        t.localEulerAngles = Vector3.zero;
		t.localScale = Vector3.one;
        var battleLogic = role.m_battleTeam.battleLogic;
        List<BaseRole> roles = battleLogic.GetRoles();
        var teamSkillFixMgr = go.GetComponent<TeamSkillFxMgr>();
        List<string> roleIdList = new List<string>();
        // The target's id goes first, then each other living role in battle-logic order; the loop
        // skips the target so it appears only once.
        roleIdList.Add( role.m_initPrototypeId );
        foreach( BaseRole r in roles)
        {
            if (r == role || !r.afterCreateAndAlive)
                continue;
            roleIdList.Add( r.m_initPrototypeId );
        }
        teamSkillFixMgr.Set(roleIdList);
	}
}
