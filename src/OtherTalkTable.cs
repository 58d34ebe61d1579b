/*
 * Loads otherTalk.csv into static lookup tables of talk entries and returns trigger-plot entries
 * by id. Init must run before GetTriggerPlot, because the tables start empty and each Init clears
 * and refills all five. Each row becomes an OtherTalkInfo, and its type decides which table it
 * goes into. Npc rows are grouped into lists by roleId, while every other handled type is keyed
 * uniquely by the row's own id.
 */
using System;
using System.Collections.Generic;

using Csv;

public class OtherTalkTable
{
    /// <summary>
    /// The numeric values match the table's type column. A row whose number is outside 1 to 5 is
    /// still cast, but it matches no case in Init and is dropped without a log.
    /// </summary>
    public enum OtherTalkType
    {
        npc = 1,  // npc自身的 
        boss = 2,   // boss 通过怪物ID索引的
        AnimeBoss = 3,
        monster = 4,
        triggerPlot = 5,
    }
    public class OtherTalkInfo
    {
        public string id;
        public OtherTalkType type;
        /// <summary>
        /// Filled by splitting one cell on ';'. For example, "a;b" gives two entries, and an empty
        /// cell gives a single empty string.
        /// </summary>
        public List<string> list;
        public string roomId;
        public string roleId; //discription="唯一查找的key, 如果是摧毁 地图内所有该英雄的谈话会被关闭"

        private bool isCanReplay;
        /// <summary>
        /// While the plot debug switch is set, it overrides the stored flag, so every entry reads
        /// as replayable.
        /// </summary>
        public bool IsCanReplay { 
            get {
                if (ComGMTest.s_plotDebug)
		        {
			        return true;
		        }
                return isCanReplay;
            }
            set { isCanReplay = value; }
        } //discription="false不能重放，播放过就一直有，true每次进去地图都会触发播放
    }
    /// <summary>
    /// Keyed by roleId and holds all npc talks for that role in row order; the other four tables
    /// hold one entry per id.
    /// </summary>
    static Dictionary<string, List<OtherTalkInfo>> npcTalkInfoDic = new Dictionary<string, List<OtherTalkInfo>>();
    static Dictionary<string, OtherTalkInfo> bossTalkInfoDic = new Dictionary<string, OtherTalkInfo>();
    static Dictionary<string, OtherTalkInfo> animeBossTalkInfoDic = new Dictionary<string, OtherTalkInfo>();
    static Dictionary<string, OtherTalkInfo> monsterTalkInfoDic = new Dictionary<string, OtherTalkInfo>();
    static Dictionary<string, OtherTalkInfo> triggerPlotInfoDic = new Dictionary<string, OtherTalkInfo>();
    public static void Init()
    {
        npcTalkInfoDic.Clear();
        bossTalkInfoDic.Clear();
        animeBossTalkInfoDic.Clear();
        monsterTalkInfoDic.Clear();
        triggerPlotInfoDic.Clear();
        Csv.CsvReader cr = new Csv.CsvReader();
        cr.LoadURL("Data/Config/story/otherTalk.csv", ',', false, true);
        int colIndex = 0;

        // Columns are read in a fixed order: id, type, replay flag, semicolon list, room id, role
        // id.
        for (int i = 0; i < cr.getYCount(); i++)
        {
            colIndex = 0;
            string findKey = cr.getStr(i, colIndex++);
            if (string.IsNullOrEmpty(findKey))
                continue;
            OtherTalkInfo info = new OtherTalkInfo();
            info.id = findKey;
            int type = 0;
            // A type cell that is not an integer logs the row id and skips the row, so nothing
            // from that row is stored.
            bool isOk = int.TryParse(cr.getStr(i, colIndex++), out type);
            if (!isOk)
            {
                Debuger.LogError("配表问题：" + findKey + "类型转不了");
                continue;
            }
            info.type = (OtherTalkType)type;
            // Only a value of exactly 1 makes the entry replayable; 0, 2 or any other number gives
            // false. The third argument passes 1 as the fallback.
            int replayInt = cr.getInt(i, colIndex++, 1);
            info.IsCanReplay = replayInt == 1 ? true : false;
            string listStrs = cr.getStr(i, colIndex++);
            string[] tmpList = listStrs.Split(';');
            info.list = new List<string>(tmpList);
            info.roomId = cr.getStr(i, colIndex++);
            info.roleId = cr.getStr(i, colIndex++);
            Dictionary<string, OtherTalkInfo> tmpTalkDic = null;
            string talkIndex = null;
            switch (info.type)
            {
                case OtherTalkType.npc:
                    {
                        talkIndex = info.roleId;
                        List<OtherTalkInfo> tmpNpcTalkInfos;
                        // The first npc row for a role creates its list, and later rows for the
                        // same role append to it, so repeated rows are all kept here.
                        npcTalkInfoDic.TryGetValue(talkIndex, out tmpNpcTalkInfos);
                        if (tmpNpcTalkInfos != null)
                        {
                            tmpNpcTalkInfos.Add(info);
                        }
                        else
                        {
                            tmpNpcTalkInfos = new List<OtherTalkInfo>();
                            tmpNpcTalkInfos.Add(info);
                            npcTalkInfoDic.Add(talkIndex, tmpNpcTalkInfos);
                        }
                    }
                    
                    break;
                case OtherTalkType.boss:
                    {
                        tmpTalkDic = bossTalkInfoDic;
                        talkIndex = info.id;
                    }
                    break;
                case OtherTalkType.AnimeBoss:
                    {
                        tmpTalkDic = animeBossTalkInfoDic;
                        talkIndex = info.id;
                    }
					break;
                case OtherTalkType.monster:
                    {
                        tmpTalkDic = monsterTalkInfoDic;
                        talkIndex = info.id;
                    }
                    break;
                case OtherTalkType.triggerPlot:
                    {
                        tmpTalkDic = triggerPlotInfoDic;
                        talkIndex = info.id;
                    }
                    break;
            }
            // Only the four id-keyed types reach this point. When an id repeats, the first row
            // stays and later ones are only logged.
            if (tmpTalkDic != null && talkIndex !=null)
            {
                if (tmpTalkDic.ContainsKey(talkIndex))
                {
                    Debuger.LogError(string.Format("otherTalk.csv type:{0} key:{1}  repeat",info.type,talkIndex));
                }
                else
                {
                    tmpTalkDic.Add(talkIndex, info);
                }
                continue;
            }
        }
    }
    /// <summary>
    /// Returns null when no triggerPlot row has this id, which includes every call made before Init
    /// has run.
    /// </summary>
    public static OtherTalkInfo GetTriggerPlot(string p_id)
    {
        OtherTalkInfo ret = null;
        triggerPlotInfoDic.TryGetValue(p_id,out ret);
        return ret;
    }
}
