/*
 * One row of the guild log. It is either a date header or an entry sentence built from the log
 * type and the main name. All three parts are hidden first, so only the branch taken decides what
 * shows: a header shows the date label and background, an entry shows the content label.
 */
using UnityEngine;

public class GuildUIDailyItem : MonoBehaviour
{
    public UILabel m_lbData;
    public UILabel m_lbContent;
    public UISprite m_sptBack;
    public void init()
    {

    }

    public void updateItem(GameGuildAgent.GuildLog guildLog)
    {

        string contentString = string.Empty;
        m_lbData.gameObject.SetActive(false);
        m_lbContent.gameObject.SetActive(false);
        m_sptBack.gameObject.SetActive(false);
        // Header entries carry a non-empty dataStr. GuildUIDailyRecord builds them with only that
        // field set.
        if (guildLog.dataStr != string.Empty)
        {
            m_lbData.text = guildLog.dataStr;
            m_lbData.gameObject.SetActive(true);
            m_sptBack.gameObject.SetActive(true);
        }
        else
        {
        
            string mainnamw = guildLog.mainName;
            // Types 1 to 8 each map to one sentence with the name highlighted.
            if (guildLog.type == 1)
            {
                contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]加入了公会\n",mainnamw);
            }
            else if (guildLog.type == 2)
            {
                contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]退出了公会\n", mainnamw);
            }
            else if (guildLog.type == 3)
            {
                // Type 3 reads the first element of oddArray. Only 3 and 2 produce text; other
                // values leave the content label empty.
                int position = guildLog.oddArray.getInt(0);
                if (position == 3)
                {
                    contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]升职为会长\n",mainnamw);
                }
                else if (position == 2)
                {
                    contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]升职为管理\n",mainnamw);
                }
            }
            else if (guildLog.type == 4)
            {
                contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]击杀了boss\n",mainnamw);
            }
            else if (guildLog.type == 5)
            {
                contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]发起了弹劾会长\n",mainnamw);
            }
            else if (guildLog.type == 6)
            {
                contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]被踢出公会\n",mainnamw);
            }
            else if (guildLog.type == 7)
            {
                contentString += StrUtil.GetStr("[ffffff]公会等级提升\n");
            }
            else if (guildLog.type == 8)
            {
                contentString += StrUtil.GetStr("[34e3c1]{0}[ffffff]创建了公会\n",mainnamw);
            }
            else
            {
                // Unknown types log an error and show an empty content label.
                Debug.LogError("日志类型错误");
            }

            m_lbContent.text = contentString;
            m_lbContent.gameObject.SetActive(true);
        }
    }
}
