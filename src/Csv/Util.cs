using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Globalization;

namespace Csv
{
    public class Util
    {
        //==================Parse
        public static int Parse(string v, int def)
        {
            int value = 0;
            if (int.TryParse(v, out value))
            {
                return value;
            }
            Debuger.LogError("int.TryParse Error! str : " + v);
            return def;
        }
        public static int IntParse(string v, int def = 0)
        {
            return Parse(v, def);
        }

        public static float Parse(string v, float def)
        {
            if(string.IsNullOrEmpty(v))
            {
                return def;
            }
            float value = 0;
            if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            Debuger.LogError("float.TryParse Error! str : " + v);
            return def;
        }
        public static float FloatParse(string v, float def = 0f)
        {
            return Parse(v, def);
        }
        //==================
        public static bool Split(string src, List<string> vsField, char compart, StringBuilder sb = null)
        {
            vsField.Clear();
            int len = src.Length;
            if (len == 0)
                return false;
            if (sb == null)
                sb = new StringBuilder();
            else
                sb.Length = 0;
            bool isIn = false;
            for (int i = 0; i < len; i++)
            {

                if (!isIn)
                {
                    if (src[i] == compart)
                    {                        
                        vsField.Add(sb.ToString());
                        sb.Length = 0;
                    }
                    else if (src[i] == '\"')
                        isIn = true;
                    else
                        sb.Append(src[i]);
                }
                else
                {
                    if (src[i] == '\"')
                    {
                        if (i + 1 < len && src[i + 1] == '\"')
                        {
                            sb.Append('\"');
                            i++;
                        }
                        else
                            isIn = false;
                    }
                    else
                        sb.Append(src[i]);
                }
            }
            if (sb.Length > 0 || src[len - 1] == compart)
            {
                 vsField.Add(sb.ToString());
            }
               
            sb.Length = 0;

            return true;
        }

        public static byte[] ToByte(ref string s)
        {
           return Encoding.GetEncoding("gb2312").GetBytes(s);
        }

        public static string Write(List<List<string>> dataList,char compart)
        {
            StringBuilder sb = new StringBuilder();
            List<string> vlist;
            for (int i = 0; i < dataList.Count; i++ )
            {
                vlist = dataList[i];

                if (vlist.Count >= 1)
                    sb.Append(vlist[0] );
                for(int j = 1;j<vlist.Count;j++)
                {
                    sb.Append( compart);
                    sb.Append(vlist[j] );
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        public static string WriteHandelCompart(List<List<string>> dataList)
        {
            StringBuilder sb = new StringBuilder();
            List<string> vlist;
            for (int i = 0; i < dataList.Count; i++)
            {
                vlist = dataList[i];

                if (vlist.Count >= 1 && vlist[0] != null)
                    sb.Append(  HandelCompart(vlist[0] ));
                for (int j = 1; j < vlist.Count; j++)
                {
                    sb.Append(',');
                    if (vlist[j] != null)
                    {
                        sb.Append(  HandelCompart(vlist[j] ));
                    }
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        static string HandelCompart(string str)
        {
            str = str.Replace("\n", "\\n");
            str = str.Replace("\r", "\\r");
            if(str.Contains(",") || str.Contains("\""))
            {
                return "\"" + str.Replace("\"", "\"\"") + "\"";
            }
            return str;
        }

       
        #if UNITY_EDITOR
        public class TimeCheck
        {
            Stopwatch watch = new Stopwatch();
            double totalTime;
            public void Reset()
            {
                watch.Reset();
                totalTime = 0;
            }

            public void Start()
            {
                watch.Start();
            }
            public void Stop()
            {
                watch.Stop();
                totalTime += watch.Elapsed.TotalMilliseconds;
            }

            public void Print(string tips)
            {
                Debuger.Log(string.Format(tips + ": {0}", totalTime));
            }

        }
        #endif
    }
}
