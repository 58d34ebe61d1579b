/*
 * Triggers trail and effect frame definitions from the playback time of a legacy Animation clip.
 * PlayAni finishes whatever is running, looks up the clip state by name and registers the frame
 * lists of the first TriggerAnimation with that name, binding each entry to this transform and
 * manager. Update turns the clip time into a frame index and loop count for every entry. Finishing
 * calls Finish on all entries, clears the list and disables the component until a matching PlayAni
 * enables it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectTriggerManage : MonoBehaviour
{
	public List<TriggerAnimation> m_animation;
	private Animation m_ani;
	private AnimationState m_anist;
	private string m_stName;

	private List<FrameDefine[]> curFrameList;
	/// <summary>
	/// Lazily creates the list for adding; readers use curFrameList directly and treat null as
	/// empty.
	/// </summary>
	private List<FrameDefine[]> m_curFrameList
	{
		get {
			if (curFrameList == null)
			{
				curFrameList = new List<FrameDefine[]> ();
			}
			return curFrameList;	
		}
	}

	/// <summary>
	/// Looks up the Animation only when none is set, so one assigned by SetModel is not replaced
	/// here.
	/// </summary>
	private void Init ()
	{
		if (m_ani == null)
		{
			m_ani = GetComponent<Animation> ();
			m_anist = null;
			m_stName = null;
			FindBone (m_ani);
		}
	}

	private void Awake ()
	{
		Init ();
		Test ();
	}

	/// <summary>
	/// Moves this object beside the model under the same parent with an identity local transform,
	/// and drives effects from the model's Animation instead.
	/// </summary>
	public void SetModel (Transform model)
	{
		transform.parent = model.parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;

		m_ani = model.GetComponent<Animation> ();
		m_anist = null;
		m_stName = null;

		FindBone (m_ani);
		Test ();
	}

	public void SetLayer (int layer)
	{
		for (int i=0; i<m_animation.Count; i++)
		{
			TriggerAnimation flist = m_animation[i];
			for (int j=0; j <flist.m_effectList.Length; j++)
			{
				flist.m_effectList[j].SetLayer (layer);
			}
		}
	}

	/// <summary>
	/// Only the effect lists receive the Animation; trail lists are left alone, as in SetLayer.
	/// </summary>
	private void FindBone (Animation ani)
	{
		for (int i=0; i<m_animation.Count; i++)
		{
			TriggerAnimation flist = m_animation[i];

			for (int j=0; j <flist.m_effectList.Length; j++)
				flist.m_effectList[j].SetAnimation (ani);
		}
	}

	private void Test ()
	{
	}

	private void FinishEffect ()
	{
		if (curFrameList != null)
		{
			for (int i=0; i<curFrameList.Count; i++)
			{
				FrameDefine[] frameList = curFrameList[i];
				if (frameList != null)
				{
					for (int j=0; j<frameList.Length; j++)
					{
						frameList[j].Finish ();
					}
				}
			}
			curFrameList.Clear ();
		}
		enabled = false;
	}

	private void AddFrameDefineList (FrameDefine[] list)
	{
		if (list == null)
			return;

		foreach (FrameDefine fr in list)
		{
			fr.transform = transform;
			fr.triggerManage = this;
		}
		m_curFrameList.Add (list);
	}

	public void PlayAni (string name, bool playAni = false)
	{
		Init ();

		// Any previous effects end first; enabled is set back to true only when a TriggerAnimation
		// matches the name.
		FinishEffect ();

		m_anist = m_ani[name];
		m_stName = name;

		if (m_anist && playAni)
			m_ani.Play (name);

		for (int i=0; i<m_animation.Count; i++)
		{
			TriggerAnimation flist = m_animation[i];
			if (flist.m_animationName == name)
			{
				enabled = true;
				if (curFrameList != null)
					curFrameList.Clear ();
				AddFrameDefineList (flist.m_trailList);
				AddFrameDefineList (flist.m_effectList);
				break;
			}
		}

		// Runs one step at once so frame 0 effects fire immediately; with no clip state this
		// finishes and disables again.
		Update ();
	}

	void OnDisable ()
	{
		FinishEffect ();
	}
	private EffectDestroyByObj m_needDestroyByObj = null;
	public void AddNeedDestroyByObj (GameObject obj)
	{
		if (m_needDestroyByObj == null)
		{
			m_needDestroyByObj = gameObject.AddComponent<EffectDestroyByObj> ();
		}
		m_needDestroyByObj.m_list.Add (obj);
	}

	void Update ()
	{
		if (m_anist && m_anist.enabled)
		{
			// Frames are counted at 24 per second within the current loop; time 2.5 on a 1 second
			// clip gives frame 12 and loop 2.
			int frame = (int)((m_anist.time % m_anist.length) * 24f);
			int aniLoop = (int)(m_anist.time / m_anist.length);
			if (curFrameList != null)
			{
				for (int i=0; i<curFrameList.Count; i++)
				{
					FrameDefine[] frameList = curFrameList[i];
					if (frameList != null)
					{
						for (int j=0; j<frameList.Length; j++)
						{
							frameList[j].Update (frame, aniLoop, m_stName);
						}
					}
				}
			}
			// Non-looping clips end their effects once time reaches the length; other wrap modes
			// keep running.
			if (m_anist.wrapMode == WrapMode.Once || m_anist.wrapMode == WrapMode.ClampForever)
			{
				if (m_anist.time >= m_anist.length)
				{
					FinishEffect ();
				}
			}
		}
		else
		{
			FinishEffect ();
		}
	}
	/// <summary>
	/// The root is fetched again and reset to the origin whenever the cached Transform has been
	/// destroyed.
	/// </summary>
	public static Transform GetEffectRoot ()
	{
		if (effectRoot == null)
		{
			effectRoot = PackTool.SceneDestroy.GetTran ("[EffectRoot]");
			effectRoot.position = Vector3.zero;
		}
		return effectRoot;
	}
	private static Transform effectRoot;

	public static Transform GetUfoColliderRoot ()
	{
		if (ufoColliderRoot == null)
		{
			ufoColliderRoot = PackTool.SceneDestroy.GetTran ("[UfoColliderRoot]");
			ufoColliderRoot.position = Vector3.zero;
		}
		return ufoColliderRoot;
	}
	private static Transform ufoColliderRoot;

	[System.Serializable]
	public class TriggerAnimation
	{
		public string m_animationName;
		public TrailDefine[] m_trailList;
		public EffectDefine[] m_effectList;
	}
}
