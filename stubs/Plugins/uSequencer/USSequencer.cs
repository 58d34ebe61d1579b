using System;
using System.Collections.Generic;
using UnityEngine;

// Stand-in for WellFired uSequencer: a sequence that plays the events placed under it over frames.
// Update advances RunningTime; an event fires when the time reaches its FireTime, is processed while
// it runs and ends after its Duration. Reaching Duration finishes the sequence (or loops / turns
// back), raising PlaybackFinished; Pause holds it where it is; Stop stops every fired event and
// raises PlaybackStopped.
namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public float Duration = 10f;
        public bool IsLopping;
        public bool IsPingPonging;

        public Action<USSequencer> PlaybackFinished;
        public Action<USSequencer> PlaybackStopped;

        public float RunningTime { get; private set; }
        public bool IsPlaying { get; private set; }

        private float direction = 1f;
        private readonly List<USEventBase> fired = new List<USEventBase>();
        private readonly List<USEventBase> ended = new List<USEventBase>();

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            for (int i = fired.Count - 1; i >= 0; i--)
            {
                if (fired[i] != null) fired[i].StopEvent();
            }
            fired.Clear();
            ended.Clear();
            IsPlaying = false;
            RunningTime = 0f;
            direction = 1f;
            if (PlaybackStopped != null) PlaybackStopped(this);
        }

        public void SetPlaybackTime(float time)
        {
            MoveTo(time);
        }

        public void SkipTimelineTo(float time)
        {
            MoveTo(time);
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        void Update()
        {
            if (IsPlaying)
                UpdateSequencer(Time.deltaTime);
        }

        /// <summary>
        /// Moves the sequence on by deltaTime, as each frame of playback does.
        /// </summary>
        public void UpdateSequencer(float deltaTime)
        {
            float time = RunningTime + deltaTime * direction;
            if (time >= Duration)
            {
                if (IsPingPonging)
                {
                    direction = -1f;
                    MoveTo(Duration);
                }
                else if (IsLopping)
                {
                    MoveTo(Duration);
                    fired.Clear();
                    ended.Clear();
                    RunningTime = 0f;
                }
                else
                {
                    MoveTo(Duration);
                    IsPlaying = false;
                    if (PlaybackFinished != null) PlaybackFinished(this);
                }
                return;
            }
            if (time <= 0f && direction < 0f)
            {
                direction = 1f;
                time = 0f;
            }
            MoveTo(time);
        }

        /// <summary>
        /// Events after the new time are undone; events up to it are fired, processed and ended.
        /// </summary>
        private void MoveTo(float time)
        {
            time = Mathf.Clamp(time, 0f, Duration);
            USEventBase[] events = GetComponentsInChildren<USEventBase>(true);

            for (int i = fired.Count - 1; i >= 0; i--)
            {
                USEventBase e = fired[i];
                if (e != null && e.FireTime > time)
                {
                    e.UndoEvent();
                    fired.RemoveAt(i);
                    ended.Remove(e);
                }
            }

            RunningTime = time;
            foreach (USEventBase e in events)
            {
                if (e.FireTime > time || (e.FireTime == time && time == 0f) || ended.Contains(e))
                    continue;
                if (!fired.Contains(e))
                {
                    fired.Add(e);
                    e.FireEvent();
                }
                if (e.Duration > 0f && time >= e.FireTime + e.Duration)
                {
                    e.ProcessEvent(e.Duration);
                    ended.Add(e);
                    e.EndEvent();
                }
                else
                {
                    e.ProcessEvent(time - e.FireTime);
                }
            }
        }
    }
}
