/*
 * Turns the static config lists into per-type groups of ToStrongerItem for the panel. Init asks
 * ToStrongerConfig for each type from 1 up to Cnt minus one and skips types with no list, so
 * ToStrongerConfig.Init has to run first. GetData then finds a group by a linear scan.
 */
using System.Collections.Generic;

public class UIToStrongerAgent
{
    /// <summary>
    /// The numbers must equal the config's type column, because Init passes each value straight to
    /// GetTypeList. Cnt is only the loop bound, not a type.
    /// </summary>
    public enum ToStrongerType
    {
        //角色
        Role = 1,
        //装备
        Equipe = 2,
        //符文
        Rune = 3,

        Cnt = 4
    }


    public class ToStrongerData
    {
        public List<ToStrongerItem> m_itemList = new List<ToStrongerItem>();
        public ToStrongerType m_type = ToStrongerType.Equipe;

        /// <summary>
        /// Rebuilds the entries from scratch, so earlier ToStrongerItem objects and their unlock
        /// state are dropped.
        /// </summary>
        public void Init(int type, List<ToStrongerConfig.ModuleItem> dataList)
        {
            m_type = (ToStrongerType)type;
            m_itemList.Clear();
            foreach (ToStrongerConfig.ModuleItem item in dataList)
            {
                ToStrongerItem uiItem = new ToStrongerItem();
                uiItem.Init(item);
                m_itemList.Add(uiItem);
            }
        }

        public void RefreshItemState()
        {
            foreach (ToStrongerItem item in m_itemList)
            {
                item.RefreshState();
            }
        }
    }
    
    private List<ToStrongerData> m_toStrongerDataList = new List<ToStrongerData>();

    public UIToStrongerAgent()
    {
    }

    /// <summary>
    /// Returns null when Init built no group for that type, for example when the config had no
    /// valid rows for it.
    /// </summary>
    public ToStrongerData GetData(ToStrongerType type)
    {
        foreach (ToStrongerData data in m_toStrongerDataList)
        {
            if (data.m_type == type)
            {
                return data;
            }
        }
        return null;
    }

    public void Init()
    {
        m_toStrongerDataList.Clear();
        for (int i = 1; i < (int)ToStrongerType.Cnt; ++i)
        {
            List<ToStrongerConfig.ModuleItem> list = ToStrongerConfig.GetTypeList(i);
            if (list == null)
            {
                continue;
            }
            ToStrongerData data = new ToStrongerData();
            data.Init(i, list);            
            m_toStrongerDataList.Add(data);
        }
    }
	
    public void ChangeFlag(bool active)
    {
        if (active)
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.social);
        }
        else
        {
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.social);
        }
    }
}
