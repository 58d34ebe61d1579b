/*
 * Loads mail templates from Data/Config/MailCfg.csv into a static dictionary keyed by template id.
 * Mail.Init looks up a template by its cfgId. GetFinalContent then builds the final text by
 * substituting the server-supplied parameter string into the template according to its parse type.
 * For some types the parameter is an id, which is first resolved to a gift bag, stage or ring-type
 * name. ConfigLoad must run before Get can return any template.
 */
using System.Collections.Generic;
using System;

public class MailConfig
{
    private static Dictionary<int, MailPrototype> s_mailDict = new Dictionary<int, MailPrototype>();

    public class MailPrototype
    {
        public int m_id;
        public string m_title;
        public string m_content;

        public string m_titleSec;

        //对应C#中字符串格式化使用的具体方式，如读取的是0则表示直接输出content内容，读取到1则需要将参数变成具体参数，如邮件id
        public int m_parseType;

        /// <summary>
        /// Type 0 returns the template as is, and type 1 formats it with the raw parameter. Type 2
        /// resolves a gift bag id to its name, or substitutes empty text. Type 3 resolves a stage
        /// id to its name, or returns the unformatted template. Types 4 and 5 split the parameter
        /// on '|'. Any other type returns the template unchanged.
        /// </summary>
        public string GetFinalContent(string paramStr)
        {
            switch (m_parseType)
            {
                case 0:
                    return m_content;
                case 1:
                    return String.Format(m_content, paramStr);
                case 2:
                    int id = -1;
                    if (Int32.TryParse(paramStr, out id))
                    {
                        GiftBagInfo info = GiftBagInfo.GetGiftInfo(id);
                        if (info != null)
                        {
                            return String.Format(m_content, info.m_name);
                        }
                    }
                    return String.Format(m_content, string.Empty);
                case 3:
                    int stageId = -1;
                    if (Int32.TryParse(paramStr, out stageId))
                    {
                        MobaStageConfig info = MobaConfig.GetStageCfg(stageId);
                        if (info != null)
                        {
                            return String.Format(m_content, info.name);
                        }
                    }
                    return m_content;
                case 4:
                case 5:
                    // Example for type 4: "12|3" becomes Format(content, name of ring type 12,
                    // "3"). Type 4 needs at least two parts and type 5 at least three.
                    string[] strArray = paramStr.Split('|');
                    //邮件组中，第一个参数为戒指类型或伙伴碎片的名字
                    int ringType = -1;
                    string templateName = strArray[0];
                    // A non-numeric first part, or an id with no ring type, is used as literal
                    // text, such as a partner fragment name.
                    if (Int32.TryParse(strArray[0], out ringType))
                    {
                        RingNewTypePrototype ringPrototype = RingNewConfig.GetRingType(ringType);
                        if (ringPrototype != null)
                        {
                            templateName = ringPrototype.m_ringTypeName;
                        }
                    }
                    if (m_parseType == 4)
                    {
                        return String.Format(m_content, templateName , strArray[1]);
                    }
                    else if (m_parseType == 5)
                    {
                        return String.Format(m_content, templateName , strArray[1] , strArray[2]);
                    }

                    return m_content;
                default:
                    return m_content;
            }
        }

    }
    

    /// <summary>
    /// Returns null for ids that no CSV row defined.
    /// </summary>
    public static MailPrototype Get(int mailId)
    {
        MailPrototype ret = null;
        if (s_mailDict.TryGetValue(mailId, out ret))
        {
            return ret;
        }
        return null;
    }

    public static void ConfigLoad()
    {
        // Clearing first makes a repeated load replace the templates rather than append to them.
        s_mailDict.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/MailCfg.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++) //一共有多少行
        {
            int idx = 0;
            int id = reader.getInt(i, idx++, 0);
            // On duplicate ids the first row wins; later rows are logged and skipped.
            if (s_mailDict.ContainsKey(id))
            {
                Debuger.LogError("邮件配置里有重复：" + id);
                continue;
            }

            MailPrototype info = new MailPrototype();
            info.m_id = id;
            // Column 1 is skipped. The columns read are 0 id, 2 title, 3 content, 4 secondary
            // title and 5 parse type (default 0).
            idx++;
            info.m_title = reader.getStr(i, idx++);
            info.m_content = reader.getStr(i, idx++);
            info.m_titleSec = reader.getStr(i, idx++);
            info.m_parseType = reader.getInt(i, idx++, 0);

            s_mailDict.Add(id, info);
        }
    }


}
