/*
 * Loads plot.csv through Init into static tables and answers queries about story plots. Init files
 * each row by its trigger type and room trigger columns. Room rows with triggers 0 to 3 fill a
 * per-room slot array, while room rows with trigger 4 and level rows with triggers 1 and 2 go into
 * dictionaries. Rows without a room id are keyed by plot id. Init also records which room or level
 * first opens each system and which room opens each of three skills. The count and position
 * methods walk a chain from a room's pass-city plot or a level's plot along followPlotId, so Init
 * must run before any query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Csv;
public class PlotTable
{
    /// <summary>
    /// Values 0 to 3 index the per-room slot array, whose length is PlotLater; the three higher
    /// values mark rows kept in their own tables, and NullRoom marks rows that fill no slot.
    /// </summary>
    public enum PlotTrigger
    {
        NullRoom = -1,
        RoomInit = 0,  //躲起来 进出房间
        Rooming = 1,     // 打怪物
        RoomPass = 2,    // 过关卡
        RoomPassCity = 3,
        PlotLater = 4,

        LevelPassCity = 5,
        LevelLater = 6,
    }
    public enum TriggerType
    {
        room = 1,
        level = 2,
        other = 3,
    }
    //<key 房间id, 二维unit[roomInit + roomTriggerType,  plotID]>
    private static Dictionary<string, PlotInfo[]> roomPlotListDic = new Dictionary<string, PlotInfo[]>();

    /// <summary>
    /// Room rows whose room trigger is PlotLater, keyed by plot id; the room chain walks follow
    /// followPlotId through this table.
    /// </summary>
    private static Dictionary<string, PlotInfo> roomLaterPlotListDic = new Dictionary<string, PlotInfo>();
    /// <summary>
    /// Level rows with room trigger 1, keyed by the level id from the room id column; every level
    /// chain starts here.
    /// </summary>
    private static Dictionary<string, PlotInfo> levelPlotListDic = new Dictionary<string, PlotInfo>();
    /// <summary>
    /// Level rows with room trigger 2, keyed by plot id; the level chain walks follow followPlotId
    /// through it.
    /// </summary>
    private static Dictionary<string, PlotInfo> levelLaterPlotListDic = new Dictionary<string, PlotInfo>();
    /// <summary>
    /// Rows whose room id is empty or "-1", keyed by plot id.
    /// </summary>
    private static Dictionary<string, PlotInfo> otherPlotListDic = new Dictionary<string, PlotInfo>();

    /// <summary>
    /// Room slot rows with trigger RoomPassCity, keyed by room id.
    /// </summary>
    private static Dictionary<string, PlotInfo> roomPassCityPlotListDic = new Dictionary<string, PlotInfo>();

    //系统开始关系
    private static Dictionary<SystemManager.SystemEnum, string> openSysDic = new Dictionary<SystemManager.SystemEnum, string>();
    /// <summary>
    /// Like openSysDic does for room rows, maps each system to the level id of the first level row
    /// that opens it.
    /// </summary>
    private static Dictionary<SystemManager.SystemEnum, string> levelOpenSysDic = new Dictionary<SystemManager.SystemEnum, string>();
    private static Dictionary<string, int> roomGuideNumDic = new Dictionary<string, int>();
    private static Dictionary<string, int> levelGuideNumDic = new Dictionary<string, int>();
    /// <summary>
    /// Indexed by skill value minus one, each entry holding the room id of the Rooming row that
    /// opens that skill; it stays null until Init allocates it.
    /// </summary>
    public static string[] openSkillList = null;
    /// <summary>
    /// Columns are read in order through x: id, trigger type, room id, room trigger, talk ids,
    /// skill, systems, guide and follow plot id. The tables are cleared first, so a second call
    /// reloads them.
    /// </summary>
    public static void Init()
    {
        roomLaterPlotListDic.Clear();
        levelLaterPlotListDic.Clear();
        openSysDic.Clear();
        otherPlotListDic.Clear();
        roomPlotListDic.Clear();
        levelPlotListDic.Clear();
        roomPassCityPlotListDic.Clear();
        levelOpenSysDic.Clear();
        openSkillList = new string[3];
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/story/plot.csv", ',', false, true);
        int x = 0;
        for (int row = 0; row < reader.getYCount(); row++)
        {
            x = 0;
            string id = reader.getStr(row,x++);
            if (string.IsNullOrEmpty(id))
            {
                continue;
            }
            string triggerType = reader.getStr(row, x++);
            string roomId = reader.getStr(row,x++);
            // An empty or non-numeric room trigger counts as 0, RoomInit, because TryParse leaves
            // 0 on failure.
            int roomTriggerType = 0;
            string strRe = reader.getStr(row, x++);
            if (!string.IsNullOrEmpty(strRe))
            {
                int.TryParse(strRe, out roomTriggerType);
            }
            PlotTrigger trigger = PlotTrigger.NullRoom;
            PlotInfo[] infoArr = null;
            // Only room-type rows with a real room id and a slot trigger claim a slot; PlotLater
            // rows and level rows leave infoArr null and trigger at NullRoom.
            if (roomId != "-1" && !string.IsNullOrEmpty(roomId) && triggerType=="1" && roomTriggerType != (int)PlotTrigger.PlotLater)
            {
                if (roomPlotListDic.ContainsKey(roomId))
                {
                    infoArr = roomPlotListDic[roomId];
                }
                else
                {
                    infoArr = new PlotInfo[(int)PlotTrigger.PlotLater];
                    roomPlotListDic.Add(roomId, infoArr);
                }
                trigger = (PlotTrigger)roomTriggerType;
                // A second row for the same room and trigger is logged and dropped before its
                // other columns are parsed, so the first row wins.
                if (infoArr[roomTriggerType] != null)
                {
                    Debuger.LogError(string.Format("plot.csv  id:{0} roomId:{1} trigger:{2}  repeat",id,roomId,roomTriggerType));
                    continue;
                }
            }
            PlotInfo info = new PlotInfo();
            info.id = id;
            int ty = 0;
            // A non-numeric or out-of-range type is logged and triggerType keeps the enum default
            // 0, which matches no member and no type-specific table below.
            if (!int.TryParse(triggerType, out ty))
            {
                Debuger.LogError("配表参数");
            }
            else if (ty > 0 && ty <= 3)
            {
                info.triggerType = (TriggerType)ty;
            }
            else
            {
                Debuger.LogError("配表参数");
            }
            info.triggerParm = roomId;
            info.roomTrigger = trigger;
            string talkPlotIds = reader.getStr(row, x++);
            string[] talkIds = talkPlotIds.Split(';');
            info.list = new List<string>(talkIds.Length);
            info.list.AddRange(talkIds);

            //解锁技能区域
            string str_openSkill = reader.getStr(row, x++);
            // A skill value is accepted only on a Rooming slot row. Values 1 to 3 store this room
            // in openSkillList, and a later row with the same value overwrites it.
            if (!string.IsNullOrEmpty(str_openSkill))
            {
                if (trigger == PlotTrigger.Rooming)//解锁技能
                {
                    int.TryParse(str_openSkill, out info.skillOpenValue);
                    if (info.skillOpenValue > 0 && info.skillOpenValue < 4)
                    {
                        openSkillList[info.skillOpenValue - 1] = info.triggerParm;
                    }
                }
                else
                {
                    Debuger.LogError("不是入关卡中间触发，配表有问题;");
                }
            }

            //新系统的解锁状态
            string str_openSys = reader.getStr(row, x++);
            if (string.IsNullOrEmpty(str_openSys))
            {
                info.openSystemArr = new SystemManager.OpenSysInfo[0];
            }
            else
            {
                //type  SystemEnum
                string[] arr = str_openSys.Split(';');
                info.openSystemArr = new SystemManager.OpenSysInfo[arr.Length];
                for (int i = 0; i < arr.Length; i++)
                {
                    string element = arr[i];
                    string[] item = element.Split('|');
                    SystemManager.OpenSysInfo p_sysInfo = new SystemManager.OpenSysInfo();
                    p_sysInfo.systemEnum = (SystemManager.SystemEnum)(int.Parse(item[0]));
                    //开启是否显示，需要自己显示开启       
                    if (item[1] == "1")
                    {
                        p_sysInfo.openShow = true;
                    }
                    else
                    {
                        p_sysInfo.openShow = false;
                    }
                    info.openSystemArr[i] = p_sysInfo;
                    // Each dictionary keeps the first row of its own type that opens a system. A
                    // dictionary that already holds the system logs a duplicate whatever the
                    // current row's type, so a system listed by both a room row and a level row
                    // logs an error in either order.
                    if (!openSysDic.ContainsKey(p_sysInfo.systemEnum))
                    {
                        if (info.triggerType == TriggerType.room)
                        {
                            openSysDic.Add(p_sysInfo.systemEnum, info.triggerParm);
                        }
                    }
                    else
                    {
                        Debuger.LogError("有重复的系统：" + p_sysInfo.systemEnum);
                    }
                    if (!levelOpenSysDic.ContainsKey(p_sysInfo.systemEnum))
                    {
                        if (info.triggerType == TriggerType.level)
                        {
                            levelOpenSysDic.Add(p_sysInfo.systemEnum, info.triggerParm);
                        }
                    }
                    else
                    {
                        Debuger.LogError("有重复的系统：" + p_sysInfo.systemEnum);
                    }
                }
            }

            //新手引导区域
            string str_newGuide = reader.getStr(row, x++);
            if (string.IsNullOrEmpty(str_newGuide))
            {
                info.guideEnum = GuideEnum.none;
            }
            else
            {
                // A non-empty guide cell must be an integer; int.Parse throws otherwise.
                info.guideEnum = (GuideEnum)(int.Parse(str_newGuide));
            }

            info.followPlotId = reader.getStr(row, x++);
            //laster也是关卡触发剧情一种;
            if (roomId == "-1" || string.IsNullOrEmpty(roomId))
            {
                otherPlotListDic.Add(id, info);
            }
            else if (infoArr != null)
            {
                if (info.triggerType == TriggerType.room)
                {
                    if (roomTriggerType < 4)//只有4个 room
                    {
                        infoArr[roomTriggerType] = info;
                    }
                }
                else if(info.triggerType == TriggerType.level && roomTriggerType==0)
                {
                    infoArr[roomTriggerType] = info;
                }
            }
            //类型 并且trriger 是 laster
            if (info.triggerType == TriggerType.room && roomTriggerType==(int)PlotTrigger.PlotLater)
            {
                if (!roomLaterPlotListDic.ContainsKey(info.id))
                {
                    info.roomTrigger = PlotTrigger.PlotLater;
                    roomLaterPlotListDic.Add(info.id, info);
                }
            }

            // Only room slot rows with trigger 3 carry this roomTrigger, and the slot check keeps
            // one per room, so this Add meets no duplicate key.
            if (info.roomTrigger == PlotTrigger.RoomPassCity)
            {
                roomPassCityPlotListDic.Add(info.triggerParm, info);
            }
            
            //玩法章节
            if (info.triggerType == TriggerType.level && roomTriggerType == 1)
            {
                info.roomTrigger = PlotTrigger.LevelPassCity;
                if (!levelPlotListDic.ContainsKey(roomId))
                {
                    levelPlotListDic.Add(roomId, info);
                }
                else
                {
                    Debuger.LogError(string.Format("plot.csv  id:{0} roomId:{1} trigger:{2}  repeat", id, roomId, roomTriggerType));
                    continue;
                }
            }
            //类型 并且trriger 是 LevelLater
            if (info.triggerType == TriggerType.level && roomTriggerType == 2)
            {
                if (!levelLaterPlotListDic.ContainsKey(info.id))
                {
                    info.roomTrigger = PlotTrigger.LevelLater;
                    levelLaterPlotListDic.Add(info.id, info);
                }
            }
        }//for []
    }

    public static PlotInfo GetLevelPlotInfoByLv(string lv)
    {
        PlotInfo info = null;
        levelPlotListDic.TryGetValue(lv, out info);
        return info;
    }

    /// <summary>
    /// Only RoomInit to RoomPassCity have slots; any other trigger returns null.
    /// </summary>
    public static PlotInfo GetRoomPlotInfo(string roomId, PlotTrigger trigger)
    {
        PlotInfo[] infoArr;
        roomPlotListDic.TryGetValue(roomId, out infoArr);
        if (infoArr != null)
        {
            int index = (int)trigger;
            if (index >= 0 && index < infoArr.Length && infoArr[index] != null)
            {
                return infoArr[index];
            }
        }
        return null;
    }

    public static PlotInfo GetRoomLaterPlotInfo(string id)
    {
        PlotInfo info = null;
        roomLaterPlotListDic.TryGetValue(id, out info);
        return info;
    }

    public static PlotInfo GetLevelLaterPlotInfo(string id)
    {
        PlotInfo info = null;
        levelLaterPlotListDic.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Checks the no-room table first, then the room's PlotLater slot, accepting that slot only if
    /// its id equals plotID.
    /// </summary>
    public static PlotInfo GetOtherPlot(string plotID, string roomID)
    {
        PlotInfo info = null;
        otherPlotListDic.TryGetValue(plotID, out info);
        if (info == null)
        {
            PlotInfo plotInfo = GetRoomPlotInfo(roomID, PlotTrigger.PlotLater);
            if (plotInfo != null && plotInfo.id == plotID)
            {
                info = plotInfo;
            }
        }
        return info;
    }


    /// <summary>
    /// Returns null when no room row opens sysEnum.
    /// </summary>
    public static string GetSysOpenRoomValue(SystemManager.SystemEnum sysEnum)
    {
        string room = null;
        openSysDic.TryGetValue(sysEnum,out room);
        return room;
    }

    public static string GetSysOpenLevelValue(SystemManager.SystemEnum sysEnum)
    {
        string level = null;
        levelOpenSysDic.TryGetValue(sysEnum, out level);
        return level;
    }

    /// <summary>
    /// Counts chain plots that open at least one system. The walk starts at the room's RoomPassCity
    /// slot and follows followPlotId through room-later plots until an id is empty or not found, so
    /// the ids must not form a loop. Example: a plot opening one system, then one opening none,
    /// then one opening two gives 2.
    /// </summary>
    public static int GetRoomSysMaxValue(string roomID)
    {
        PlotInfo info = GetRoomPlotInfo(roomID,PlotTrigger.RoomPassCity);
        int index = 0;
        while (info!=null)
        {
            if (info.openSystemArr.Length > 0)
            {
                index++;
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetRoomLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null; 
            }
        }
        return index;
    }

    /// <summary>
    /// Returns the 1-based position of the first plot opening systemEnum, counting only plots that
    /// open some system, or -1. In the example above, a system opened by the third plot returns 2.
    /// </summary>
    public static int GetRoomSysIndexPos(string roomID, SystemManager.SystemEnum systemEnum)
    {
        PlotInfo info = GetRoomPlotInfo(roomID, PlotTrigger.RoomPassCity);
        int index = 0;
        while (info != null)
        {
            if (info.openSystemArr.Length > 0)
            {
                index++;
                foreach (var item in info.openSystemArr)
                {
                    if (item.systemEnum == systemEnum)
                    {
                        return index;
                    }
                }
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetRoomLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return -1;
    }

    public static int GetRoomGuideMaxValue(string roomID)
    {
        PlotInfo info = GetRoomPlotInfo(roomID, PlotTrigger.RoomPassCity);
        int index = 0;
        while (info != null)
        {
            if (info.guideEnum != GuideEnum.none)
            {
                index++;
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetRoomLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return index;
    }

    /// <summary>
    /// Room id "0" is looked up as "100000"; the result counts only plots whose guide is not none.
    /// </summary>
    public static int GetRoomGuideIndexPos(string roomID, GuideEnum guideEnum)
    {
        if (roomID == "0")
        {
            roomID = "100000";
        }
        PlotInfo info = GetRoomPlotInfo(roomID, PlotTrigger.RoomPassCity);
        int index = 0;
        while (info != null)
        {
            if (info.guideEnum != GuideEnum.none)
            {
                index++;
                if (info.guideEnum == guideEnum)
                {
                    return index;
                }
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetRoomLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return -1;
    }



    /// <summary>
    /// The level walks start at the level's trigger-1 plot and follow followPlotId through
    /// level-later plots, counting and numbering like the room walks.
    /// </summary>
    public static int GetLevelSysMaxValue(string lv)
    {
        PlotInfo info = GetLevelPlotInfoByLv(lv);
        int index = 0;
        while (info != null)
        {
            if (info.openSystemArr.Length > 0)
            {
                index++;
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetLevelLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return index;
    }

    public static int GetLevelSysIndexPos(string lv, SystemManager.SystemEnum systemEnum)
    {
        PlotInfo info = GetLevelPlotInfoByLv(lv);
        int index = 0;
        while (info != null)
        {
            if (info.openSystemArr.Length > 0)
            {
                index++;
                foreach (var item in info.openSystemArr)
                {
                    if (item.systemEnum == systemEnum)
                    {
                        return index;
                    }
                }
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetLevelLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return -1;
    }


    public static int GetLevelGuideMaxValue(string lv)
    {
        PlotInfo info = GetLevelPlotInfoByLv(lv);
        int index = 0;
        while (info != null)
        {
            if (info.guideEnum != GuideEnum.none)
            {
                index++;
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetLevelLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return index;
    }

    public static int GetLevelGuideIndexPos(string lv, GuideEnum guideEnum)
    {
        PlotInfo info = GetLevelPlotInfoByLv(lv);
        int index = 0;
        while (info != null)
        {
            if (info.guideEnum != GuideEnum.none)
            {
                index++;
                if (info.guideEnum == guideEnum)
                {
                    return index;
                }
            }
            if (!string.IsNullOrEmpty(info.followPlotId))
            {
                info = GetLevelLaterPlotInfo(info.followPlotId);
            }
            else
            {
                info = null;
            }
        }
        return -1;
    }

    public class PlotInfo
    {
        public string id;
        public TriggerType triggerType;
        public string triggerParm;
        /// <summary>
        /// Stays -1 unless a Rooming row has a skill value; 1 to 3 are positions in openSkillList.
        /// </summary>
        public int skillOpenValue = -1;
        /// <summary>
        /// Set from the room trigger for slot rows and replaced by PlotLater, LevelPassCity or
        /// LevelLater for rows filed in those tables; otherwise NullRoom.
        /// </summary>
        public PlotTrigger roomTrigger;
        public List<string> list;
        //增加开启的系统
        public SystemManager.OpenSysInfo[] openSystemArr;
        public SystemManager.SystemEnum relySystem;
        public GuideEnum guideEnum;
        /// <summary>
        /// Empty or null ends the chain.
        /// </summary>
        public string followPlotId;
    }

}
