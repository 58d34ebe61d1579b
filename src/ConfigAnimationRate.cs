/*
 * Stores one animation's attack and skill frame windows and a list of rates, each starting at a
 * frame, as ConfigAnimationRateLoad fills them. attackEndFrame and skillBeginFrame default to
 * DefaultEndFrame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigAnimationRate
{
    public const int DefaultEndFrame = int.MaxValue;
    public int attackBeginFrame;
    public int attackEndFrame = DefaultEndFrame;
    public int skillBeginFrame = DefaultEndFrame;
    public int skillEndFrame ;
    [System.Serializable]
    public class FrameRate
    {
        public int begin;
        public float rate = 1f;
        public FrameRate(int begin, float rate)
        {
            this.begin = begin;
            this.rate = rate;
        }
    }
    public List<FrameRate> rateList = new List<FrameRate>();
}
