/*
 * Loads per-skill sound settings from a CSV table and hands out playback state for them. Init maps
 * each skill-and-stage key to one shared ImplSkillDefine holding a hit sound, its minimum gap and
 * a frame-sorted list of animation sounds. GetSkillSndInfo wraps that definition in a new SndInfo.
 * Its counter steps through the frames as the animation advances, and its timer limits how often
 * the hit sound repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;
using System;


public class SndSkillDefine
{
    public class ImplSkillDefine
    {
        public class Frame
        {
            public int frame = 0;
            public string sndid;
        }
        public string hitsnd;
        public float hitsndClampTime=0.2f;

        public List<Frame> frames = new List<Frame>();
    }

    public class SndInfo
    {
        ImplSkillDefine m_impl;
        int m_playcnt;
        float m_lastPlayHitSndTime;

        public SndInfo(ImplSkillDefine impl)
        {
            m_impl = impl;
        }     
        public void Init()
        {
            m_playcnt = 0;
        }
        /// <summary>
        /// Plays at most one sound per call, the next one whose frame has been reached. E.g. with
        /// frames 5 and 10, a call at frame 12 plays the first sound now and the second on the next
        /// call. Init must run to start again from the first frame.
        /// </summary>
        public void PlayAniSnd(int frame, Transform trans, float volumeFix)
        {
            if (m_playcnt >= m_impl.frames.Count)
                return;
            if (m_impl.frames[m_playcnt].frame <= frame)
            {
                SndManage.PlayEffectSnd(m_impl.frames[m_playcnt].sndid, trans, volumeFix);
                m_playcnt++;
            }
        }

        public void PlayAniHitSnd(Transform trans)
        {
            // With the default 0.2 s gap, hits at 1.0, 1.1 and 1.25 s play only at 1.0 and 1.25.
            if(Time.time > m_lastPlayHitSndTime + m_impl.hitsndClampTime)
            {
                m_lastPlayHitSndTime = Time.time;
                SndManage.PlayEffectSnd(m_impl.hitsnd, trans, 1f);
            }
        }
    }

    Dictionary<string, ImplSkillDefine> m_manage = new Dictionary<string, ImplSkillDefine>();
    public SndInfo GetSkillSndInfo(string skillid, int stage)
    {
        ImplSkillDefine impl;
        string key = skillid + "|" + stage;
        if (m_manage.TryGetValue(key, out impl))
        {
            // A new SndInfo per request keeps the counters separate while the definition is
            // shared.
            return new SndInfo(impl);
        }
        return null;
    }

    public void Init()
    {
        m_manage.Clear();

        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Snd/aniSndDefine.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            ImplSkillDefine impl = new ImplSkillDefine();
            int nX = 0;

            // The first cell holds one or more keys separated by commas; the second cell is
            // skipped.
            string[] keys = reader.getStr(i, nX++).Split(',');
            if (keys.Length == 0 || string.IsNullOrEmpty(keys[0]))
                continue;

            nX++;
            impl.hitsnd = reader.getStr(i, nX++);
            impl.hitsndClampTime = reader.getFloat(i, nX++, 0.2f);

            // The remaining cells are read as frame and sound id pairs, and pairs with an empty
            // sound id are dropped.
            impl.frames.Capacity = reader.getXCount(i) - nX;
            while (nX < reader.getXCount(i))
            {
                ImplSkillDefine.Frame frame = new ImplSkillDefine.Frame();
                frame.frame = reader.getInt(i, nX++, 0);
                frame.sndid = reader.getStr(i, nX++);
                if (!string.IsNullOrEmpty(frame.sndid))
                {
                    impl.frames.Add(frame);
                }
            }
            impl.frames.Capacity = impl.frames.Count;
            // Sorted by frame so that PlayAniSnd can walk them in order.
            impl.frames.Sort(SortFrames);

            // A row with neither frame sounds nor a hit sound registers no keys.
            if (impl.frames.Count != 0 || !string.IsNullOrEmpty(impl.hitsnd))
            {
                foreach (string key in keys)
                {
                    string[] myKeys = key.Split('|');
                    // A bare skill id registers stages 1 to 3, so "s" gives "s|1", "s|2" and
                    // "s|3"; "s|2" registers only that key, and keys with more '|' parts are
                    // ignored. A repeated key is logged, and the first row keeps it.
                    if (myKeys.Length == 1)
                    {
                        for (int startIndex = 1; startIndex < 4; startIndex++)
                        {
                            string myKey = key + "|" + startIndex;
                            if (!m_manage.ContainsKey(myKey))
                                m_manage.Add(myKey, impl);
                            else
                                Debuger.LogError("技能声音id重复 id=" + myKey);
                        }
                    }
                    else if (myKeys.Length == 2)
                    {
                        if (!m_manage.ContainsKey(key))
                            m_manage.Add(key, impl);
                        else
                            Debuger.LogError("技能声音id重复 id=" + key);
                    }
                }
            }

        }

    }

    int SortFrames(ImplSkillDefine.Frame a, ImplSkillDefine.Frame b)
    {
        return a.frame - b.frame;
    }
}
