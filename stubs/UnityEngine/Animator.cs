// Stand-in for the Unity engine: Animator. It poses nothing; it keeps the state it was told to play, how
// far that state has run (by the game or the unscaled clock, times speed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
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

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Sync();
            if (!float.IsNegativeInfinity(normalizedTime)) m_StateTime = normalizedTime * StateLength(stateName);
            else if (stateName != m_State) m_StateTime = 0f;
            m_State = stateName ?? "";
        }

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
            info.m_NormalizedTime = m_StateTime / length;
            return info;
        }
    }
}
