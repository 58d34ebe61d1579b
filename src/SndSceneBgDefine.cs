/*
 * Maps scene sound keys to sound ids from a CSV. It then starts the resolved background and
 * ambience through SndManage's default-sound setters.
 */
using System.Collections.Generic;
using Csv;

public class SndSceneBgDefine
{
    public struct SceneBgSndInfo
    {
        public string bgSndID;
        public string sndID;
        public string text;
    }

    static Dictionary<string, SceneBgSndInfo> s_sceneBgSndDict = new Dictionary<string, SceneBgSndInfo>();

    public static void Init()
    {
        s_sceneBgSndDict.Clear();
        CsvReader csvReader = new CsvReader();
        // Columns are key, text and sound id. Dictionary.Add throws on a repeated key.
        csvReader.LoadURL("Data/Config/Snd/SceneSndDefine.csv", ',', false, true);

        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            SceneBgSndInfo info = new SceneBgSndInfo();
            int k = 0;
            info.bgSndID = csvReader.getStr(i, k++);
            info.text = csvReader.getStr(i, k++);
            info.sndID = csvReader.getStr(i, k++);
            s_sceneBgSndDict.Add(info.bgSndID, info);
        }
    }

    /// <summary>
    /// 因为存在bossbg还有其他状态的问题，为了方便，同时放置两个bg
    /// </summary>
    public static void PlaySceneBgSnd(string bgSndID, string ambSndID)
    {
        // Both arguments are keys into the same table. An unknown background key falls back to
        // battle_normal and an empty one stops the background. An unknown ambience key leaves
        // ambience unchanged and an empty one stops it.
        if (!string.IsNullOrEmpty(bgSndID))
        {
            SceneBgSndInfo info;
            if (s_sceneBgSndDict.TryGetValue(bgSndID, out info))
            {
                SndManage.SetBGDefaultSnd(info.sndID);
            }
            else
            {
                SndManage.SetBGDefaultSnd("battle_normal"); 
            }
        }
        else
        {
            SndManage.SetBGDefaultSnd(null);
        }

        if (!string.IsNullOrEmpty(ambSndID))
        {
            SceneBgSndInfo info;
            if (s_sceneBgSndDict.TryGetValue(ambSndID, out info))
            {
                SndManage.SetAmbDefaultSnd(info.sndID);
            }
        }
        else
        {
            SndManage.SetAmbDefaultSnd(null);
        }
    }
}
