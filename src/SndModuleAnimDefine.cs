/*
 * Loads the sound schedule for each model animation from a CSV and hands it out by model and
 * animation name. Each row holds a model id, an animation name and then frame and sound-id pairs.
 * Init keeps the pairs that have a sound, sorts them by frame and stores them under the two names
 * joined together, and GetAnimSndPlayer rebuilds that joined key for lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

public class SndModuleAnimDefine
{
    public class ModuleAnimSndInfo
    {
        public string m_moduleId;
        public string m_animName;
        public List<SndAnimFrame> m_frames = new List<SndAnimFrame>();
    }

    public class SndAnimFrame
    {
        public int m_frame;
        public string m_sndId;
    }

    Dictionary<string, ModuleAnimSndInfo> m_moduleAnimSndDict = new Dictionary<string, ModuleAnimSndInfo>();

    public ModuleAnimSndInfo GetAnimSndPlayer(string moduleId, string animName)
    {
        string key = moduleId + animName;
        ModuleAnimSndInfo info;
        if (m_moduleAnimSndDict.TryGetValue(key, out info))
        {
            return info;
        }
        return null;
    }

    public void Init()
    {
        m_moduleAnimSndDict.Clear();
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/Snd/moduleAnimSndDefine.csv", ',', false, true);
        int j = 0;
        for (int i = 0; i < csvReader.getYCount(); ++i)
        {
            j = 0;
            string moduleId = csvReader.getStr(i, j++);
            string animName = csvReader.getStr(i, j++);
            string key = moduleId + animName;
            // A repeated model and animation pair is logged and skipped, so the first row wins.
            if (m_moduleAnimSndDict.ContainsKey(key))
            {
                Debuger.LogError(string.Format("moduleAnimSndDefine.csv重复定义了模型：{0},动作：{1}的声音", moduleId, animName));
                continue;
            }

            ModuleAnimSndInfo info = new ModuleAnimSndInfo();
            info.m_moduleId = moduleId;
            info.m_animName = animName;

            // Pairs are read two cells at a time until the row ends, and a blank sound id drops
            // its pair.
            while (j < csvReader.getXCount(i))
            {
                int frame = csvReader.getInt(i, j++);
                string sndId = csvReader.getStr(i, j++);
                if (!string.IsNullOrEmpty(sndId))
                {
                    SndAnimFrame animFrame = new SndAnimFrame();
                    animFrame.m_frame = frame;
                    animFrame.m_sndId = sndId;
                
                    info.m_frames.Add(animFrame);
                }
            }

            if (info.m_frames.Count > 0)
            {
                // Ascending frame order lets ModuleAnimSndPlayer walk the entries with a single
                // moving index. Rows without any sound are logged and not stored, so lookups for
                // them return null.
                info.m_frames.Sort(SortFrames);

                m_moduleAnimSndDict.Add(key, info);
            }
            else
            {
                Debuger.LogError(string.Format("moduleAnimSndDefine.csv的模型：{0},动作：{1}没有定义声音", moduleId, animName));
            }
        }
    }

    int SortFrames(SndAnimFrame a, SndAnimFrame b)
    {
        return a.m_frame - b.m_frame;
    }


}
