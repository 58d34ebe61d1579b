/*
 * Loads map nodes from WorldNode.csv and then attaches star rewards from MapsReward.csv, keeping
 * them in a static registry keyed by node id. Each node's level lists are filled later by
 * MapLevelInfo.Init, so this Init has to run first. The instance methods pick the level to play
 * next by scanning the node's normal levels against battle records and isEnterScene, and they step
 * to neighbouring nodes through numeric ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

public class MapNodePrototype
{
    public string id;
    public string name;
    public string icon;
    public List<LevelStarReward> starRewards = new List<LevelStarReward>();
    public List<MapLevelInfo> nodes = new List<MapLevelInfo>();
    public List<MapLevelInfo> hardNodes = new List<MapLevelInfo>();

    /// <summary>
    /// The registry of nodes; GetByIndex walks it in the dictionary's enumeration order.
    /// </summary>
    static Dictionary<string, MapNodePrototype> MapNodeList = new Dictionary<string, MapNodePrototype>();

    /// <summary>
    /// A repeated node id reuses the same object, and the later row overwrites its name and icon.
    /// </summary>
    public static void Init()
    {
        MapNodeList.Clear();
        CsvReader cr = new CsvReader();
        cr.LoadURL("Data/Config/WorldNode.csv");
        int index = 0;
        for(int i = 0; i < cr.getYCount(); ++i)
        {
            index = 0;
            string k = cr.getStr(i, index++);
            MapNodePrototype value;
            if(MapNodePrototype.MapNodeList.TryGetValue(k, out value) == false)
            {
                value = new MapNodePrototype();
                MapNodePrototype.MapNodeList[k] = value;
            }
            value.id = k;
            value.name = cr.getStr(i,index++);
            value.icon = cr.getStr(i, index++);
        }

        // Reward rows for unknown nodes are ignored, and a later row for the same node replaces
        // its reward list.
        cr.LoadURL("Data/Config/MapsReward.csv");

        for (int i = 0; i < cr.getYCount(); ++i)
        {
            index = 0;
            string k = cr.getStr(i, index++);
            MapNodePrototype value = MapNodePrototype.Get(k);
            if(value == null)
            {
                continue;
            }

            value.starRewards = LevelStarReward.ParseAll(cr.getStr(i, index++));
        }
    }
    public static MapNodePrototype Get(string id)
    {
        MapNodePrototype value = null;
        if (MapNodePrototype.MapNodeList.TryGetValue(id, out value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Walks the registry linearly and returns null when the index is out of range.
    /// </summary>
    public static MapNodePrototype GetByIndex(int index)
    {
        int i = 0;
        foreach(var value in MapNodePrototype.MapNodeList.Values)
        {
            if(i.Equals(index))
            {
                return value;
            }
            i++;
        }
        return null;
    }

    internal static int Count()
    {
        return MapNodePrototype.MapNodeList.Count;
    }

    /// <summary>
    /// Returns the first enterable level that has no record. If every enterable level has a record,
    /// it returns the last level. It returns null when the list is empty or no level is enterable.
    /// For example, with three levels where the first two have records and the third is unlocked,
    /// it returns the third.
    /// </summary>
    public MapLevelInfo GetFightingLevelId()
    {
        bool isNew = true;
        MapLevelInfo maxLevel = null;
        for(int i = 0; i < nodes.Count; ++i)
        {
            MapLevelInfo mapLevelInfo = nodes[i];
            BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(mapLevelInfo.levelId);
            if(mapLevelInfo.isEnterScene())
            {
                isNew = false;
            }
            if(maxLevel == null && mapLevelInfo.isEnterScene() && record == null)
            {
                maxLevel = mapLevelInfo;
            }

            if (maxLevel == null && i == nodes.Count - 1)
            {
                maxLevel = mapLevelInfo;
            }
        }

        if(isNew || maxLevel == null)
        {
            return null;
        }
        return maxLevel;
    }
    /// <summary>
    /// Adds one to the numeric id, so "3" leads to "4"; a non-numeric id, or a missing neighbour,
    /// gives null.
    /// </summary>
    public MapNodePrototype GetNext()
    {
        int map;
        if (int.TryParse(this.id, out map) == false)
        {
            return null;
        }

        map++;
        return MapNodePrototype.Get(map.ToString());
    }

    public MapNodePrototype GetPrev()
    {
        int map;
        if (int.TryParse(this.id, out map) == false)
        {
            return null;
        }

        map--;
        return MapNodePrototype.Get(map.ToString());
    }

    /// <summary>
    /// Makes the same choice as GetFightingLevelId. isNew is true when the chosen level has no
    /// record, and false when the choice fell back to the last level or info is null.
    /// </summary>
    public void GetFightingLevelIdEx(out bool isNew, out MapLevelInfo info)
    {
        bool bnew = true;
        isNew = false;
        MapLevelInfo maxLevel = null;
        for (int i = 0; i < nodes.Count; ++i)
        {
            MapLevelInfo mapLevelInfo = nodes[i];
            BattleRecord.Record record = GameData.instance.summoner.battleRecord.GetRecord(mapLevelInfo.levelId);
            if (mapLevelInfo.isEnterScene())
            {
                bnew = false;
            }
            if (maxLevel == null && mapLevelInfo.isEnterScene() && record == null)
            {
                maxLevel = mapLevelInfo;
                isNew = true;
            }

            if (maxLevel == null && i == nodes.Count - 1)
            {
                isNew = false;
                maxLevel = mapLevelInfo;
            }
        }

        if (bnew || maxLevel == null)
        {
            info = null;
        }
        else
        {
            info = maxLevel;
        }
    }

}
