/*
 * Loads two one-column CSV tables into static page dictionaries and returns page text by page
 * number. Init must run before any lookup: it clears both dictionaries and both page counters,
 * then refills them. In the agreement table, row 0 is not a page; it holds the edition string
 * stored in m_nowEditionId, so pages are keyed 1 to rows-1. In the privacy table, every row is a
 * page, keyed row+1. ReExplain and RePrivacyExplain wrap the Get methods and return an empty
 * string instead of null for a missing page.
 */
using System.Collections.Generic;

public class AgreementData
{
    public static string m_nowEditionId;

    public class UseraAgreement
    {
        public int m_id;
        public string m_des;
    }

    private static Dictionary<int, UseraAgreement> m_dic = new Dictionary<int, UseraAgreement>();
    /// <summary>
    /// Counts the agreement pages added by Init. With a file of 4 rows it becomes 3, matching keys
    /// 1 to 3.
    /// </summary>
    public static int m_allPage = 0;


    public class PrivacyPrivacyPolicy
    {
        public int id;
        public string des;
    }

    private static Dictionary<int, PrivacyPrivacyPolicy> m_privacyDic = new Dictionary<int, PrivacyPrivacyPolicy>();
    public static int m_allPrivacyPage = 0;

    public static void Init()
    {
        {
            m_dic.Clear();
            m_allPage = 0;
            Csv.CsvReader csvReader = new Csv.CsvReader();
            csvReader.LoadURL("Data/Config/UserAgre.csv");
            //取得内容
            UseraAgreement itemData;
            int j = 0;
            for (int i = 0; i < csvReader.getYCount(); i++)
            {
                j = 0;
                // Row 0 is read only as the edition id and never becomes a page, so agreement page
                // keys start at 1.
                if (i == 0)
                {
                    m_nowEditionId = csvReader.getStr(i, j);
                }
                else
                {
                    itemData = new UseraAgreement();

                    //内容填入
                    itemData.m_id = i;
                    itemData.m_des = csvReader.getStr(i, j);

                    // The counter rises only when a new key is added, which keeps m_allPage equal
                    // to m_dic.Count after Init.
                    if (!m_dic.ContainsKey(itemData.m_id))
                    {
                        ++m_allPage;
                        m_dic.Add(itemData.m_id, itemData);
                    }
                }
            }
        }

        {
            m_privacyDic.Clear();
            m_allPrivacyPage = 0;
            Csv.CsvReader csvReader = new Csv.CsvReader();
            csvReader.LoadURL("Data/Config/UsedPri.csv");
            //取得内容
            PrivacyPrivacyPolicy itemData;
            int j = 0;
            for (int i = 0; i < csvReader.getYCount(); i++)
            {
                j = 0;
                itemData = new PrivacyPrivacyPolicy();

                //内容填入
                itemData.id = i + 1;
                itemData.des = csvReader.getStr(i, j);

                if (!m_privacyDic.ContainsKey(itemData.id))
                {
                    ++m_allPrivacyPage;
                    m_privacyDic.Add(itemData.id, itemData);
                }
            }
        }
    }
    
    public static UseraAgreement GetAgreementInfo(int pageId)
    {
        UseraAgreement info = new UseraAgreement();
        // TryGetValue sets info to null on a miss, so the object created above is replaced in both
        // outcomes.
        if (m_dic.TryGetValue(pageId, out info))
        {
            return info;
        }

        return null;
    }

    public static PrivacyPrivacyPolicy GetPrivacyInfo(int pageId)
    {
        PrivacyPrivacyPolicy info = new PrivacyPrivacyPolicy();
        if (m_privacyDic.TryGetValue(pageId, out info))
        {
            return info;
        }

        return null;
    }
	
		public static string ReExplain(int pageId)
    {
        string info = string.Empty;
        UseraAgreement data = GetAgreementInfo(pageId);

        if (data != null)
        {
            return data.m_des;
        }
        return info;
    }

    public static string RePrivacyExplain(int pageId)
	{
        string info = string.Empty;
        PrivacyPrivacyPolicy data = GetPrivacyInfo(pageId);

        if (data != null)
        {
            return data.des;
        }
        return info;
    }
}
