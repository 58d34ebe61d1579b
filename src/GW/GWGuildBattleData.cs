/*
 * Holds the client-side guild war state and answers queries against the sub-record that matches
 * the current GWBattleMap.State. Each phase has its own object: stop data, a prepare record with
 * the own-side Local map, a battling record that adds the enemy map and the fire target, and a
 * battled record that adds the winner. guildid, GetLocal and the aura flags all switch on state.
 * So state must name the phase whose record has been filled, or these readers return empty
 * defaults.
 */
using System.Collections.Generic;

namespace GW
{
    /// <summary>
    /// 直接由client维护的数据结构
    /// </summary>
    public class GWGuildBattleData
    {
        public int limitBattle; //上场人数
        public bool isHeader;   //是否会长
        public int season;
        /// <summary>
        /// Starts in Stop, so until state changes, guildid reads stop.guildid, GetLocal returns
        /// null and both aura flags are false.
        /// </summary>
        public GWBattleMap.State state = GWBattleMap.State.Stop;
        public PrepareData prepare = new PrepareData();
        public StopData stop = new StopData();
        public BattlingData battling = new BattlingData();
        public BattledData battled = new BattledData();
       

        public class PrepareData
        {
            public long endtime;    //战斗开始时间   
            public GuildData self = new GuildData();
            public GuildData enemy = new GuildData();
            /// <summary>
            /// Keyed by the Local's integer id; SortedDictionary iterates in ascending id order.
            /// </summary>
            public SortedDictionary<int, Local> selfList = new SortedDictionary<int, Local>();
        }

        public class StopData
        {
            public long guildid;   //没有公会时为0
            public bool isCanBattle;
            public long endTime;    //战斗开始时间     
            public bool isEnd;
        }

        public class BattlingData : PrepareData
        {
            public SortedDictionary<int, Local> enemyList = new SortedDictionary<int, Local>();
            public Local fireLocal;

            /// <summary>
            /// Sums config.guildScore over every Local in both maps and credits each by its
            /// currentSelf flag, not by which map holds it. Example: selfList has scores 10
            /// (currentSelf) and 20 (not), and enemyList has 30 (currentSelf); the result is self
            /// 40, enemy 20. Empty maps give 0 and 0.
            /// </summary>
            public void GetScoreByMin(out int self,out int enemy)
            {
                self = 0;
                enemy = 0;
                foreach (var item in selfList)
                {
                    if (item.Value.currentSelf)
                    {
                        self += item.Value.config.guildScore;
                    }
                    else
                    {
                        enemy += item.Value.config.guildScore;
                    }
                }
                foreach (var item in enemyList)
                {
                    if (item.Value.currentSelf)
                    {
                        self += item.Value.config.guildScore;
                    }
                    else
                    {
                        enemy += item.Value.config.guildScore;
                    }
                }
            }
        }

        public class BattledData : BattlingData
        {
            public long winGuildid;
            /// <summary>
            /// Returns self when winGuildid equals self.id and enemy otherwise, so any id that does
            /// not match, including 0, yields enemy.
            /// </summary>
            public GuildData win { get { return winGuildid == self.id ? self : enemy; } }
        }

        /// <summary>
        /// Reads the own guild id from the record of the current phase; a state value outside the
        /// four handled cases gives 0.
        /// </summary>
        public long guildid
        {
            get
            {
                switch (state)
                {
                    case GWBattleMap.State.Prepare: return prepare.self.id;
                    case GWBattleMap.State.Battling: return battling.self.id;
                    case GWBattleMap.State.Battled: return battled.self.id;
                    case GWBattleMap.State.Stop: return stop.guildid;
                }
                return 0;
            }
        }

        /// <summary>
        /// Looks up a Local by id in the current phase's own map (isStartSelf true) or enemy map
        /// (false). Prepare has only the own map, so three cases return null: a false flag in
        /// Prepare, the Stop state, and an id that is not present, since TryGetValue leaves local
        /// null on a miss.
        /// </summary>
        public Local GetLocal(int id, bool isStartSelf)
        {
            Local local = null;
            switch (state)
            {
                case GWBattleMap.State.Battling:
                    if (isStartSelf)
                    {
                        if (battling.selfList.TryGetValue(id, out local))
                        {
                            return local;
                        }
                    }
                    else
                    {
                        if (battling.enemyList.TryGetValue(id, out local))
                        {
                            return local;
                        }
                    }
                    break;
                case GWBattleMap.State.Battled:
                    if(isStartSelf)
                    {
                        if (battled.selfList.TryGetValue(id, out local))
                        {
                            return local;
                        }
                    }else
                    {
                        if (battled.enemyList.TryGetValue(id, out local))
                        {
                            return local;
                        }
                    }                   
                    break;
                case GWBattleMap.State.Prepare:
                    if (isStartSelf)
                    {
                        if (prepare.selfList.TryGetValue(id, out local))
                        {
                            return local;
                        }
                    }
                    break;
            }
            return local;
        }

        /// <summary>
        /// True only while Battling, with an aura slot configured (AuraID not -1) and that slot
        /// held by this side; the indexer requires AuraID to be a key of battling.selfList.
        /// </summary>
        public bool isSelfAura
        {
            get
            {
                if (state != GWBattleMap.State.Battling)
                {
                    return false;
                }
                if (GWConfig.AuraID == -1)
                {
                    return false;
                }
                return battling.selfList[GWConfig.AuraID].currentSelf == true;
            }
        }

        /// <summary>
        /// Mirrors isSelfAura on the enemy map: true when the aura slot there has currentSelf
        /// false; AuraID must be a key of battling.enemyList.
        /// </summary>
        public bool isEnemyAura
        {
            get
            {
                if (state != GWBattleMap.State.Battling)
                {
                    return false;
                }
                if (GWConfig.AuraID == -1)
                {
                    return false;
                }
                return battling.enemyList[GWConfig.AuraID].currentSelf == false;
            }
        }
    }
}
