/*
 * Rewrites a skill's event list for event-group ids that buffs have registered. Each registered
 * Info names group ids, a label to delete and a group of events to append. ChangeEvents copies the
 * incoming list only when some Info matches. The caller's list is therefore never modified, and it
 * is returned as-is when nothing applies.
 */
using UnityEngine;
using System.Collections.Generic;
//技能类型替换管理

public class BuffChangeSkillEventMgr
{
    public class Info
    {
        public string[] groundids;
        public string needDeleteFlg;
        public List<EventPrototype> needAddGround;

        public Info()
        {
        }
    }

    private List<Info> m_infos = new List<Info>();
    public BuffChangeSkillEventMgr()
    {
    }

    /// <summary>
    /// The added event group is looked up once here, not on each ChangeEvents call. Keep the
    /// returned Info, because Remove finds it by reference.
    /// </summary>
    public Info Add(string[] groundis, string needDeleteFlg, string needAddGroundid)
    {
        Info item = new Info(); ;
        item.groundids = groundis;
        item.needDeleteFlg = needDeleteFlg;
        item.needAddGround = MainThread.instance.skillManager.GetEventGroup(needAddGroundid);
        m_infos.Add(item);
        return item;
    }
    public void Remove(Info info)
    {
        if (m_infos.Contains(info))
        {
            m_infos.Remove(info);
        }
    }

    public List<EventPrototype> ChangeEvents(string groundid, List<EventPrototype> events)
    {
        if (m_infos.Count == 0 || string.IsNullOrEmpty(groundid))
        {
            return events;
        }
        List<EventPrototype> listRet = null;
        List<string> deleteFlgs = null;
        foreach (Info info in m_infos)
        {
            for (int index = 0; index < info.groundids.Length;index++ )
            {
                // Every matching id in an Info adds its events and delete label again, so a
                // duplicate id appends the group twice.
                if (info.groundids[index].Equals(groundid))
                {
                    if (listRet == null)
                    {
                        listRet = new List<EventPrototype>();
                        listRet.AddRange(events);
                        deleteFlgs = new List<string>();
                    }
                    deleteFlgs.Add(info.needDeleteFlg);
                    // 添加技能事件
                    if (info.needAddGround != null && info.needAddGround.Count > 0)
                    {
                        listRet.AddRange(info.needAddGround);
                    }
                }
            }
        }
        // 删除对应标签的技能事件
        if (deleteFlgs != null && deleteFlgs.Count > 0)
        {
            List<EventPrototype> tempDelEvents = new List<EventPrototype>();
            foreach (EventPrototype item in listRet)
            {
                if (!string.IsNullOrEmpty(item.lable) && deleteFlgs.Contains(item.lable))
                {
                    tempDelEvents.Add(item);
                }
            }
            foreach (EventPrototype item in tempDelEvents)
            {
                listRet.Remove(item);
            }
        }
      
        if (listRet != null)
        {   // 排序
            // Appended events land at the end, so the merged list is sorted again before it is
            // returned.
            SkillManager.SortEventList(listRet);
            return listRet;
        }
        return events;
    }
}
