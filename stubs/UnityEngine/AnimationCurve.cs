// Stand-in for the Unity engine: AnimationCurve, keys in time order joined by cubic pieces that follow
// each key's slopes; before the first key and after the last the curve holds the end value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> points = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return points.ToArray(); }
            set
            {
                points = new List<Keyframe>();
                if (value == null) return;
                foreach (Keyframe k in value)
                    if (!points.Exists(p => p.time == k.time)) points.Add(k);
                points.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            if (points.Count == 0) return 0f;
            Keyframe first = points[0], last = points[points.Count - 1];
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int next = points.FindIndex(p => p.time >= time);
            Keyframe a = points[next - 1], b = points[next];
            float span = b.time - a.time;
            // a stepped key (infinite slope) holds its value up to the next key
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / span, r = 1f - s;
            // cubic Hermite piece: the two end values weighted, plus the two slopes scaled to the span
            return a.value * (1f + 2f * s) * r * r + b.value * s * s * (3f - 2f * s)
                 + a.outTangent * span * s * r * r - b.inTangent * span * s * s * r;
        }
    }
}
