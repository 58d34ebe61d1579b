using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walking paths of the scenes' decorations (PatrolBehaviour), by level id and path id, from
/// Data/Config/ScenePath.csv: level id, path id, way points ("x,y,z" separated by ';'), in that
/// order.
/// </summary>
public static class ScenePathConfig
{
    static Dictionary<string, Vector3[]> sPaths = new Dictionary<string, Vector3[]>();

    static string Key(string levelId, string pathId)
    {
        return levelId + ":" + pathId;
    }

    public static void init()
    {
        sPaths.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/ScenePath.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int tab = 0;
            string levelId = reader.getStr(y, tab++);
            string pathId = reader.getStr(y, tab++);
            List<string> points = StringUtils.ParseStrList(reader.getStr(y, tab++), ';');
            if (string.IsNullOrEmpty(levelId) || string.IsNullOrEmpty(pathId))
            {
                continue;
            }
            Vector3[] way = new Vector3[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                way[i] = StringUtils.ParseVector(points[i], ',');
            }
            sPaths[Key(levelId, pathId)] = way;
        }
    }

    /// <summary>
    /// The way points, null when the level has no such path.
    /// </summary>
    public static Vector3[] Get(string levelId, string pathId)
    {
        Vector3[] way;
        return sPaths.TryGetValue(Key(levelId, pathId), out way) ? way : null;
    }
}
