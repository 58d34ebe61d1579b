/*
 * Scales the camera's default field of view by a factor and points the camera at a role. The first
 * three fields are required. A fourth field of 1 lets a source that is not m_isMe trigger it, and
 * the battle player's transform is then used as the focus. The remaining three fields are
 * optional, with defaults 1, 0 and 0.
 */
using UnityEngine;

/// <summary>
/// 开启推镜，改变相机视角并对准角色
/// </summary>
public class PushCameraEvent : BaseEvent
{
	public const string NAME = "推镜";
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		string[] strarr = param.Split('|');
		float size = 1, egtime, bnstime;
		if( strarr.Length < 3 || !float.TryParse(strarr[0], out egtime) || !float.TryParse(strarr[1], out size) || !float.TryParse(strarr[2], out bnstime) )
		{ LogEventError(string.Empty); return false; }

        int type;
        bool isSelfOk;
        if (strarr.Length < 4 || !int.TryParse(strarr[3], out type))
            isSelfOk = false;
        else
            isSelfOk = (type == 1 ? true : false);

        if (!isSelfOk)
        {    
            if (!source.m_isMe)
                return false;
        }

		float tm, bnscale, bnshake;
		if( strarr.Length < 5 || !float.TryParse(strarr[4], out tm) )
			tm = 1;
		if( strarr.Length < 6 || !float.TryParse(strarr[5], out bnscale) )
			bnscale = 0;
        if (strarr.Length < 7 || !float.TryParse(strarr[6], out bnshake))
            bnshake = 0;

        var tran = source.transform;
        if (!source.m_isMe)
        {
            var p = MainThread.instance.roleManager.battlePlayer;
            if( p == null || p.transform == null )
                return false;

            tran = p.transform;
        }
        // For example, a default fov of 60 with size 0.8 gives 48.
        float fov = MainThread.instance.m_cameraCtrl.m_fov.m_defaultFov * size;
        MainThread.instance.m_cameraCtrl.FovChange(tran, fov, bnstime, egtime, tm, false, bnscale, bnshake);

		return true;
	}
}
