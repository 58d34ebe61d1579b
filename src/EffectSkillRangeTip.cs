/*
 * Draws skill range indicators on the ground by loading a prefab from ObjectPool and configuring
 * it once loading finishes. Each static Show method picks a prefab name, either a cone picked by
 * angle or a line, circle or touch-point tip, with a separate "Boss" set when enemy is true. If
 * preLoad is given, the method only registers the prefab for preloading and returns null.
 * Otherwise it returns an instance at once, and a load callback later places, scales, times and
 * schedules destruction of the loaded object. Hide may be called before that callback runs.
 */
using UnityEngine;
using PackTool;

public class EffectSkillRangeTip
{
	public const float Y_OFF = 0.2f;

	/// <summary>
	/// Parallel to prefabs and bossprefabs: entry i of angles picks entry i of each name table.
	/// </summary>
	private static float[] angles = new float[]{30f, 60f, 90, 120, 180};
	private static string[] prefabs = new string[]{ "SkillTip30", "SkillTip60", "SkillTip90", "SkillTip120", "SkillTip180" };
	private static string[] bossprefabs = new string[]{ "BossSkillTip30", "BossSkillTip60", "BossSkillTip90", "BossSkillTip120", "BossSkillTip180" };

	/// <summary>
	/// Indexed by the id given to GetTipName: 0 is the line (ShowLine), 1 the circle (ShowCircle)
	/// and 2 the touch point (ShowTouchPoint).
	/// </summary>
	private static string[] tipNames = new string[]{"SkillTipLine", "SkillTipCircle", "SkillTip360" };
	private static string[] bossTipNames = new string[]{"BossSkillTipLine", "BossSkillTipCircle", "BossSkillTip360" };

	public GameObject m_go;

	/// <summary>
	/// Set by Hide so that a load finishing after Hide destroys the new object at once instead of
	/// showing it.
	/// </summary>
	private bool m_hide;

	/// <summary>
	/// The preload branch registers the computed name, but the load branch uses prefabsName when it
	/// is non-empty. The packed object array must match the index order that OnLoadAngleEnd reads.
	/// </summary>
	public static EffectSkillRangeTip ShowAngle(Transform trans, float distance, float angle, bool enemy, string prefabsName,
		PreLoadPrefab preLoad, float time, Vector3 pointOff, bool noDestroy = false)
	{
		string name = GetPrefabName(angle, enemy);
		if (preLoad != null)
		{
			ObjectPool.AddPrefab(name, preLoad, noDestroy, 1);
		}
		else
		{
			var ret = new EffectSkillRangeTip();
			ObjectPool.LoadPrefab(GetPrefabsName(prefabsName, name), ret.OnLoadAngleEnd, new object[] { trans, distance, distance, time, pointOff }, true);
			return ret;
		}
		return null;
	}
	public static EffectSkillRangeTip ShowLine(Transform trans, float distance, float w, bool enemy, string prefabsName,
		PreLoadPrefab preLoad, float time, Vector3 pointOff, bool noDestroy = false)
	{
		string name = GetTipName(0, enemy);
		if (preLoad != null)
		{
			ObjectPool.AddPrefab(name, preLoad, noDestroy, 1);
		}
		else
		{
			var ret = new EffectSkillRangeTip();
			ObjectPool.LoadPrefab(GetPrefabsName(prefabsName, name), ret.OnLoadAngleEnd, new object[] { trans, w, distance, time, pointOff }, true);
			return ret;
		}
		return null;
	}

	public static EffectSkillRangeTip ShowCircle(Transform trans, Vector3 pos, float w, bool enemy, string prefabsName = null,
		PreLoadPrefab preLoad = null, float time = 0, Vector3 pointOff = default(Vector3), bool noDestroy = false)
	{
		string name = GetTipName(1, enemy);
		if (preLoad != null)
		{
			ObjectPool.AddPrefab(name, preLoad, noDestroy, 1);
		}
		else
		{
			var ret = new EffectSkillRangeTip();
			ObjectPool.LoadPrefab(GetPrefabsName(prefabsName, name), ret.OnLoadRoundEnd, new object[] { trans, pos, w, time, pointOff }, true);
			return ret;
		}
		return null;
	}

	public static EffectSkillRangeTip ShowTouchPoint(Transform trans, Vector3 pos, float w, bool enemy, string prefabsName,
		PreLoadPrefab preLoad, float time, Vector3 pointOff, bool noDestroy = false)
	{
		string name = GetTipName(2, enemy);
		if (preLoad != null)
		{
			ObjectPool.AddPrefab(name, preLoad, noDestroy, 1);
		}
		else
		{
			var ret = new EffectSkillRangeTip();
			ObjectPool.LoadPrefab(GetPrefabsName(prefabsName, name), ret.OnLoadRoundEnd, new object[] { trans, pos, w, time, pointOff }, true);
			return ret;
		}
		return null;
	}

	/// <summary>
	/// A non-empty caller-supplied name overrides the computed one, so null or "" falls back to n2.
	/// </summary>
	static string GetPrefabsName(string n1, string n2)
	{
		if (string.IsNullOrEmpty(n1))
		{
			return n2;
		}
		return n1;
	}

