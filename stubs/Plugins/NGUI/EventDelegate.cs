// Replacement for the NGUI library, written from the game's calls: EventDelegate, a callback kept in
// the widgets' event lists (onClick, onChange, onFinished...), either a delegate or a script's method
// named by string and called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	/// <summary>An argument of a method called by name: a fixed value, or a field/property of an object.</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[NonSerialized] object mValue;
		public Type expectedType = typeof(void);

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				Type t = obj.GetType();
				PropertyInfo p = t.GetProperty(this.field, flags);
				if (p != null) return p.GetValue(obj, null);
				FieldInfo f = t.GetField(this.field, flags);
				return f != null ? f.GetValue(obj) : null;
			}
			set { mValue = value; }
		}

		public Type type
		{
			get
			{
				if (mValue != null) return mValue.GetType();
				return obj != null ? obj.GetType() : typeof(void);
			}
		}
	}

	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	/// <summary>Whether the delegate is removed from its list after running once.</summary>
	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; mCachedCallback = null; mMethod = null; mParameters = null; }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; mCachedCallback = null; mMethod = null; mParameters = null; }
	}

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = GetMethod();
				if (m != null)
				{
					ParameterInfo[] infos = m.GetParameters();
					mParameters = new Parameter[infos.Length];
					for (int i = 0; i < infos.Length; ++i)
						mParameters[i] = new Parameter { expectedType = infos[i].ParameterType };
				}
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get
		{
			if (mCachedCallback != null) return mCachedCallback.Target == null || !(mCachedCallback.Target is UnityEngine.Object) || (UnityEngine.Object)mCachedCallback.Target != null;
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}

	public bool isEnabled
	{
		get
		{
			if (mCachedCallback != null) return true;
			if (mTarget == null) return false;
			return mTarget.enabled;
		}
	}

	MethodInfo GetMethod()
	{
		if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
				mMethod = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		}
		return mMethod;
	}

	void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mCachedCallback = call;
		MonoBehaviour mb = call.Target as MonoBehaviour;
		if (mb != null)
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mCachedCallback = null;
		mMethod = null;
		mParameters = null;
	}

	/// <summary>Runs the callback; false when there was nothing to run.</summary>
	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		MethodInfo m = GetMethod();
		if (m == null) return false;
		if (mTarget == null) return false;
		ParameterInfo[] infos = m.GetParameters();
		object[] args = null;
		if (infos.Length > 0)
		{
			Parameter[] ps = parameters;
			args = new object[infos.Length];
			for (int i = 0; i < infos.Length; ++i)
				args[i] = (ps != null && i < ps.Length) ? ps[i].value : null;
		}
		m.Invoke(mTarget, args);
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		Callback cb = obj as Callback;
		if (cb != null)
		{
			if (mCachedCallback != null) return mCachedCallback.Equals(cb);
			return ReferenceEquals(mTarget, cb.Target) && string.Equals(mMethodName, cb.Method.Name);
		}
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (mCachedCallback != null || del.mCachedCallback != null)
				return mCachedCallback != null && mCachedCallback.Equals(del.mCachedCallback);
			return ReferenceEquals(mTarget, del.mTarget) && string.Equals(mMethodName, del.mMethodName);
		}
		return false;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mCachedCallback != null) return mCachedCallback.Method.DeclaringType + "/" + mCachedCallback.Method.Name;
		if (mTarget != null) return mTarget.GetType() + "/" + mMethodName;
		return null;
	}

	// ---- list helpers

	/// <summary>Runs every delegate of the list in order; one-shot ones are removed after they ran.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null) { ++i; continue; }
			del.Execute();
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate();
		copy.mTarget = ev.mTarget;
		copy.mMethodName = ev.mMethodName;
		copy.mCachedCallback = ev.mCachedCallback;
		copy.mParameters = ev.mParameters;
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null && list[i].Equals(ev))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
