// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts. Its messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are called by EngineLoop; coroutines and
// Invoke timers run in EngineLoop's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnableCalled;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<InvokeTimer> m_Invokes = new List<InvokeTimer>();

        // ---- coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            return EngineLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineLoop.FindMessage(GetType(), methodName, value != null ? 1 : 0);
            if (m == null)
            {
                Debug.LogError("StartCoroutine: " + GetType().Name + " has no coroutine " + methodName);
                return null;
            }
            IEnumerator routine = m.Invoke(this, value != null ? new object[] { value } : null) as IEnumerator;
            if (routine == null) return null;
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.m_MethodName == methodName) c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
        }

        // ---- Invoke timers (game time)
        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { m_Invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.methodName == methodName); }
    }

    internal class InvokeTimer
    {
        public string methodName;
        public float time;
        public float repeatRate;
    }
}