	/// <summary>
	/// The callback reads the packed array as trans, pos, w, time, pointOff, the order used by
	/// ShowCircle and ShowTouchPoint.
	/// </summary>
	void OnLoadRoundEnd(GameObject go, object p)
	{
		m_go = go;
		if (m_hide)
		{
			Hide();
			return;
		}
		object[] os = (object[])p;
		Transform trans = (Transform)os[0];
		Vector3 pos = (Vector3)os[1];
		float w = (float)os[2];
		float time = (float)os[3];
		Vector3 pointOff = (Vector3)os[4];
		AdjustSpeed(go, time);
		if (trans == null)
		{
			go.transform.position = pos + Vector3.up * 0.1f;
		}
		else
		{
			// pointOff is rotated by the owner's rotation, so the offset turns with it; the extra
			// 0.1 lifts the tip slightly above the ground.
			go.transform.position = pos + trans.rotation * pointOff + Vector3.up * 0.1f;
		}
		// A Y scale of zero flattens the tip onto the ground plane, and w scales both horizontal
		// axes evenly.
		go.transform.localScale = new Vector3(w, 0, w);
		if (trans == null)
		{
			EffectDestroyRelyGo.SetDestroy(go, null, time, false);
		}
		else
		{
			EffectDestroyRelyGo.SetDestroy(go, trans.gameObject, time, true);
		}
	}

	void OnLoadAngleEnd(GameObject go, object p)
	{
		if (go == null)
		{
			Hide();
			Debuger.ErrorLog("OnLoadAngleEnd go = null!");
			return;
		}
		m_go = go;
		if (m_hide)
		{
			Hide();
			return;
		}
		object[] os = (object[])p;
		Transform trans = (Transform)os[0];
		float angle = (float)os[1];
		float distance = (float)os[2];
		float time = (float)os[3];
		Vector3 pointOff = (Vector3)os[4];
		SkillLineTip sk = go.GetComponent<SkillLineTip>();
		if (sk == null)
		{
			// Without a SkillLineTip component, X scale comes from the second packed value (the
			// line width for ShowLine) and Z from distance, both halved.
			go.transform.localScale = new Vector3(angle / 2, 0, distance / 2);
		}
		else
		{
			sk.SetLenght(distance);
		}
		AdjustSpeed(go, time);
		if (trans != null)
		{
			// Parenting with identity local rotation makes the tip follow and face the same way as
			// the owner. With a zero pointOff, the tip sits Y_OFF + 0.1 = 0.3 above the owner's
			// origin.
			go.transform.parent = trans;
			go.transform.localRotation = Quaternion.Euler(0, 0, 0);
			go.transform.localPosition = new Vector3(0, Y_OFF, 0) + pointOff + Vector3.up * 0.1f;
		}
		EffectDestroyRelyGo.SetDestroy(go, trans == null ? null : trans.gameObject, -1f, true);
	}

	public void AdjustSpeed(GameObject go, float time)
	{
		var ma = go.GetComponentInChildren<Animation>();
		var mb = go.GetComponentInChildren<Animator>();
		// A time of 0 or -1 means natural speed. Otherwise the playback is stretched to fit time:
		// a 2 s clip with time 0.5 gets speed 4.
		if (time == 0 || time == -1)
		{
			if (ma != null)
			{
				foreach (AnimationState state in ma)
				{
					if (!state.enabled) continue;
					state.speed = 1f;
				}
			}
			if (mb != null)
			{
				mb.speed = 1f;
			}
		}
		else
		{
			if (ma != null)
			{
				foreach (AnimationState state in ma)
				{
					if (!state.enabled) continue;
					state.speed = state.length / time;
				}
			}
			if (mb != null)
			{
				// The Animator is sped up by 1/time, so time 0.5 doubles its speed, whatever its
				// clip lengths.
				mb.speed = 1f / time;
			}
		}
	}

	/// <summary>
	/// The pooled object is released and the instance stays hidden, which also covers the case
	/// where the load is still pending.
	/// </summary>
	public void Hide()
	{
		if (m_go != null)
		{
			ObjectPool.Destroy(m_go);
		}
		m_go = null;
		m_hide = true;
	}

	/// <summary>
	/// Picks the table angle nearest to angle, and only a strictly smaller gap replaces the current
	/// best, so ties keep the smaller angle. For 45 the gaps to 30 and 60 are both 15, so
	/// SkillTip30 wins. For 100, 90 is closest. Anything above 180 maps to 180.
	/// </summary>
	static string GetPrefabName(float angle, bool enemy)
	{
		float min = 1000;
		int index = -1;
		for (int i = 0; i < angles.Length; i++)
		{
			if (index == -1)
			{
				index = i;
				min = Mathf.Abs(angle - angles[i]);
			}
			if (min > Mathf.Abs(angle - angles[i]))
			{
				index = i;
				min = Mathf.Abs(angle - angles[i]);
			}
		}
		if (enemy)
			return bossprefabs[index];
		return prefabs[index];
	}

	static string GetTipName(int id, bool enemy)
	{
		if (enemy)
			return bossTipNames[id];
		return tipNames[id];
	}
}
