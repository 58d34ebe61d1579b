/*
 * Loads a CSV config into two static lookups: one keyed by id, and one grouped by an integer type
 * from 1 to 3. The UI agent then reads the per-type lists. Init must run before GetTypeList,
 * because both dictionaries start empty and every Init call clears and rebuilds them.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

public class ToStrongerConfig
{
    public class ModuleItem
    {
        public string     m_id;
        public int        m_type;
        public string     m_moduleName;
        public string     m_moduleIcon;
        public string     m_modulePanel;
    }


    private static Dictionary<string, ModuleItem> s_toStrongerItemDict = new Dictionary<string, ModuleItem>();
    private static Dictionary<int, List<ModuleItem>> s_toStrongerTypeList = new Dictionary<int, List<ModuleItem>>();

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes the cached config. An
    /// unknown type logs an error and returns null.
    /// </summary>
    public static List<ModuleItem> GetTypeList( int type )
    {
        List<ModuleItem> list;
        if( s_toStrongerTypeList.TryGetValue( type, out list ) )
        {
            return list;
        }
        Debuger.LogError( "我要变强没有找到功能列表，类型：" + type );
        return null;
    }

    public static void Init()
    {
        s_toStrongerItemDict.Clear();
        s_toStrongerTypeList.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/toStronger.csv", ',', false, true); 
        // Rows with an empty id, or an id already added, are skipped, so the first row for an id
        // wins. Columns are read in the order id, type, name, icon, panel as x advances.
        for( int y = 0; y < reader.getYCount(); ++y )
        {
            int x = 0;
            string m_id = reader.getStr(y, x++);
            if( string.IsNullOrEmpty( m_id ) )
            {
                continue;
            }
            if (s_toStrongerItemDict.ContainsKey(m_id))
            {
                continue;
            }
            int type = reader.getInt(y, x++, 0);
            // Types outside 1 to 3 are logged and dropped, which matches UIToStrongerAgent.Init
            // asking only for 1 through 3.
            if( type < 1 || type > 3 )
            {
                Debuger.LogError( "我要变强不包含类型：" + type + ", id:" + m_id );
                continue;
            }
            ModuleItem item = new ModuleItem();
            item.m_id = m_id;
            item.m_type = type;
            item.m_moduleName = reader.getStr( y, x++ );
            item.m_moduleIcon = reader.getStr( y, x++ );
            item.m_modulePanel = reader.getStr( y, x++ );
            s_toStrongerItemDict.Add( m_id, item );
            if( s_toStrongerTypeList.ContainsKey( type ) )
            {
                s_toStrongerTypeList[type].Add( item );
            }
            else
            {
                s_toStrongerTypeList.Add( type, new List<ModuleItem>() { item } );
            }
        }
    }
}
