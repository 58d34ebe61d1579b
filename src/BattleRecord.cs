/*
 * Keeps the player's per-level battle records and the reward boxes already claimed on each map
 * node, and derives from them which normal and hard levels the player reaches next. InitRecord
 * loads everything from a server JSON object. It feeds each level through UpdateRecord with isInit
 * set, so that CalcNewFightLevel runs only once, after the whole load. Later single updates
 * through UpdateRecord recalculate immediately. The star-box queries combine m_starRecord with the
 * star totals from GetStar.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
public class BattleRecord
{
    /// <summary>
    /// 通过参加有效检查后设置等级段中的关卡为挑战中
    /// 从存档准备进入某难度等级段时调用【判断下一个关卡的可参加与否】
    /// 战斗记录整体上是一个重查重算的过程，非自动也非手动【算是半和谐了，谨记！】
    /// </summary>
    public void CalcNewFightLevel()
    {
        // Finds the hard level with the highest numeric id among the records. Records whose level
        // info is missing, not hard, or has a non-numeric levelId are skipped.
        MapLevelInfo fightLevelInfo = null;
        int fightLevel = -1;
        foreach (var pair in m_records)
        {
            MapLevelInfo info = MapLevelInfo.Get(pair.Key);
            int level;
            if (null != info && info.isHard && int.TryParse(info.levelId, out level) && fightLevel < level)
            {
                fightLevelInfo = info;
                fightLevel = level;
            }
        }
        // With no hard record, node "1"'s first hard level becomes both the highest and the next
        // hard level; this throws if that node or its hard list is absent.
        if (null == fightLevelInfo)
        { //还没有场景Id等于0才去取Map中节点Id等于1的难度节点
            MapNodePrototype prototype = MapNodePrototype.Get("1");
            fightLevelInfo = prototype.hardNodes[0];
            maxFightHardLevel = fightLevelInfo.levelId;
            newFightHardLevel = fightLevelInfo.levelId;
        }
        else
        {
            maxFightHardLevel = fightLevelInfo.levelId;
            newFightHardLevel = string.Empty;
            // The break only leaves the inner loop, so if several nodes hold a hard level whose
            // preMapid is the current maximum, the one in the highest-numbered node wins; if none
            // matches, newFightHardLevel stays empty.
            for ( int j = 1; j < MapNodePrototype.Count(); j++ )
            {
                MapNodePrototype  mapNodepe = MapNodePrototype.Get(j.ToString());
                foreach (var levelInfo in mapNodepe.hardNodes)
                {
                    if (levelInfo.preMapid == maxFightHardLevel)
                    {
                        newFightHardLevel = levelInfo.levelId;
                        break;
                    }
                }
            }
        }

        //第一个Node里固定第一是1，第二个node开始匹配关卡，
        //Map中每个节点去寻求当前下一个可参与关卡
        fightLevelInfo = null;
        // Walks nodes from "1" upward: a node reporting a level in progress ends the search with
        // that level, a node with no playable level ends it too, and otherwise the node's level is
        // kept and the next node is examined.
        for (int i = 1; i < MapNodePrototype.Count(); i++)
        {
            bool isFighting;
            MapNodePrototype mapNodepe = MapNodePrototype.Get(i.ToString());
            if (null == mapNodepe) continue;
            MapLevelInfo nodeLevelInfo;
            mapNodepe.GetFightingLevelIdEx(out isFighting, out nodeLevelInfo);
            if (isFighting)
            { //有挑战中关卡
                fightLevelInfo = nodeLevelInfo;
                break;
            }
            else if (null == nodeLevelInfo)
            { //没有挑战中关卡，发现也没可挑战关，结论是本节点的普通等级段全满星了，可以退出了
                break;
            }
            fightLevelInfo = nodeLevelInfo;
        }

        // Falls back to "1" when even the first examined node offers nothing.
        if (null == fightLevelInfo)
        {
            newFightLevel = "1";
        }
        else
        {
            newFightLevel = fightLevelInfo.levelId;
        }
    }

    /// <summary>
    /// Counts 3 possible stars per level and adds the stars recorded for it, with 0 for levels
    /// without a record. Example: four levels with records of 3 and 2 stars and two unplayed levels
    /// give totalGetStar 5 and totalStar 12.
    /// </summary>
    public void GetStar(MapNodePrototype node, out int totalGetStar, out int totalStar,bool isHard = false)
    {
        List<MapLevelInfo> levelList;
        if (false == isHard)
        {
            levelList = node.nodes;
        }
        else
        {
            levelList = node.hardNodes;
        }
        totalGetStar = 0;
        totalStar = 0;

        for (int i = 0; i < levelList.Count; i++)
        {
            MapLevelInfo levelInfo = levelList[i];
            Record record = GetRecord(levelInfo.levelId);
            int star = 0;
            if (null != record)
            {
                star = record.star;
            }

            totalGetStar += star;
            totalStar += 3;
        }
    }

    public void ClearRecords()
    {
        m_records.Clear();
        m_starRecord.Clear();
    }

    /// <summary> 
    /// 保存关卡的重置状态 
    /// </summary> 
    public void ResetRecords()
    {
        // Only the daily-style counters are zeroed; stars and reset times are kept.
        foreach ( var a in m_records )
        {
            a.Value.enterCount = 0;
            a.Value.buyCount = 0;
        }
    }

    /// <summary>
    /// Unlike GetRecord, never returns null: a level with no record gets a fresh Record with 0
    /// stars and enterCount 1, which is not stored in m_records.
    /// </summary>
    public Record GetLevelRecord(string levelid)
    {
        Record record;
        if (!m_records.TryGetValue(levelid, out record))
        {
            record = new Record(levelid, 0, 1, 0, 0);
        }
        return record;
    }

    public Record GetRecord(string levelid)
    {
        Record record = null;
        if (m_records.TryGetValue(levelid, out record))
        {
            return record;
        }
        return null;
    }

    /// <summary>
    /// Returns the highest numeric normal-level id (below 1000) whose parent node exists, as a
    /// string, or "0" when nothing qualifies. With openAllBarrier set, it returns the last level of
    /// the last node instead.
    /// </summary>
    public String GetCurrentLevelNode(bool ignoreOpenAll = false)
    {

        // The flag is read from the global summoner's battle record, not from this instance's
        // field.
        if (GameData.instance.summoner.battleRecord.openAllBarrier && !ignoreOpenAll)
        {
            MapNodePrototype nodeInfo = MapNodePrototype.GetByIndex(MapNodePrototype.Count() - 1);
            if (null != nodeInfo && nodeInfo.nodes.Count > 0)
            {
                return nodeInfo.nodes[nodeInfo.nodes.Count - 1].levelId;
            }
        }

        if (null == m_records || m_records.Count == 0)
        {
            return "0";
        }
        //通关场景列表
        int lastLevelid = 0;
        foreach (var key in m_records.Keys)
        {
            MapLevelInfo currentLevelInfo = MapLevelInfo.Get(key);
            int levelIdValue = 0;
            // levelIdValue first holds the parsed parentId, for the node lookup, and is then
            // overwritten by the parsed levelId. Example: records "3", "7" and "1005" yield "7",
            // because 1005 fails the below-1000 test.
            if (null != currentLevelInfo && int.TryParse(currentLevelInfo.parentId, out levelIdValue) &&
                MapNodePrototype.Get(levelIdValue.ToString()) != null &&
                int.TryParse(currentLevelInfo.levelId, out levelIdValue) && levelIdValue > lastLevelid && levelIdValue < 1000)
            {
                lastLevelid = levelIdValue;
            }
        }
        return lastLevelid.ToString();
    }

    /// <summary>
    /// Same search as GetCurrentLevelNode, but it keeps only hard levels and has no upper id bound;
    /// an empty record set also yields "0", through the loop.
    /// </summary>
    public String GetCurrentLevelHardNode(bool ignoreOpenAll = false)
    {



        if (GameData.instance.summoner.battleRecord.openAllBarrier && !ignoreOpenAll)
        {
            MapNodePrototype nodeInfo = MapNodePrototype.GetByIndex(MapNodePrototype.Count() - 1);
            if (null != nodeInfo && nodeInfo.hardNodes.Count > 0)
            {
                return nodeInfo.hardNodes[nodeInfo.hardNodes.Count - 1].levelId;
            }
        }

        if (null == m_records)
        {
            return "0";
        }
        //通关场景列表
        int lastLevelid = 0;
        foreach (var pair in m_records)
        {
            MapLevelInfo currentLevelInfo = MapLevelInfo.Get(pair.Key);
            int levelIdValue = 0;
            if (null != currentLevelInfo && int.TryParse(currentLevelInfo.parentId, out levelIdValue) &&
                MapNodePrototype.Get(levelIdValue.ToString()) != null &&
                int.TryParse(currentLevelInfo.levelId, out levelIdValue) && levelIdValue > lastLevelid && currentLevelInfo.isHard)
            {
                lastLevelid = levelIdValue;
            }
        }
        return lastLevelid.ToString();
    }

    /// <summary>
    /// Returns the level info with the highest numeric id below 1000 whose record has fewer than 3
    /// stars, or null when every qualifying record is at 3 stars.
    /// </summary>
    public MapLevelInfo LowLevelNoThreeStar()
    {
        if (null == m_records)
        {
            return null;
        }
        //通关场景列表
        MapLevelInfo resLevel = null;
        int lastLevelid = 0;
        foreach (KeyValuePair<string, Record> pair in m_records)
        {
            MapLevelInfo currentLevelInfo = MapLevelInfo.Get(pair.Key);
            int levelIdValue = 0;
            if (null != currentLevelInfo && int.TryParse(currentLevelInfo.parentId, out levelIdValue) &&
                MapNodePrototype.Get(levelIdValue.ToString()) != null &&
                int.TryParse(currentLevelInfo.levelId, out levelIdValue) && (lastLevelid < levelIdValue && levelIdValue < 1000 && pair.Value.star < 3))
            {
                lastLevelid = levelIdValue;
                resLevel = currentLevelInfo;
            }
        }
        return resLevel;
    }

    /// <summary>
    /// An existing record is overwritten field by field and marked as not first. A new record is
    /// marked first only outside initial loading.
    /// </summary>
    public void UpdateRecord(string levelid, int star, int enterCount, int buyCount, int resetTime, bool isInit = false)
    {
        Record record;
        if (m_records.TryGetValue(levelid, out record))
        {
            record.star = star;
            record.enterCount = enterCount;
            record.buyCount = buyCount;
            record.resetTime = resetTime;
            record.isFirst = false;
        }
        else
        {
            record = new Record(levelid, star, enterCount, buyCount, resetTime);
            if (false == isInit)
            {
                record.isFirst = true;
            }
            m_records.Add(levelid, record);
        }
        // Skipped during InitRecord, which calls CalcNewFightLevel once after all records are
        // loaded.
        if (false == isInit)
        {
            CalcNewFightLevel();
        }
    }

    /// <summary>
    /// One level's progress. The values are held in ObscuredString and ObscuredInt fields and
    /// convert implicitly to string and int.
    /// </summary>
    public class Record
    {
        public Record(string levelId, int star, int enterCount, int buyCount, int resetTime)
        {
            this.levelId = levelId;
            this.star = star;
            this.enterCount = enterCount;
            this.buyCount = buyCount;
            this.resetTime = resetTime;
        }

        /// <summary>
        /// True only when the given star count is strictly higher than the stored one.
        /// </summary>
        public bool IsNeedUpdate(int star)
        {
            return this.star < star;
        }

        public ObscuredString levelId;
        public ObscuredInt star;
        public ObscuredInt enterCount;
        public ObscuredInt buyCount = 0;
        public ObscuredInt resetTime;
        public bool isFirst;
    }

    /// <summary>
    /// These three are written by CalcNewFightLevel; newFightHardLevel may be empty when no hard
    /// level follows the highest one reached.
    /// </summary>
    public string maxFightHardLevel;
    public string newFightHardLevel;
    public string newFightLevel = "1";


    public bool openAllBarrier = false;

    /// <summary>
    /// Level id to record, filled by UpdateRecord.
    /// </summary>
    Dictionary<string, Record> m_records = new Dictionary<string, Record>();
    /// <summary>
    /// Node id to the indices of the star boxes already claimed there.
    /// </summary>
    Dictionary<int, List<int>> m_starRecord = new Dictionary<int, List<int>>();

    /// <summary>
    /// 按等级段初始化战斗记录
    /// </summary>
    /// <param name="barriers">等级段</param>
    public void InitRecord(JSONObject barriers)
    {
        // Clears both dictionaries first, so the JSON replaces all earlier state rather than
        // merging with it.
        ClearRecords();

        JSONObject barriersStar = barriers.getJSONObject("barriers");
        JSONObject barrierTimes = barriers.getJSONObject("barrierTimes");
        // "barriers" and "barrierTimes" are read unconditionally, while buy counts and reset times
        // are optional and default to 0 per level.
        JSONObject barrierBuyTimes = barriers.has("barrierBuyTimes") ? barriers.getJSONObject("barrierBuyTimes") : null;
        JSONObject barrierResetTim = barriers.has("barrierResetTimeMap") ? barriers.getJSONObject("barrierResetTimeMap") : null;

        openAllBarrier = barriers.getBoolean("openAllBarrier");
        string[] names = JSONObject.getNames(barriersStar);
        foreach (string levelid in names)
        {
            int enterCount = (barrierTimes.has(levelid)) ? barrierTimes.getInt(levelid) : 0;
            int buyCount = (barrierBuyTimes != null && barrierBuyTimes.has(levelid)) ? barrierBuyTimes.getInt(levelid) : 0;
            int retTim = (barrierResetTim != null && barrierResetTim.has(levelid)) ? barrierResetTim.getInt(levelid) : 0;
            // Each key of "barriers" is a level id and its value is that level's star count.
            UpdateRecord(levelid, barriersStar.getInt(levelid), enterCount, buyCount, retTim, true);
        }
        CalcNewFightLevel();

        JSONObject starRecords = barriers.has("fullStar") ? barriers.getJSONObject("fullStar") : null;
        if (null != starRecords)
        {
            names = JSONObject.getNames(starRecords);

            foreach (string node in names)
            {
                // int.Parse throws on a non-numeric node key, unlike the TryParse used by the
                // per-node queries below.
                int nodeIdx = int.Parse(node);
                List<int> box = new List<int>();
                m_starRecord[nodeIdx] = box;

                JSONArray boxes = starRecords.getJSONArray(node);
                for (int i = 0; i < boxes.Count(); i++)
                {
                    box.Add(boxes.getInt(i));
                }
            }
        }

        // Set only once loading has finished, after the records, the recalculation and the box
        // lists.
        s_sendReqDupProgressFinish = true;
    }

    /// <summary>
    /// Records box idx as claimed on node; a non-numeric node is ignored, and a box already in the
    /// list is logged as an error instead of being added twice.
    /// </summary>
    public void UpdateNodeStar(string node, int idx)
    {
        int nodeIdx;
        if (!int.TryParse(node, out nodeIdx))
        {
            return;
        }
        List<int> box;
        if (!m_starRecord.TryGetValue(nodeIdx, out box))
        {
            box = new List<int>();
            m_starRecord[nodeIdx] = box;
        }
        //如果我们的数据是可靠的，不应该会出现重复领奖的记录
        if (!box.Contains(idx))
        {
            box.Add(idx);
        }
        else
        {
            Debuger.LogError(string.Format("重复设置了关卡的宝箱记录，节点：{0}，宝箱索引：{1}", node, idx));
        }
    }

    /// <summary>
    /// A non-numeric node counts as already claimed, so callers treat it as not claimable; a node
    /// with no list has claimed nothing.
    /// </summary>
    public bool IsGetStarBox(string node, int idx)
    {
        int nodeIdx;
        if (!int.TryParse(node, out nodeIdx))
        {
            return true;
        }
        List<int> box;
        if (!m_starRecord.TryGetValue(nodeIdx, out box))
        {
            return false;
        }
        return box.IndexOf(idx) != -1;
    }

    /// <summary>
    /// Full when the claimed-box count equals the node's number of star rewards. A non-numeric node
    /// reports true, and an unknown node or one without a list reports false.
    /// </summary>
    public bool IsGetAllStar(string node)
    {
        int nodeIdx;
        if (!int.TryParse(node, out nodeIdx))
        {
            return true;
        }
        MapNodePrototype nodePt = MapNodePrototype.Get(node);
        if (nodePt == null)
        {
            return false;
        }
        List<int> box;
        if (!m_starRecord.TryGetValue(nodeIdx, out box))
        {
            return false;
        }
        return box.Count == nodePt.starRewards.Count;
    }

    /// <summary>
    /// Counts unclaimed boxes whose star threshold is reached by the normal-level stars of the
    /// node. Example: thresholds 6, 12 and 18, 13 stars collected and box 0 already claimed give 1.
    /// </summary>
    public int StarCanGetCount(string node)
    {
        int nodeIdx;
        if (!int.TryParse(node, out nodeIdx))
        {
            return 0;
        }
        MapNodePrototype nodePt = MapNodePrototype.Get(node);
        if (nodePt == null)
        {
            return 0;
        }
        List<int> box;
        if (!m_starRecord.TryGetValue(nodeIdx, out box))
        {
            box = new List<int>();
        }
        int totalGetStar;
        int totalStar;
        GetStar(nodePt, out totalGetStar, out totalStar, false);

        int count = 0;
        for (int i = 0; i < nodePt.starRewards.Count; i++)
        {
            if (box.IndexOf(i) != -1)
            {
                continue;
            }
            if (nodePt.starRewards[i].star <= totalGetStar)
            {
                count++;
            }
        }
        return count;
    }
    public bool s_sendReqDupProgressFinish = false;

    /// <summary>
    /// 得到节点的关数
    /// </summary>
    /// <returns>当前节点数</returns>
    public int GetCurrentMapNode()
    {
        // With every level opened, the id of the last node is returned.
        if (openAllBarrier)
        {
            MapNodePrototype nodeInfo = MapNodePrototype.GetByIndex(MapNodePrototype.Count() - 1);
            if (null != nodeInfo)
            {
                return int.Parse(nodeInfo.id);
            }
        }

        if (null == m_records)
        {
            MapNodePrototype nowNodeInfo = MapNodePrototype.GetByIndex(0);
            if (null != nowNodeInfo)
            {
                return int.Parse(nowNodeInfo.id);
            }
        }
        //通关场景列表
        int nodeIdTemp = 1;
        // nodeIdTemp starts at 1 and rises to the highest parentId among the recorded levels; ids
        // that fail to parse come back as -1 and never raise it.
        int tempId = 0;
        foreach (var pair in m_records)
        {
            MapLevelInfo resLevel = MapLevelInfo.Get(pair.Key);
            if (null != resLevel)
            {
                tempId = PackTool.Util.ToInt(resLevel.parentId, -1);
                if (nodeIdTemp < tempId)
                {
                    nodeIdTemp = tempId;
                }
            }
        }
        // Advances one node when any level of the following node can already be entered. Example:
        // records in nodes 1 and 2 plus an enterable level in node 3 give 3.
        MapNodePrototype nextNode = MapNodePrototype.Get((nodeIdTemp + 1).ToString());
        if (nextNode != null)
        {
            foreach (MapLevelInfo level in nextNode.nodes)
            {
                if (level.isEnterScene())
                {
                    return nodeIdTemp + 1;
                }
            }
        }
        return nodeIdTemp;
    }
}
