/*
 * Reads plotEvent.csv into prototype lists grouped by event id, and turns each prototype into a
 * runnable plot event object. InitTable fills the static table, and GetEventsByID returns the list
 * for one id. CreatePlotEvent is then called per prototype to build the matching PlotEventBase
 * subclass, which carries that prototype's timing and parameters.
 */
using System.Collections.Generic;
using Csv;
public class PlotEventMgr
{
    #region 数据定义
    /// <summary>
    /// One table row; several rows sharing m_eventID form one event sequence.
    /// </summary>
    public class PlotEventPrototype
    {
        public string m_eventID = string.Empty;
        public float m_beginTime;		//秒
        public float m_durationTime;	//秒
        public string m_type = string.Empty;
        public string m_paramText = string.Empty;
    }
    #endregion

    #region 成员变量
    static Dictionary<string, List<PlotEventPrototype>> m_eventsDict = new Dictionary<string, List<PlotEventPrototype>>();
    #endregion
    #region Public Method
    public PlotEventMgr()
    {

    }

    /// <summary>
    /// The type text is matched exactly against twelve fixed strings, and each match creates a
    /// different PlotEventBase subclass.
    /// </summary>
    public static PlotEventBase CreatePlotEvent(PlotEventPrototype p)
    {
        if (p == null)
        {
            return null;
        }
        PlotEventBase pe = null;
        switch (p.m_type)
        {
            case "镜头移到指定位置": 
                pe = new PlotEventMoveCam2Pos();
                break;
            case "角色行为": 
                pe = new PlotEventDoRoleAction();
                break;
            case "刷新点角色行为": 
                pe = new PlotEventRefreshRoleAction();
                break;
            case "激活刷新点": 
                pe = new PlotEventActiveRefresh();
                break;
            case "播放动作": 
                pe = new PlotEventPlayAnim();
                break;
            case "播放特效": 
                pe = new PlotEventPlayFx();
                break;
            case "头顶冒泡": 
                pe = new PlotEventWord();
                break;
            case "场景交互物行为": 
                pe = new PlotEventSceneInteraction();
                break;
            case "销毁角色": 
                pe = new PlotEventDestroyRole();
                break;
            case "场景交互事件": 
                pe = new PlotEventSceneInterEvent();
                break;
            case "切换镜头":
                pe = new PlotEventChangeCam();
                break;
            case "播放声音": 
                pe = new PlotEventPlaySnd();
                break;
        }
        // Besides copies of the begin time, duration and parameter text, the new event keeps a
        // reference to its prototype.
        if (pe != null)
        {
            pe.m_beginTime = p.m_beginTime;
            pe.m_durationTime = p.m_durationTime;
            pe.m_paraText = p.m_paramText;
            pe.m_prototype = p;
            return pe;
        }
        // An unmatched type string, including an empty one, is logged and returns null. A null
        // prototype also returns null, but without a log.
        Debuger.LogError("没有定义的剧情事件，类型：" + p.m_type);
        return null;
    }
    public static List<PlotEventPrototype> GetEventsByID(string eventID)
    {
        List<PlotEventPrototype> data = null;
        // Returns the stored list itself, so a caller that changes it changes the table until the
        // next InitTable.
        if (m_eventsDict.TryGetValue(eventID, out data))
        {
            return data;
        }
        // A missing id is logged and returns null, so callers must check the result before
        // iterating.
        Debuger.LogError("没有找到剧情事件ID: " + eventID);
        return null;
    }
    #endregion
    #region Tables
    public static void InitTable()
    {
        // Clearing first lets InitTable run again without keeping rows from an earlier load.
        m_eventsDict.Clear();
        Csv.CsvReader cr = new Csv.CsvReader();
        cr.LoadURL("Data/Config/story/plotEvent.csv", ',', false, true);
        for (int i = 0; i < cr.getYCount(); i++)
        {
            int valCol = 0;
            PlotEventPrototype info = new PlotEventPrototype();
            info.m_eventID = cr.getStr(i, valCol++);
            string temp1 = cr.getStr(i, valCol++);
            // A blank time cell becomes 0 seconds; a non-blank one goes through Util.FloatParse
            // with 0 as its fallback argument.
            if (string.IsNullOrEmpty(temp1))
            {
                info.m_beginTime = 0f;
            }
            else
            {
                info.m_beginTime = Util.FloatParse(temp1, 0f);
            }
            temp1 = cr.getStr(i, valCol++);
            if (string.IsNullOrEmpty(temp1))
            {
                info.m_durationTime = 0f;
            }
            else
            {
                info.m_durationTime = Util.FloatParse(temp1, 0f);
            }
            info.m_type = cr.getStr(i, valCol++);
            info.m_paramText = cr.getStr(i, valCol++);

            // Rows with the same event id are appended in file order, so each list keeps the
            // table's row order.
            if (m_eventsDict.ContainsKey(info.m_eventID))
            {
                m_eventsDict[info.m_eventID].Add(info);
            }
            else
            {
                List<PlotEventPrototype> temp = new List<PlotEventPrototype>();
                temp.Add(info);
                m_eventsDict.Add(info.m_eventID, temp);
            }
        }
    }
    #endregion



}
