/*
 * Plays a vibrate effect by loading a prefab by name through ObjectPool. effectImpl filters out
 * some sources, parses "name|seconds" from its parameter and calls PlayVibrate. PlayVibrate builds
 * an update object, starts the prefab load and plays the update. When the load ends, the update
 * keeps the effect object and finishes when that object is disabled; OnUpdate destroys the effect
 * once its lifetime has passed.
 */
using UnityEngine;
using CE;


/// <summary>
/// 震动效果
/// </summary>
public class VibrateEvent : BaseEvent
{

	public const string NAME = "震动";


	public VibrateEvent ()
	{
	}
    public static void PlayVibrate(BaseEvent e, string name, float destroyTime = -1)
    {
        VibrateEventUpdate update = new VibrateEventUpdate();
        update.m_time = MainTime.instance.timePass;
        update.m_destroyTime = destroyTime;
        Camera m_camera = Camera.main;
        // With no active main camera, it returns before loading, and the update object is never
        // played.
        if (m_camera == null || !m_camera.gameObject.activeSelf)
        {
            return;
        }
        Transform camera = m_camera.transform;

        update.m_finish = false;
        update.m_fx = null;
        ObjectPool.LoadPrefab(name, OnPrefabLoadEnd, update, true);
        update.Play(e);
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
        // Each early return still reports true; the effect is simply not played.
        if(source is Helper)
        {
            return true;
        }

		if(LevelLogicManage.instance.IsMobaLevel()&& !source.m_isMe)
		{
			return true;
		}
		
		// For a source that is not the local player, the effect is skipped in moba levels and for
		// teammates; for others it plays only when the level needs shake.
		if(!source.m_isMe) 
		{
		    if (source.m_battleTeam == MainThread.instance.roleManager.battlePlayer.m_battleTeam) 
		    {
		        return true;
		    }
		    if (!LevelLogicManage.instance.IsNeedPlayShakeEffect()) 
			{
				return true;
			}
		}
		// Example: "fx|2.5" plays prefab fx with a 2.5-second lifetime; "fx" or "fx|x" gives -1,
		// which means no timed destroy.
		string[] strList = param.Split('|');
		float aliveTime = -1;
		if(strList.Length < 2 || !float.TryParse(strList[1],out aliveTime))
		{
			aliveTime = -1;
		}
		VibrateEvent.PlayVibrate(this, strList[0],aliveTime);
		return true;
	}

	public override bool IsTriggerOne ()
	{
		return true;
	}

	private class VibrateEventUpdate : EventUpdate
	{
		public GameObject m_fx;

		public bool m_finish;

		public float m_destroyTime;

		public float m_time;

		public VibrateEventUpdate ()
		{
			
		}

		public override void OnUpdate()
		{
			// A value of -1 turns off timed destroy. Example: with start 10 and lifetime 2.5, the
			// effect is destroyed once timePass passes 12.5; the check repeats on each update
			// while m_fx is set and m_finish is false.
			if(m_destroyTime != -1 && MainTime.instance.timePass -m_time >  m_destroyTime && !m_finish && m_fx != null)
			{
				ObjectPool.Destroy(m_fx);
			}
		}
		public override void OnExit()
		{
			if(!m_finish)
			{
				m_finish = true;
			} 
		}

		protected override bool IsFinishUpdateBySkill ()
		{
			return false;
		}

	}

    /// <summary>
    /// When prefab load end.
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="p">P.</param>
    static void OnPrefabLoadEnd(GameObject go, object p)
    {
		VibrateEventUpdate up = (VibrateEventUpdate)p;
		// If the load failed or the update has already exited, it finishes at once and does not
		// keep the object.
		if(go == null||up.m_finish)
		{
			up.FinishUpdate();
			return ;
		}
		
		up.m_fx = go;
        FxXffectComponent xff = up.m_fx.GetComponent<FxXffectComponent>();
        // An FxXffectComponent is added when the effect object lacks one.
        if (xff == null)
        {
            up.m_fx.AddComponent<FxXffectComponent>();
        }
        MonoListener listener = MonoListener.Get(up.m_fx);
        // The update finishes when the effect object is disabled.
        listener.onDisable = () =>
        {
            up.FinishUpdate();
        };
	}
}
