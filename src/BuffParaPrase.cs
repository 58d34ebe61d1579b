/*
 * Parses a buff's parameter string into "name:value" entries and replays them through a callback,
 * passing the value on apply and its negation on removal so the two calls cancel out. An optional
 * split character cuts off a trailing part before parsing and keeps it in m_splitStr. An instance
 * binds a role, a buff and the parsed entries, and Effect(true) and Effect(false) apply and undo
 * them. BuffTryParse is a separate static parser for a single "name:percent" pair.
 */
using System.Collections.Generic;
using Csv;

public class BuffParaPrase {
	public string m_splitStr;
	Buff m_buff;
	List<Info> m_adds;
	BaseRole m_role;
	public delegate void ChangeFun (string text,float value,bool isRate);

	public BuffParaPrase(BaseRole role, Buff buff, ChangeFun fun, string splitChar = null)
	{
		m_adds = GetParaPraseBySplit(buff.GetParam(),fun,splitChar,out m_splitStr);
		m_buff = buff;
		m_role = role;
	}

    /// <summary>
    /// Example: para "atk:10%,hp:5|x" with splitChar "|" gives entries "atk:10%" and "hp:5" and
    /// splitStr "x". Only the first character of splitChar is used, and with more than one
    /// separator splitStr stays null while the text before the first one is still parsed. Empty
    /// items from ",," are skipped, and a null or empty para returns null, not an empty list.
    /// </summary>
    public static List<Info> GetParaPraseBySplit(string para, ChangeFun fun, string splitChar, out string splitStr)
    {
		splitStr = null;
        if (string.IsNullOrEmpty(para))
        {
            return null;
        }
        var result = new List<Info>();
		string content;
		if (splitChar != null){
			string[] split = para.Split(splitChar[0]);
			content = split[0];
			if (split.Length == 2){
				splitStr = split[1];
			}
		}else{
			content = para;
		}
        string[] attris = content.Split(new char[] { ',' });
        foreach (var str in attris)
        {
            if (str.Length > 0)
            {
                Info info = new Info(str, fun);
                result.Add(info);
            }
        }
        return result;
    }

	public static List<Info> GetParaPrase(string para, ChangeFun fun = null)
	{
		string splitStr;
		return GetParaPraseBySplit(para, fun, null, out splitStr);
	}

	public void Effect(bool effect)
	{
		if (m_role != null)
		{
			if (m_role.baseController != null && m_role.baseController.debugBuff)
			{
				Debuger.LogError((effect ? "增加" : "移除") + "状态:" + m_buff.prototype.type + " " + m_buff.GetParam());
			}
		}
		// A null list comes from an empty parameter string, so there is nothing to apply.
		if (m_adds == null)
			return;
		foreach (Info info in m_adds)
		{
			info.Change(effect);
		}
	}

	/// <summary>
	/// buff参数解析成键值组
	/// </summary>
	/// <returns><c>true</c>, if try parse was buffed, <c>false</c> otherwise.</returns>
	/// <param name="res">Res.</param>
	/// <param name="name">Name.</param>
	/// <param name="rate">Rate.</param>
	public static bool BuffTryParse(string res, out string name, out float rate)
    {
        // Example: "crit:25%" gives name "crit" and rate 0.25. Any count of ':' other than one
        // logs and returns false with an empty name and 0 rate.
        string[] ratioConfig = res.Split(':');
        if (ratioConfig.Length != 2)
        {
            Debuger.LogError("解析项格式不正确(名字：百分比)，参数为："+res);
            name = string.Empty;
            rate = 0;
            return false;
        }
        name = ratioConfig[0];
        string value = ratioConfig[1];
        if (value.EndsWith("%"))
        {
            value = value.Substring(0, value.Length-1);
        }
        rate = Csv.Util.FloatParse(value,100) / 100;
		return true;
    }
	
	/// <summary>
	/// buff解析单条参数
	/// </summary>
    public class Info
    {
        public ChangeFun m_fun;
        public string m_title { get; private set; }
        float m_value;
        bool m_isRate;
		
        /// <summary>
        /// Examples: "atk:10%" gives a rate of 0.1, "def:3" gives 3 as a flat value, and "stun"
        /// without a colon gives 1. "a:b:c" keeps the default "1" under title "a". If the number
        /// fails to parse, m_fun stays null and Change does nothing.
        /// </summary>
        public Info(string str, ChangeFun fun)
        {
            string[] ss = str.Split(':');
            string tv = "1";
            if (ss.Length == 2)
            {
                if (ss[1].EndsWith("%"))
                {
                    m_isRate = true;
                    tv = ss[1].Substring(0, ss[1].Length - 1);
                }
                else
                {
                    m_isRate = false;
                    tv = ss[1];
                }
            }

            m_title = ss[0];
            if(float.TryParse(tv, out m_value))
            {
                if (m_isRate)
                {
                    m_value /= 100;
                }
                m_fun = fun;
            }
        }

		/// <summary>
		/// 增加/移除buff数值
		/// </summary>
		/// <param name="add">If set to <c>true</c> add.</param>
        public void Change(bool add)
        {
            if (m_fun != null)
            {
				float realValue = m_value;
				if (add) {
					realValue = m_value;
				} else {
					realValue = -m_value;
				}
                m_fun.Invoke(m_title, realValue, m_isRate);
            }
        }
    }
}
