// Stand-in for the Unity engine: Animator. It poses nothing; it keeps the state it was told to play, how
// far that state has run (by the game or the unscaled clock, times speed) and its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> m_Params = new Dictionary<string, object>();
        int m_ParamsOwner;
        string m_State = "";
        float m_StateTime;     // seconds run at m_SyncedAt
        float m_SyncedAt;
        float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;

        float Clock { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

        void Sync()
        {
            float now = Clock;
            if (enabled) m_StateTime += (now - m_SyncedAt) * m_Speed;
            m_SyncedAt = now;
        }

        public float speed
        {
            get { return m_Speed; }
            set { Sync(); m_Speed = value; }
        }

        // a state's length is its clip's; a state without a clip lasts one second, as in the engine
        float StateLength(string state)
        {
            if (runtimeAnimatorController != null)
                foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                    if (c != null && c.name == state && c.length > 0f) return c.length;
            return 1f;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Sync();
            if (!float.IsNegativeInfinity(normalizedTime)) m_StateTime = normalizedTime * StateLength(stateName);
            else if (stateName != m_State) m_StateTime = 0f;
            m_State = stateName ?? "";
        }

        public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

        // back to the default state, from the start
        public void Rebind()
        {
            m_State = "";
            m_StateTime = 0f;
            m_SyncedAt = Clock;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            AnimatorStateInfo info = new AnimatorStateInfo();
            float length = StateLength(m_State);
            info.m_Name = m_State;
            info.m_Length = length;
            info.m_Speed = m_Speed;
            info.m_NormalizedTime = m_StateTime / length;
            return info;
        }

        Dictionary<string, object> Params
        {
            get
            {
                // a copy made by Instantiate starts with parameters of its own
                if (m_ParamsOwner != GetInstanceID())
                {
                    m_Params = new Dictionary<string, object>();
                    m_ParamsOwner = GetInstanceID();
                }
                return m_Params;
            }
        }

        T Get<T>(string name)
        {
            object v;
            return Params.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetTrigger(string name) { Params[name] = true; }
        public void SetBool(string name, bool value) { Params[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetFloat(string name, float value) { Params[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInteger(string name, int value) { Params[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
    }
}
