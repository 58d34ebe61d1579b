/*
 * Puts the target into a floating state. A flat push direction is derived from the hit point, then
 * comma-separated groups of pipe-separated numbers and two animation names are parsed from param.
 * Everything is handed to the target's controller under this event's name, and the controller's
 * answer becomes the event's result.
 */
using UnityEngine;

public class FloatEvent : BaseEvent
{
	public const string NAME = "浮空";
	
	/// <param name="param">value1,value2,value3,value4
	/// value1:移动速度|高度|方向类型(1远离 2靠近)
	/// value2:浮空加速度|浮空速度|浮空时间|浮空后刚体速度|浮空后刚体时间
	/// value3:晃动动画名字
	/// value4:第二个晃动动画名字</param>
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if( target == null || source.transform == null )
			return false;

		Vector3 dir;
		// When the target stands within 0.05 of the hit point on the xz plane, the vector from the
		// point is near zero, so the source's facing is used instead; otherwise the target is
		// pushed away from the point.
		if( Vector3.Distance(target.transform.position, new Vector3(point.x, target.transform.position.y, point.z)) < 0.05f )
			dir = source.transform.forward;
		else
			dir = target.transform.position - new Vector3(point.x, target.transform.position.y, point.z);
		
		dir.y = 0;
		dir.Normalize();

		string[] strarr = param.Split(',');

		int paraLen = strarr.Length;
        float[] fjPara = null;

		float[] tsPara = null;
        string lingeraniname = null;
        string lingeraniname2 = null;
		
		if( strarr.Length >= 1 )
        {
			string[] strarr0 = strarr[0].Split('|');
			// tsPara has three slots, and the third defaults to 2. An empty field keeps its
			// default, so "5||1" gives {5, 0, 1}. Any unparsable field fails the whole event.
			tsPara = new float[3];
			tsPara[2] = 2;
            for (var i = 0; i < strarr0.Length; i++)
            {
                if (i < strarr0.Length && !string.IsNullOrEmpty(strarr0[i]))
                {
                    if (!float.TryParse(strarr0[i], out tsPara[i]))
                    { LogEventError(string.Empty); return false; }
                }
            }
        }
		if( strarr.Length >= 2 )
		{
            string[] strarr1 = strarr[1].Split('|');
            // fjPara defaults its fourth and fifth values to 1 and 0.5, and it stays null when
            // param has no second group.
            fjPara = new float[5];
            fjPara[3] = 1;
            fjPara[4] = 0.5f;
            for (var i = 0; i < strarr1.Length; i++)
			{
				if (i < strarr1.Length && !string.IsNullOrEmpty(strarr1[i]))
				{
                    if (!float.TryParse(strarr1[i], out fjPara[i]))
                    { LogEventError(string.Empty); return false; }
				}
			}
		}
        if (strarr.Length >= 3)
            lingeraniname = strarr[2];
        if (strarr.Length >= 4)
            lingeraniname2 = strarr[3];
        return target.baseController.controller.SetController(NAME, new object[] { dir, tsPara, fjPara, lingeraniname, lingeraniname2 });
	}
}
