/*
 * Loads talk.csv into a static table of dialogue lines keyed by id and looks them up by id; Init
 * must run before Get, and a second call reloads the table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Csv;
public class TalkTable
{

    #region  talk info
    private static Dictionary<string, TalkInfo> TalkInfoDic = new Dictionary<string, TalkInfo>();
    public class TalkInfo
    {
        public string id;
        public int talkType;
        public string roleId;
        public string name;
        public string changeCam;
        public string type;
        public string pos;
        public Vector3 offPos = Vector3.zero;
        public string content;

        public string sndId;
        public int sndTrigerType;
        public float sndDelayTime;
        public int posIndex;

    }
    #endregion
    /// <summary>
    /// Columns are read in order: id, talk type, role id, name, camera change, type, position,
    /// content, sound id, sound trigger type and sound delay. Rows with an empty id, a repeated id
    /// or an empty role id are logged and skipped, so the first row with an id wins.
    /// </summary>
    public static void Init()
    {
        TalkInfoDic.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/story/talk.csv", ',', false, true);
        int x = 0;
        for (int row = 0; row < reader.getYCount(); row++)
        {
            x = 0;
            string id = reader.getStr(row, x++);
            if (string.IsNullOrEmpty(id))
            {
                Debuger.LogError("对话id不能为空！");
                continue;
            }
            if(TalkInfoDic.ContainsKey(id))
            {
                Debuger.LogError(string.Format("talk.csv id:{0} repeat", id));
                continue;
            }

            TalkInfo info = new TalkInfo();
            info.id = id;
            info.talkType = reader.getInt(row, x++,-1);
            info.roleId = reader.getStr(row, x++);
            if (string.IsNullOrEmpty(info.roleId))
            {
                Debuger.LogError("TalkTable 头像id不能为空， 对话id=" + id);
                continue;
            }
            info.name = reader.getStr(row, x++);
            info.changeCam = reader.getStr(row, x++);
            info.type = reader.getStr(row, x++);
            // An empty type or position is logged, but the row is kept with "0" filled in.
            if (string.IsNullOrEmpty(info.type))
            {
                info.type = "0";
                Debuger.LogError("TalkTable 类型有错 对话id=" + id);
            }
            info.pos = reader.getStr(row, x++);
            if (string.IsNullOrEmpty(info.pos))
            {
                info.pos = "0";
                Debuger.LogError("TalkTable 位置有错 对话id=" + id);
            }
            // Position reads as index|x|y. The first part sets posIndex, and a missing or
            // unparsable x or y stays 0, so "1|20|-5" gives offPos (20, -5, 0) and "0" gives a
            // zero offset.
            string[] posArr = info.pos.Split('|');
            info.offPos = Vector3.zero;
            if (posArr.Length >= 1)
                info.posIndex = Util.IntParse(posArr[0], 2);
            float x1 = 0;
            float y1 = 0;
            if (posArr.Length >= 2)
                float.TryParse(posArr[1], out x1);
            if (posArr.Length >= 3)
                float.TryParse(posArr[2], out y1);
            info.offPos = new Vector3(x1, y1, 0);

            info.content = reader.getStr(row, x++);
            info.sndId = reader.getStr(row, x++);
            info.sndTrigerType = reader.getInt(row, x++,0);
            info.sndDelayTime = reader.getFloat(row, x++,0);

            TalkInfoDic.Add(id, info);
        }
    }

    /// <summary>
    /// Returns null for an id not in the table.
    /// </summary>
    public static TalkInfo Get(string id)
    {
        TalkInfo info = null;
        if(TalkInfoDic.TryGetValue(id, out info))
        {
            return info;
        }
        return info;
    }

}
