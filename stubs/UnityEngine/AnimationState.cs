// Stand-in for the Unity engine: AnimationState, the play state of one clip in an Animation. Its time
// runs with the game clock (Time.time) while it is enabled, and a clip that does not loop stops at its end.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationState : TrackedReference
    {
        [SerializeField] internal Animation m_Animation;
        [SerializeField] internal AnimationClip m_Clip;
        [SerializeField] internal string m_Name;
        internal bool m_Enabled;     // playing
        internal float m_Time;       // time at m_SyncedAt
        internal float m_SyncedAt;   // Time.time when m_Time was taken
        [SerializeField] internal float m_Speed = 1f;
        internal bool m_Queued;      // a PlayQueued copy waiting for the others to end
        [SerializeField] internal bool m_QueuedCopy;  // made by PlayQueued; dropped once it has played

        public WrapMode wrapMode;
        public int layer;

        public AnimationClip clip { get { return m_Clip; } }
        public string name { get { return m_Name; } set { m_Name = value; } }
        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        internal WrapMode EffectiveWrap
        {
            get
            {
                if (wrapMode != WrapMode.Default) return wrapMode;
                if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default) return m_Animation.wrapMode;
                if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default) return m_Clip.wrapMode;
                return WrapMode.Once;
            }
        }

        internal bool Loops { get { WrapMode w = EffectiveWrap; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; } }

        // the game time at which a playing clip that does not loop comes to its end
        internal float EndsAt
        {
            get
            {
                if (Loops || m_Speed <= 0f) return float.PositiveInfinity;
                return m_SyncedAt + Mathf.Max(0f, length - m_Time) / m_Speed;
            }
        }

        internal void Sync()
        {
            if (!m_Enabled) return;
            float now = Time.time;
            if (!Loops && now >= EndsAt)
            {
                m_Enabled = false;
                m_Time = 0f;
            }
            else m_Time += (now - m_SyncedAt) * m_Speed;
            m_SyncedAt = now;
        }

        internal void Start(float at)
        {
            m_Enabled = true;
            m_Queued = false;
            m_Time = 0f;
            m_SyncedAt = at;
        }

        public bool enabled
        {
            get { m_Animation?.Refresh(); Sync(); return m_Enabled; }
            set
            {
                Sync();
                m_Enabled = value;
                m_SyncedAt = Time.time;
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set { Sync(); m_Speed = value; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? m_Speed / length : 0f; }
            set { speed = value * length; }
        }

        public float time
        {
            get { m_Animation?.Refresh(); Sync(); return m_Time; }
            set { m_Time = value; m_SyncedAt = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }
}
