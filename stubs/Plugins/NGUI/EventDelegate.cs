// Replacement for the NGUI library, written from the game's calls: EventDelegate, one entry of a
// widget's handler list (onClick, onChange, onFinished...). An entry wraps a C# callback, or names a
// method of a script that is looked up by reflection when the entry runs (such an entry is saved
// with its prefab, and a copy calls the copy's script). The static helpers are how
// the game fills, empties and runs such lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>Taken out of its list once it has run.</summary>
	public bool oneShot;

	Callback m_callback;
	[SerializeField] MonoBehaviour m_script;
	[SerializeField] string m_methodName;

	public EventDelegate() { }

	public EventDelegate(Callback call) { m_callback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_script = target;
		m_methodName = methodName;
	}

	bool Wraps(Callback call) { return m_callback != null && m_callback.Equals(call); }

	void Run()
	{
		if (m_callback != null)
		{
			m_callback();
			return;
		}
		if (m_script == null || string.IsNullOrEmpty(m_methodName)) return;
		// the method may be private and declared on a base class of the script
		for (Type t = m_script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			m.Invoke(m_script, null);
			return;
		}
	}

	/// <summary>Runs the list's entries in order. An entry a handler takes out of the list before its
	/// turn does not run, nor does one added while the list runs; one-shot entries leave the list.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null || list.Count == 0) return;
		foreach (EventDelegate entry in list.ToArray())
		{
			if (entry == null || !list.Contains(entry)) continue;
			entry.Run();
			if (entry.oneShot) list.Remove(entry);
		}
	}

	/// <summary>Makes callback the list's only entry.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		EventDelegate entry = new EventDelegate(callback);
		list.Add(entry);
		return entry;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>Appends callback unless the list already holds it (then that entry is returned).</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		EventDelegate entry = list.Find(e => e != null && e.Wraps(callback));
		if (entry != null) return entry;
		entry = new EventDelegate(callback);
		entry.oneShot = oneShot;
		list.Add(entry);
		return entry;
	}

	/// <summary>Takes the entry of callback out of the list; false when it was not there.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		int at = list.FindIndex(e => e != null && e.Wraps(callback));
		if (at < 0) return false;
		list.RemoveAt(at);
		return true;
	}
}
