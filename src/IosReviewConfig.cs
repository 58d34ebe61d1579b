/*
 * Loads each row of Data/Config/IosScore.csv into a static dictionary keyed by row id, and Get
 * looks rows up for the review prompt. Init has to run before Get. Init clears the dictionary
 * first, so calling it again rebuilds it from the file.
 */
using System.Collections.Generic;
using UnityEngine;
using Csv;

public class IosReviewConfigLoad
{
    public static Dictionary<int, IosReviewConfig> iosReviewConfigDic = new Dictionary<int, IosReviewConfig>();

    public static void Init()
    {
        iosReviewConfigDic.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/IosScore.csv", ',', false, true);
        for (int row = 0; row < reader.getYCount(); row++)
        {
            int col = 0;
            IosReviewConfig config = new IosReviewConfig();
            config.id = reader.getInt(row, col++, 0);
            config.des = reader.getStr(row, col++);
            // Columns are read by position only. The three columns between the description and the
            // review type are skipped, so reordering the CSV shifts every later field.
            col += 3;
            config.reviewType = (IosReviewConfig.ReviewType)reader.getInt(row, col++, 0);
            config.reviewText = reader.getStr(row, col++);
            // Dictionary.Add throws on a repeated key, so each id in the file must be unique.
            iosReviewConfigDic.Add(config.id, config);
        }
    }

    public static IosReviewConfig Get(int id)
    {
        IosReviewConfig config = null;
        if (!iosReviewConfigDic.TryGetValue(id, out config))
        {
            // Logs the missing id and returns null.
            Debuger.LogError("IosScore.csv没有配置id为" + id + "的数据");
        }
        return config;
    }
}

public class IosReviewConfig
{
    public int id;
    public string des;
    public ReviewType reviewType;
    public string reviewText;

    /// <summary>
    /// Cast from the integer column: 0 is none, 1 is hero and 2 is SpiritGirl.
    /// </summary>
    public enum ReviewType
    {
        none,
        hero,
        SpiritGirl,
    }
}
