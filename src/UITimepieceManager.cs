using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Countdown labels: each Timepiece writes prefix + hh:mm:ss + suffix into its label once a
/// second and calls its end callback when the time runs out, then leaves the manager.
/// </summary>
public static class UITimepieceManager
{
    public class Timepiece
    {
        public UILabel label;
        public bool countDown;
        public float endTime;
        public float startTime;
        public string suffix;
        public string prefix;
        public Action onEnd;

        /// <summary>
        /// countDown shows the seconds left; otherwise the seconds passed since Add.
        /// </summary>
        public Timepiece(UILabel label, bool countDown, int seconds, string suffix, Action onEnd, string prefix)
        {
            this.label = label;
            this.countDown = countDown;
            this.suffix = suffix ?? string.Empty;
            this.prefix = prefix ?? string.Empty;
            this.onEnd = onEnd;
            startTime = Time.realtimeSinceStartup;
            endTime = startTime + seconds;
        }

        public int LeftSeconds
        {
            get
            {
                return Mathf.Max(0, Mathf.CeilToInt(endTime - Time.realtimeSinceStartup));
            }
        }

        /// <summary>
        /// Writes the label; true once the time has run out.
        /// </summary>
        public bool Refresh()
        {
            int left = LeftSeconds;
            int show = countDown ? left : (int)(Time.realtimeSinceStartup - startTime);
            if (label != null)
            {
                label.text = prefix + string.Format("{0:D2}:{1:D2}:{2:D2}", show / 3600, show / 60 % 60, show % 60) + suffix;
            }
            return left <= 0;
        }
    }

    static List<Timepiece> s_list = new List<Timepiece>();
    static bool s_registered = false;
    static float s_lastTick = 0f;

    public static void Add(Timepiece t)
    {
        if (t == null || s_list.Contains(t))
            return;
        s_list.Add(t);
        t.Refresh();
        if (!s_registered)
        {
            s_registered = true;
            PackTool.TimerMgrObj.Instance.AddUpdate(Tick);
        }
    }

    public static void Remove(Timepiece t)
    {
        s_list.Remove(t);
    }

    static bool Tick(object p)
    {
        if (Time.realtimeSinceStartup - s_lastTick < 1f)
            return true;
        s_lastTick = Time.realtimeSinceStartup;
        for (int i = s_list.Count - 1; i >= 0; --i)
        {
            if (i >= s_list.Count)
                continue;
            Timepiece t = s_list[i];
            if (t.Refresh())
            {
                s_list.Remove(t);
                if (t.onEnd != null)
                    t.onEnd();
            }
        }
        return true;
    }
}
