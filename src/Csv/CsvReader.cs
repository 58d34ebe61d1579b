/*
 * Loads delimited text tables into a list of rows of string cells and reads typed values back by
 * row and column, or by header name in CsvLoadKey. Every load path (URL, stream, bytes or text)
 * ends in LoadByChars, which splits the characters into lines while keeping line breaks inside
 * double quotes, drops lines starting with //, and hands each line to Util.Split. The nested Buf
 * class keeps one static byte stream, char buffer and row list that readers reuse between loads
 * until ReleaseFree drops them.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace Csv
{

    /// <summary>
    /// Adds lookup by column name: after a load, generateKey reads row 0 as the header, and the
    /// key-based getters turn a name into a column index before calling the index-based getters.
    /// The y argument still counts the header as row 0, so the first data row is y = 1.
    /// </summary>
    public class CsvLoadKey : CsvReader
    {
        /// <summary>
        /// Filled only by generateKey and never cleared, so a second generateKey on the same
        /// instance logs every name as repeated and keeps the earlier indexes.
        /// </summary>
        public Dictionary<string, int> KeyToIndexList = new Dictionary<string, int>();


        /// <summary>
        /// Must run after a load. Only the first column with a given name is mapped and later
        /// duplicates are logged, e.g. header id,name,id maps id to 0. With ignoreFirstLine false,
        /// a header written as //id,name loses its // and still becomes row 0.
        /// </summary>
        public void generateKey()
        {
            if (m_dataList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_dataList[0].Count; i++)
            {
                string key = m_dataList[0][i];
                if (KeyToIndexList.ContainsKey(key))
                {
                    Debuger.LogError(string.Format("Key:{0} Repeat!", key));
                    continue;
                }
                KeyToIndexList.Add(key, i);
            }
        }

        /// <summary>
        /// An unknown name yields an empty string, which the typed getters below treat as missing
        /// and answer with their default.
        /// </summary>
        public string getStr(string key, int y)
        {
            int index = -1;

            if (KeyToIndexList.TryGetValue(key, out index))
            {
                return getStr(y, index);
            }
            return string.Empty;
        }
        /// <summary>
        /// Unlike the index-based getInt, a value that fails to parse returns defValue without
        /// logging.
        /// </summary>
        public int getInt(string key, int y, int defValue)
        {
            string cost = getStr(key, y);

            if (string.IsNullOrEmpty(cost))
            {
                return defValue;
            }

            int value = 0;
            if (int.TryParse(cost, out value))
            {
                return value;
            }
            return defValue;
        }
        public ushort getUShort(string key, int y, ushort defValue)
        {
            string cost = getStr(key, y);

            if (string.IsNullOrEmpty(cost))
            {
                return defValue;
            }

            ushort value = 0;
            if (ushort.TryParse(cost, out value))
            {
                return value;
            }

            return defValue;
        }
        /// <summary>
        /// Parses with the invariant culture and allows group separators, so "1,234.5" reads as
        /// 1234.5 whatever the device locale.
        /// </summary>
        public float getFloat(string key, int y, float defValue)
        {
            string cost = getStr(key, y);

            if (string.IsNullOrEmpty(cost))
            {
                return defValue;
            }
            float value = 0;
            if (float.TryParse(cost, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defValue;
        }
        /// <summary>
        /// Any non-empty value is true unless its first character is '0', so "0.5" gives false and
        /// "false" gives true.
        /// </summary>
        public bool getBool(string key, int y, bool defValue)
        {
            string cost = getStr(key, y);

            if (string.IsNullOrEmpty(cost))
            {
                return defValue;
            }
            if (cost[0] == '0')
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Each inner list of m_dataList is one line's cells and rows may differ in length; getters
    /// return an empty string or the caller's default for a row or column past the end.
    /// </summary>
    public class CsvReader
    {
        /// <summary>
        /// When created by any load method but LoadByText this is the static list from Buf.GetList,
        /// so all such readers hold the same list object and a load without bAdd clears the rows
        /// the others see.
        /// </summary>
        protected List<List<string>> m_dataList;
        public CsvReader() { }
        /// <summary>
        /// Scratch builder shared by all readers; LoadByChars resets it, so one load must finish
        /// before another starts.
        /// </summary>
        static StringBuilder s_sb = null;
        ~CsvReader()
        {
            m_dataList = null;
        }
       
        /// <summary>
        /// Copies the whole stream into the shared Buf stream and closes the caller's stream before
        /// decoding. The returned array is the shared char buffer, valid only until the next load,
        /// and only its first lenght chars are text.
        /// </summary>
        static public char[] GetChars(Stream stream,out int lenght)
        {
            NetCore.BitStream bitStream = Buf.GetStream((int)stream.Length);
            PackTool.Utility.CopyStream(stream, bitStream);
            stream.Close();
            return GetChars(bitStream.Buffer, bitStream.WritePos, out lenght);           
        }
     
        /// <summary>
        /// The buffer holds at least inLenght chars and UTF-8 decoding yields at most one char per
        /// byte, so the text fits; lenght reports how many chars were written.
        /// </summary>
        static public char[] GetChars(byte[] bytes, int inLenght, out int lenght)
        {
            var reader = Buf.GetChar(inLenght);
            lenght = System.Text.Encoding.UTF8.GetChars(bytes, 0,inLenght, reader, 0);
            return reader;
        }
        /// <summary>
        /// Readers keep the list they already hold; the next load allocates fresh buffers and a new
        /// shared list.
        /// </summary>
        public static void ReleaseFree()
        {
            Buf.Free();
        }
        public void LoadURLDirect(string url, char compart)
        {
            if (m_dataList == null)
            {
                m_dataList = Buf.GetList();
                m_dataList.Clear();
            }
            var stream = PackTool.TextLoad.GetStream(url);

            if (stream == null)
            {
                m_dataList.Clear();
                return;
            }
            LoadStream(stream, compart, false, true);
        }
        /// <summary>
        /// With English selected, paths under Data/Config/ are redirected, e.g.
        /// Data/Config/item.csv becomes Data/Config_en/item.csv. A missing file empties the table
        /// unless bAdd is set, in which case existing rows stay.
        /// </summary>
        public void LoadURL(string url, char compart = ',', bool bAdd = false, bool ignoreFirstLine = true)
        {
            if (m_dataList == null)
            {
                m_dataList = Buf.GetList();
                m_dataList.Clear();
            }
            if(ComLanguage.instance.UseLanguage == ComLanguage.Language.EN  && url.StartsWith("Data/Config/"))
            {
                url = url.Replace("Data/Config/", "Data/Config_en/");
            }
           
            var stream = PackTool.TextLoad.GetText(url);

            if (stream == null)
            {
                if (!bAdd)
                {
                    m_dataList.Clear();
                }
                return;
            }

            LoadStream(stream, compart, bAdd, ignoreFirstLine);
        }
        public void LoadStream(Stream stream, char compart, bool bAdd = false, bool ignoreFirstLine = true)
        {
            if (m_dataList == null)
            {
                m_dataList = Buf.GetList();
                m_dataList.Clear();
            }
            int lenght;
            char[] reader = GetChars(stream,out lenght);
            LoadByChars(reader,lenght, compart, bAdd, ignoreFirstLine);
        }
        public void LoadByBytes(byte[] bufs, int lenght, char compart, bool bAdd = false, bool ignoreFirstLine = true)
        {
            if (m_dataList == null)
            {
                m_dataList = Buf.GetList();
                m_dataList.Clear();
            }
            int nLenght;
            char[] reader = GetChars(bufs, lenght, out nLenght);
            LoadByChars(reader, nLenght, compart, bAdd, ignoreFirstLine);
        }
        /// <summary>
        /// If this reader has no list yet, LoadByChars gives it a private one rather than the
        /// shared Buf list.
        /// </summary>
        public void LoadByText(string text, char compart, bool bAdd = false, bool ignoreFirstLine = true)
        {          
            LoadByChars(text.ToCharArray(), -1, compart, bAdd, ignoreFirstLine);
        }
        /// <summary>
        /// First pass turns chars into lines: a line ends at '\n' or '\r' unless an odd number of
        /// '"' has been seen since it began, so quoted cells may span lines. Only a non-empty
        /// builder is flushed, so empty lines vanish and \r\n counts as one break.
        /// </summary>
        private void LoadByChars(char[] reader,int lenght, char compart, bool bAdd = false, bool ignoreFirstLine = true)
        {
            if (reader == null)
                return;

            if (m_dataList == null)
            {
                m_dataList = new List<List<string>>();
            }
            if (!bAdd)
            {
                m_dataList.Clear();
            }

            // -1 comes from LoadByText; other callers pass a count because the shared buffer is
            // longer than its text.
            if (lenght == -1)
            {
                lenght = reader.Length;
            }
            List<string> moreStr = new List<string>();
            if (s_sb == null)
            {
                s_sb = new StringBuilder();
            }
            else
            {
                s_sb.Length = 0;
            }
            bool noComact = false;
                                         
               
                for (int index = 0; index < lenght; index++)
                {
                    if (reader[index] == '\n' || reader[index] == '\r')
                    {
                      
                        if (noComact == true)
                        {
                            s_sb.Append(reader[index]);
                        }
                        else
                        {
                            if (s_sb.Length > 0)
                            {
                                moreStr.Add(s_sb.ToString());
                                s_sb.Length = 0;
                            }
                        }
                    }
                    else if (reader[index] == '"')
                    {
                        // The quote itself stays in the line text; only the toggle decides where
                        // lines end.
                        s_sb.Append(reader[index]);
                        noComact = !noComact;
                    }
                    else
                        s_sb.Append(reader[index]);
                }
                //  没结尾是回车的
                if (s_sb.Length > 0)
                {
                    moreStr.Add(s_sb.ToString());
                }
                else
                {
                    s_sb.Length = 0;
                }
          
            // Second pass: lines starting with // are skipped, except that the first line, when
            // ignoreFirstLine is false, loses its // and is kept. A first line without // is kept
            // either way, so ignoreFirstLine only matters for a commented header.
            for (int i = 0; i < moreStr.Count; i++)
            {
                string str = moreStr[i];
                if (str.Length >= 2 && str[0] == '/' && str[1] == '/')
                {
                    if (i == 0 && !ignoreFirstLine)
                    {
                        str = str.Substring(2, str.Length - 2);
                    }
                    else
                    {
                        continue;
                    }
                }
                var strlist = new List<string>();
                m_dataList.Add(strlist);
                Util.Split(str, strlist, compart, s_sb);
            }

        }

       public int getXCount(int y)
        {
            if (m_dataList.Count <= y)
            {
                return 0;
            }
            return m_dataList[y].Count;
        }
        public int getYCount()
        {
            return m_dataList.Count;
        }
        public string getStr(int y, int x)
        {
            if (getYCount() > y && getXCount(y) > x)
            {
                return m_dataList[y][x];
            }
            return string.Empty;
        }
        /// <summary>
        /// Empty cells return defValue silently; non-empty cells that fail to parse, e.g. "12a",
        /// are logged and also return defValue.
        /// </summary>
        public int getInt(int y,int x,int defValue = 0)
        {
            string cost = getStr(y,x);

            if (cost.Length == 0)
            {
                return defValue;
            }
            
            int value = 0;
            if (int.TryParse(cost, out value))
            {
                return value;
            }
            Debuger.LogError("Error getInt:"+cost);
            return defValue;
        }
        public ushort getUShort(int y, int x, ushort defValue)
        {
            string cost = getStr(y, x);

            if (cost.Length == 0)
            {
                return defValue;
            }

            ushort value = 0;
            if (ushort.TryParse(cost, out value))
            {
                return value;
            }
            Debuger.LogError("Error getUShort:" + cost);
            return defValue;
        }
        public float getFloat(int y, int x, float defValue = 0f)
        {
            string cost = getStr(y, x);

            if (cost.Length == 0)
            {
                return defValue;
            }
            float value = 0;
            if (float.TryParse(cost, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            Debuger.LogError("Error getFloat:" + cost);
            return defValue;
        }
        public bool getBool(int y, int x, bool defValue = false)
        {
            string cost = getStr(y, x);

            if (cost.Length==0)
            {
                return defValue;
            }
            if(cost[0] == '0')
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A piece that fails to parse stays 0 and the whole text is logged, so "1|x|3" with '|'
        /// gives [1, 0, 3]; null or empty text gives an empty array.
        /// </summary>
        public static int[] TryInts(string text,char p)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new int[0];
            }
            string[] s = text.Split(p);
            int[] r =new int[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                if(!int.TryParse(s[i],out r[i]))
                {
                    Debuger.LogError("Ints Error! text:" + text);
                }
            }
            return r;

        }
        public static float[] TryFloats(string text, char p)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new float[0];
            }
            string[] s = text.Split(p);
            float[] r = new float[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                if (!float.TryParse(s[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out r[i]))
                {
                    Debuger.LogError("floats Error! text:" + text);
                }
            }
            return r;
        }
        /// <summary>
        /// Static pool behind all readers: each buffer is created once and handed out again on
        /// later loads until Free.
        /// </summary>
        internal class Buf
        {
            static char[] chars = null;
            static List<List<string>> strList = null;
            static NetCore.BitStream bufStream = null;
            /// <summary>
            /// Minimum pooled size, so small files share one allocation: a request of 1000 becomes
            /// 225280 while 300000 stays 300000.
            /// </summary>
            const int LENGHT = 225280; //  220k
            static int GetLenght(int lenght)
            {
                if (lenght < LENGHT)
                {
                    lenght = LENGHT;
                }
                return lenght;
            }
            static public NetCore.BitStream GetStream(int lenght)
            {
                lenght = GetLenght(lenght);
                if (bufStream == null)
                {
                    bufStream = new NetCore.BitStream(lenght);
                }
                else
                {
                    bufStream.Reset();
                    bufStream.ensureCapacity(lenght);
                }
                return bufStream;
            }
            /// <summary>
            /// Reallocates only when the buffer is too short, so it only grows and stale chars may
            /// remain past the new text.
            /// </summary>
            static public char[] GetChar(int lenght)
            {
                lenght = GetLenght(lenght);
                if(chars == null || chars.Length < lenght)
                {
                    chars = new char[lenght];
                }
                return chars;
            }
            static public List<List<string>> GetList()
            {
                if(strList == null)
                {
                    strList = new List<List<string>>();
                }
                return strList;
            }
            /// <summary>
            /// Also drops CsvReader's static StringBuilder, which LoadByChars recreates on demand.
            /// </summary>
            static internal void Free()
            {
                bufStream = null;
                chars = null;
                strList = null;
                s_sb = null;
            }
        }
    }
}
