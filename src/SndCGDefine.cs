/*
 * Loads a static table from cgSndDefine.csv that maps a CG name to its sound id, a start delay and
 * two stop flags. Init clears the table and reloads it. GetSndId is a plain lookup that returns
 * null when the name is absent.
 */
using System.Collections.Generic;
using Csv;

public class SndCGDefine
{
    public class Info
    {
        public string sndid;
        public float delay;
        public bool stopBg;
        public bool stopAmb;
    }
    private static Dictionary<string, Info> m_manage = new Dictionary<string, Info>();
    public static void Init()
    {
        m_manage.Clear();
        CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/Snd/cgSndDefine.csv", ',', false, true);
        // Columns are read in order: key, sound id, delay, stop-background flag and stop-ambient
        // flag.
        for (int i = 0; i < csv.getYCount(); i++)
        {
            int j = 0;
            string key = csv.getStr(i, j++);
            Info info = new Info();
            info.sndid = csv.getStr(i, j++);
            // A delay cell that does not parse as a float becomes 0.
            if (!float.TryParse(csv.getStr(i, j++), out info.delay))
            {
                info.delay = 0;
            }
            info.stopBg = false;
            string str = csv.getStr(i, j++);
            // Only the exact text "1" sets a flag. Any other text, including "true", leaves it
            // false.
            if (str == "1")
            {
                info.stopBg = true;
            }
            info.stopAmb = false;
            str = csv.getStr(i, j++);
            if (str == "1")
            {
                info.stopAmb = true;
            }
            // Dictionary.Add throws on a repeated key, which ends the loop at that row.
            m_manage.Add(key, info);
        }
    }

    public static Info GetSndId(string cgname)
    {
        Info info = null;
        m_manage.TryGetValue(cgname, out info);
        return info;
    }
}
