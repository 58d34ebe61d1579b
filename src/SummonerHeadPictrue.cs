/*
 * Loads head-picture names from a CSV keyed by id and serves them by id, at random, or as an
 * id-to-name map. Load must run before the getters. It clears both collections first, so a reload
 * replaces the data rather than appending to it. m_headIdList keeps file order, so the first row
 * can serve as the default.
 */
using System.Collections.Generic;

public class SummonerHeadPictrue
{
    public enum PictureSizeType { VeryLittle = 1 } // the index GetHeadPictureName takes for the small head of lists and records
    private static Dictionary<string, string[]> m_list = new Dictionary<string, string[]>();
    private static List<string> m_headIdList = new List<string>();
    public static void Load()
    {
        m_list.Clear();
        m_headIdList.Clear();
        Csv.CsvReader cr = new Csv.CsvReader();
        cr.LoadURL("Data/Config/role/headPicture.csv", ',', false, true);

        int i = 0;
        for (int row = 0; row < cr.getYCount(); row++)
        {
            i = 0;
            string id = cr.getStr(row, i++);
            string title = cr.getStr(row, i++);

            string icon = string.Empty;
            // Both slots hold the same title, so index 0 and index 1 (VeryLittle) return the same
            // name.
            string[] titles = new string[2];
            titles[0] = title;
            titles[1] = title;
            
            m_headIdList.Add(id);
            m_list.Add(id, titles);
        }
    }

    public static Dictionary<string, string> allHeadPicture
    {
        get 
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (var item in m_list)
            {
                // Every read builds a new dictionary from slot 0 of each entry.
                dict.Add(item.Key, item.Value[0]);   
            }
            return dict;
        }
    }

    public static string GetRandomHeadName()
    {
        if (m_headIdList.Count == 0)
        {
            return null;
        }

        // Range with int arguments excludes the upper bound, so it picks an index from 0 to
        // Count-1.
        string id = m_headIdList[UnityEngine.Random.Range(0, m_headIdList.Count)];
        return m_list[id][0];
    }

    public static string GetHeadPictureName(string id, int index = 0)
    {
        string[] ss = null;
        if (id == null || !m_list.TryGetValue(id, out ss))
        {
            if (m_headIdList.Count == 0)
            {
                return null;
            }
                
            Debuger.LogWarning("获得召唤师头像失败, 将会使用默认头像 id=" + id);
            // A null or unknown id falls back to the first loaded row, still using the requested
            // index. Since each array has two slots, index must be 0 or 1.
            ss = m_list[m_headIdList[0]];
            return ss[index];
        }
        return ss[index];
    }
}
