/*
 * Loads per-role QTE settings from a CSV into a dictionary keyed by role id, and hands out Info
 * views for the role of the current battle player. IsLoadOver reports true once InitQteConfig has
 * read every row.
 */
using Csv;
using PackTool;
using System.Collections.Generic;
using UnityEngine;
public class QteConfig
{
    public class ImplInfo
    {
        /// <summary>
        /// 角色id
        /// </summary>
        public string roleid;
        /// <summary>
        /// qteid
        /// </summary>
        public List<string> qteid = new List<string>();
        /// <summary>
        /// qte01
        /// </summary>
        public string snd01;
        /// <summary>
        /// qte02
        /// </summary>
        public string snd02;
        /// <summary>
        /// 声音延迟时间
        /// </summary>
        public float sndDelayTime;
    }

    /// <summary>
    /// Returned to callers; its qteid is the same list object as the stored row's, not a copy.
    /// </summary>
    public class Info
    {
        public List<string> qteid = new List<string>();

        public string roleid;
        public string snd01;
        public string snd02;
        public float sndDelayTime;
        /// <summary>
        /// The int Random.Range excludes the upper bound, so any index is valid; stored rows always
        /// have at least one id.
        /// </summary>
        public string GetRand()
        {
            return qteid[Random.Range(0, qteid.Count)];
        }
    }

    bool m_qteLoadOver = false;
    public Dictionary<string, ImplInfo> m_config = new Dictionary<string, ImplInfo>();

    public QteConfig()
    {
    }
    public bool IsLoadOver()
    {
        return m_qteLoadOver;
    }
   
    //读取配置
    public void InitQteConfig()
    {
        m_config.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/qte.csv", ',', false, true);
        int dex = 0;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            ImplInfo info = new ImplInfo();
            // Column 0 is skipped; columns 1 to 5 are role id, QTE id list, snd01, snd02 and
            // delay.
            dex = 1;
            info.roleid = reader.getStr(y, dex++);
            // The id cell is split on commas and empty pieces are dropped, so "a,,b," gives [a,
            // b].
            var tmp = reader.getStr(y, dex++).Split(',');
            info.qteid = new List<string>();
            foreach (var tmpId in tmp)
            {
                if (!string.IsNullOrEmpty(tmpId))
                {
                    info.qteid.Add(tmpId);
                }
            }
            info.snd01 = reader.getStr(y, dex++);
            info.snd02 = reader.getStr(y, dex++);
            info.sndDelayTime = Csv.Util.FloatParse(reader.getStr(y, dex++), 0);

            // Rows with no QTE ids are not stored; Dictionary.Add throws if two stored rows share
            // a role id.
            if (info.qteid.Count > 0)
            {
                m_config.Add(info.roleid, info);
            }
        }

        m_qteLoadOver = true;
    }

    /// <summary>
    /// The result depends only on the battle player's role id; it returns null and logs an error
    /// when there is no player or no row for it.
    /// </summary>
    public Info GetAniInfo(string enemyId)
    {
        if (MainThread.instance.roleManager.battlePlayer ==null)
        {
            Debuger.LogError("没有找到使用QTE的主角对象！");
            return null;
        }

        var roleId = MainThread.instance.roleManager.battlePlayer.prototype.id;
        ImplInfo info;
        if (m_config.TryGetValue(roleId, out info))
        {
            // Builds a new Info each call but shares the stored id list.
            return new Info { qteid = info.qteid, roleid = info.roleid ,snd01=info.snd01,snd02=info.snd02,sndDelayTime=info.sndDelayTime };
        }
        else
        {
            Debuger.LogError("配置表没有QTE的主角对象，角色id:" + roleId);
        }
        return null;
    }
}
