/*
 * Adds or removes this buff's count for event ids or event group ids in the role's event-rate
 * table. xq is 'type,id|id|...': type 0 means single ids, type 1 means group ids, and any other
 * type logs an error for each id. OnInit applies +1 and OnExit applies -1. After a failed parse
 * m_ids stays null, so both calls do nothing.
 */
using System.Collections.Generic;

public class BuffChangeEventEx : Buff
{
    public const string NAME = "事件响应2";

    private int m_type;
    private string[] m_ids;

    private Dictionary<string, int> m_rates = new Dictionary<string, int>();

    private void Change(int add)
    {
        if (m_ids == null)
        {
            return;
        }

        foreach ( var id in m_ids )
        {
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }

            if( m_type == 0 )
            {
                m_role.buffAgent.m_eventRate.AddEventId(id, add);
                continue;
            } 

            if( m_type == 1 )
            {
                m_role.buffAgent.m_eventRate.AddEventGroupId(id, add);
                continue;
            }

            BuffError("未知的类型:" + m_type);
        }

    }

    protected override void OnInit()
    {
        m_ids = null;

        // The text is split on ',' first and then the second part on '|'. Parts after the second
        // comma are ignored.
        string[] args = xq.Split(',');

        if (args.Length < 2 || !int.TryParse(args[0], out m_type))
        {
            BuffError("事件类型解析出错");
            return;
        }

        m_ids = args[1].Split('|');

        Change(1);
    }

    protected override void OnExit()
    {
        Change(-1);
    }
}
