/*
 * Runs a guide step from a parameter of the form "type|guideId|time". Type 0 plays the guide at
 * once if it is still unfinished. Type 1 shows a guide mask tip for the given time, but only when
 * the current level has no record, has no stars, or the plot debug flag is set.
 */
using Csv;
using UnityEngine;

//引导 type|guidePara 0|guideId  1|guideId|time
public class AIActionGuide : AIActionBase
{
    public const string TYPE = "引导";
    int m_type;
    string m_guideId = string.Empty;
    string m_guidePara = string.Empty;
    public override bool Init(string para)
    {
        string[] ss = para.Split('|');
        if (ss.Length < 2)
        {
            Debuger.LogError("引导行为参数格式不正确，行为id:" + prototype.m_id);
            return false;
        }
        m_type = Csv.Util.IntParse(ss[0], -1);
        if (m_type != 0 && m_type != 1)
        {
            Debuger.LogError("引导行为参数不正确，行为id:" + prototype.m_id);
            return false;
        }
        m_guideId = ss[1];
        // Time defaults to "1" and is taken from the third field only for type 1; Action parses it
        // again and falls back to 1.
        m_guidePara = "1";
        if(m_type==1&&ss.Length>2)
        {
            m_guidePara = ss[2];
        }
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (m_type == 0)
        {
            //已经引导完成的，不再引导
            if (UIGuideCheckFinish.IsUnfinishGuide(m_guideId))
            {
                UIGuideMgr.PlayGuideImmidiately(m_guideId);
            }
        }
        else if (m_type == 1)
        {
            Room room=MainThread.instance.roomManager.GetCurrentRoom();
            BattleRecord.Record record=GameData.instance.summoner.battleRecord.GetRecord(room.mMapLevelInfo.levelId);
            if (record == null || record.star <= 0||ComGMTest.s_plotDebug)
            {
                int time = Csv.Util.IntParse(m_guidePara, 1);
                HudManager.ShowGuideMaskTips(m_guideId, time, -1);
            }
        }
        return true;
    }
}
