/*
 * Loads ranking-board definitions from a CSV into a static dictionary keyed by type id and serves
 * lookups from it. Init must run before GetRankingData. Init clears the dictionary first, so
 * calling it again reloads rather than appends. Each CSV row is read column by column into one
 * RankingType.
 */
using System.Collections.Generic;

public class GameRankingConfig
{
    public class RankingType
    {
        public int m_typeId;
        public string m_rankingName;
        public string m_rankNameLabel;
        public string m_rankContent;
        public string m_rankInfoLabel;
        public string m_myRankLabel;
        public string m_myRankContent;
        public int m_maxRankNum;
        public int m_maxRankPageCnt;
        public int m_rankingPos; //排序需要
        public string m_rankingIcon;

        public RankingType()
        {
            m_typeId = 0;
            m_rankingName = string.Empty;
            m_rankNameLabel = string.Empty;
            m_rankContent = string.Empty;
            m_rankInfoLabel = string.Empty;
            m_myRankLabel = string.Empty;
            m_myRankContent = string.Empty;
            // These defaults apply when a RankingType is built directly; Init passes the same 200
            // and 20 as fallbacks when reading a row.
            m_maxRankNum = 200;
            m_maxRankPageCnt = 20;
        }
    }

    static Dictionary<int, RankingType> s_rankTypeList = new Dictionary<int, RankingType>();

    public static RankingType GetRankingData(int id)
    {
        RankingType rankingType = null;
        if (s_rankTypeList.TryGetValue(id, out rankingType))
        {
            return rankingType;
        }
        // An unknown id is logged and yields null, so callers must check the result.
        Debuger.LogError("没有定义此排行榜类型：" + id);
        return null;
    }

    //初始化获取排行榜类型数据
    public static void Init()
    {
        int j = 0;
        Csv.CsvReader csv = new Csv.CsvReader();
        csv.LoadURL("Data/Config/gameRanking/gameRanking.csv", ',', false, true);

        s_rankTypeList.Clear();
        for (int i = 0; i < csv.getYCount(); i++)
        {
            // j is the column cursor for the row, and every j++ moves one column right. The field
            // order below must therefore match the CSV column order: id, six text columns, three
            // numbers, then the icon.
            j = 0;
            int typeId = csv.getInt(i, j++, 1);

            // When ids repeat, the first row wins and later rows with that id are logged and
            // skipped.
            if (s_rankTypeList.ContainsKey(typeId))
            {
                Debuger.LogError(string.Format("gameRanking排行榜类型有重复，id:{0}", typeId));
                continue;
            }

            RankingType rankingType = new RankingType();
            rankingType.m_typeId = typeId;
            rankingType.m_rankingName = csv.getStr(i, j++);
            rankingType.m_rankNameLabel = csv.getStr(i, j++);
            rankingType.m_rankContent = csv.getStr(i, j++);
            rankingType.m_rankInfoLabel = csv.getStr(i, j++);
            rankingType.m_myRankLabel = csv.getStr(i, j++);
            rankingType.m_myRankContent = csv.getStr(i, j++);
            rankingType.m_maxRankNum = csv.getInt(i, j++, 200);
            rankingType.m_maxRankPageCnt = csv.getInt(i, j++, 20);
            // typeId is passed as the fallback here, so a row with no position value sorts by its
            // own id.
            rankingType.m_rankingPos = csv.getInt(i, j++, typeId);
            rankingType.m_rankingIcon = csv.getStr(i, j++);

            s_rankTypeList.Add(typeId, rankingType);
        }
    }

}
