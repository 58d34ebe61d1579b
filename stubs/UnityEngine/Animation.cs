// Stand-in for the Unity engine: the legacy Animation component. It poses nothing; it holds its
// AnimationStates by clip name and keeps their play state (Play, CrossFade, PlayQueued, Stop), their time
// running with the game clock; queued clips start when the ones before them end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();
        bool m_Refreshing;

        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationCullingType cullingType;

        public AnimationState this[string name]
        {
            get
            {
                Refresh();
                foreach (AnimationState s in m_States)
                    if (s.m_Name == name) return s;
                return null;
            }
        }

        public bool isPlaying
        {
            get
            {
                Refresh();
                foreach (AnimationState s in m_States)
                    if (s.m_Enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            Refresh();
            foreach (AnimationState s in m_States)
                if (s.m_Enabled && (s.m_Name == name || (s.m_QueuedCopy && s.m_Clip != null && s.m_Clip.name == name))) return true;
            return false;
        }

        // starts the queued copies whose turn has come (at the time the clips before them ended),
        // moves the clocks of the playing states on, and drops the queued copies that have played
        internal void Refresh()
        {
            if (m_Refreshing) return;
            m_Refreshing = true;
            float now = Time.time;
            foreach (AnimationState q in m_States.ToArray())
            {
                if (!q.m_Queued) continue;
                float end = q.m_SyncedAt;
                bool blocked = false;
                foreach (AnimationState o in m_States)
                {
                    if (o == q || o.m_Queued || !o.m_Enabled) continue;
                    float e = o.EndsAt;
                    if (float.IsPositiveInfinity(e)) { blocked = true; break; }
                    if (e > end) end = e;
                }
                if (blocked || end > now) break;
                foreach (AnimationState o in m_States)
                    if (o != q && !o.m_Queued) o.Sync();
                q.Start(end);
            }
            foreach (AnimationState s in m_States) s.Sync();
            m_States.RemoveAll(s => s.m_QueuedCopy && !s.m_Enabled && !s.m_Queued);
            m_Refreshing = false;
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States)
                if (s.m_Name == name && !s.m_QueuedCopy) return s;
            if (clip == null || clip.name != name) return null;
            // the default clip is among the states, as a saved Animation holds it
            AnimationState d = new AnimationState();
            d.m_Animation = this;
            d.m_Name = name;
            d.m_Clip = clip;
            d.wrapMode = clip.wrapMode;
            m_States.Add(d);
            return d;
        }

        void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (AnimationState s in m_States)
            {
                if (s == keep || (mode == PlayMode.StopSameLayer && s.layer != keep.layer)) continue;
                s.m_Enabled = false;
                s.m_Queued = false;
                s.m_Time = 0f;
            }
            m_States.RemoveAll(s => s != keep && s.m_QueuedCopy && !s.m_Enabled);
        }

        AnimationState DefaultState()
        {
            if (clip == null) return null;
            AnimationState s = Find(clip.name);
            if (s == null)
            {
                AddClip(clip, clip.name);
                s = Find(clip.name);
            }
            return s;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            AnimationState s = DefaultState();
            return s != null && Play(s, mode);
        }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            Refresh();
            AnimationState s = Find(animation);
            if (s == null)
            {
                Debug.LogWarning("Animation.Play: no clip named " + animation + " on " + name);
                return false;
            }
            return Play(s, mode);
        }

        // a state already playing goes on from where it is
        bool Play(AnimationState s, PlayMode mode)
        {
            Refresh();
            StopOthers(s, mode);
            if (!s.m_Enabled) s.Start(Time.time);
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        /// <summary>
        /// CrossFade ignores fadeLength and only plays the clip, stopping the other states at once
        /// as Play does, whereas Unity fades the new state's weight in and the others' out over
        /// fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        // a copy of the state plays now, or waits until every other clip has ended
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            Refresh();
            AnimationState src = Find(animation);
            if (src == null)
            {
                Debug.LogWarning("Animation.PlayQueued: no clip named " + animation + " on " + name);
                return null;
            }
            AnimationState q = new AnimationState();
            q.m_Animation = this;
            q.m_Clip = src.m_Clip;
            q.m_Name = animation + " - Queued Clone";
            q.wrapMode = src.wrapMode;
            q.layer = src.layer;
            q.m_Speed = src.m_Speed;
            q.m_QueuedCopy = true;
            m_States.Add(q);
            if (queue == QueueMode.PlayNow)
            {
                StopOthers(q, mode);
                q.Start(Time.time);
            }
            else
            {
                q.m_Queued = true;
                q.m_SyncedAt = Time.time;
                Refresh();
            }
            return q;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
            {
                s.m_Enabled = false;
                s.m_Queued = false;
                s.m_Time = 0f;
            }
            m_States.RemoveAll(s => s.m_QueuedCopy);
        }

        // poses the object at the states' current times: there is no pose to set here
        public void Sample() { Refresh(); }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = Find(name);
            return s != null ? s.m_Clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            AnimationState s = Find(newName);
            if (s == null)
            {
                s = new AnimationState();
                s.m_Animation = this;
                s.m_Name = newName;
                m_States.Add(s);
            }
            s.m_Clip = clip;
            s.wrapMode = clip.wrapMode;
        }

        public IEnumerator GetEnumerator()
        {
            Refresh();
            return m_States.ToArray().GetEnumerator();
        }
    }
}
