/*
 * Data holders for the guild-war screens. Local stores one stronghold's id, starting and current
 * ownership, battle flag, member count and protection time; it reads them from a JSONObject and
 * looks up its GWConfig on demand. GWStrongData adds the teams posted at a stronghold and a
 * capacity check against that config. The other classes are plain field bags filled elsewhere and
 * read by the UI panels: guild totals, member rows, rankings, round results, hero states and team
 * selection.
 */
using JALVIVO;
using System.Collections.Generic;
using UnityEngine;

namespace GW {
    public class Local
    {
        public int id{get;set;}
        public bool isOwnerSelf{get;set;}
        public bool currentSelf{get;set;}
        public bool isBattling;
        public int currentTotal;
        //保护时间
        public long protectTime;
        /// <summary>
        /// id 有效性
        /// </summary>
        /// <returns></returns>
        public bool isVaild(){
            // An id of zero or below counts as invalid, so a freshly constructed Local with id 0
            // is invalid until InitByJson assigns spotId.
            return id <= 0 ? false : true;
        }
        public bool isSame(Local l){
            if (this == l) return true;
            // Only id and starting ownership are compared; currentSelf, protectTime, currentTotal
            // and isBattling are ignored, so two snapshots of one stronghold taken at different
            // times count as the same.
            if (id == l.id && this.isOwnerSelf == l.isOwnerSelf) return true;
            return false;
        }
        public void InitByJson(JSONObject json){
            id = json.getInt("spotId");
            // "startOwn" is checked first and "starOwn" second; in both, 0 means the own side.
            // Only when neither key exists does the code read "type" for currentSelf and default
            // isOwnerSelf to true.
            if(json.has("startOwn")){
                this.isOwnerSelf = json.getInt("startOwn") == 0 ? true : false;
            } else if (json.has("starOwn")){
                this.isOwnerSelf = json.getInt("starOwn") == 0 ? true : false;
            } else {
                //当前据点的拥有情况，0：自己，1：敌人
                this.currentSelf = json.getInt("type") == 0 ? true : false;
                //初始据点渲染情况，0：自己，1：敌人
                isOwnerSelf = true;
            }
            // Runs after the branch above, so "currenOwn" overrides a currentSelf taken from
            // "type": type=1 with currenOwn=0 ends with currentSelf true.
            if (json.has("currenOwn")){
                this.currentSelf = json.getInt("currenOwn") == 0 ? true : false;
            }
            // Each optional key is applied only when present, so a reused Local keeps its previous
            // protectTime, member count and battle flag when a message omits them.
            if (json.has("protectTime")){
                protectTime = json.getLong("protectTime");
            }
            if (json.has("memberNum")){
                currentTotal = json.getInt("memberNum");
            }
            if (json.has("isFight")){
                isBattling = json.getBoolean("isFight");
            }
        }
        /// <summary>
        /// Writes only spotId and startOwn, with 0 for own side and 1 for enemy, which is the
        /// inverse of how InitByJson reads startOwn; the other fields are not written.
        /// </summary>
        public void GetByJson(JSONObject json){
            json.put("spotId",id);
            json.put("startOwn",isOwnerSelf ? 0 : 1);
        }
        GWConfig config_;
        public GWConfig config{
            get{
                // The cached config is fetched again whenever id no longer matches it. A missing
                // entry is replaced by GWConfig.Empty, so this getter never returns null.
                if (config_ == null || config_.id != this.id){
                        config_ = GWConfig.Get(id);
                    if (config_ == null){
                        config_ = GWConfig.Empty;
                    }
                }
                return config_;
            }
        }
    }
    public class GWStrongData : Local
    {
        public GWGuildBattleData battleData;
        public bool isGuildHeader;
        public List<Team> Teams = new List<Team>();
        public bool isFull{
            get{
                // The stronghold counts as full once the number of posted teams reaches the
                // config's teamTotal.
                if (Teams.Count >= config.teamTotal){
                    return true;
                }
                return false;
            }
        }
        public int battleNeed{
            // Reads battleData directly, so battleData must be assigned before this property is
            // used.
            get{return battleData.limitBattle;}
        }
        public class Team{
            public long sumid;
            public int teamid;
            public string name;
            public int battle;
            public int level;
            public List<string> heros;
            public bool isBattling;

            public bool isSelf{
                get{
                    // Returns false when no game data or summoner is loaded; otherwise the team is
                    // the player's own when its sumid equals the summoner's dbid.
                    if (GameData.instance == null || GameData.instance.summoner == null){
                        return false;
                    }
                    return GameData.instance.summoner.id.dbid == sumid ? true : false;
                }
            }
        }
    }
    public class GWGuidData{
        public string Name;
        public long id;//帮会的id
        public int Score;
        public int scoreSpeed;
        public int localNum;
        public List<MemberInfo> Members = new List<MemberInfo>();
    }
    public class MemberInfo{
        public long id;
        public string iconid;
        public int level;
        public string name;
        public int score;
    }
    public class GWBattleData{
        public GWGuidData self;
        public GWGuidData enemy;
    }
    public class GWProgressData{
        public class Result{
            public string name;//对手的名字
            public RT winType;//胜负的
            public long pretime;//自定义的结束时间，在客户端动画的时候，需要匹配时间
            public long begintime;//应该是结束时间
            public Result(){}
            /// <summary>
            /// Argument order is (name, winType, begintime, pretime): the third argument goes to
            /// begintime and the fourth to pretime.
            /// </summary>
            public Result(string n,RT rt,long b,long p){
                name = n;
                winType = rt;
                begintime = b;
                pretime = p;
            }
            public enum RT{
                /// <summary>
                /// Null marks a round with no result yet; the progress row uses it to tell a
                /// running round from a decided one.
                /// </summary>
                Null = -1,Lost = 0,Win = 1
            }
        }
        public int current;
        public bool hasJoin;//是否已经加入帮会
        public int winNum;
        public List<Result> Results = new List<Result>();
        public long endtime;
        public bool isEnd(){
            // Returns true while server time is still before endtime, because the difference is
            // then negative; once endtime is reached it returns false.
            if ((ServerTimeSynch.GetServerTime() - UIHelper.JavaTicks2DateTime(endtime)).Ticks < 0){
                return true;
            }
            return false;
        }
    }
    public class GuildData{
        public long id;
        public string name;
        public int score;
        public int level;
        public string headerName;
        public int scoreByMin;
    }
    public class GWRankingGuildData : GuildData{
        public int ranking;
        public int winTotal;
        public int scoreTotal;
        public int playNum;
    }
    public class GWMemberRankingData{
        public long id;
        public int ranking;
        public string name;
        public int battle;
        public int level;
        public int scoreTotal;
        public int vipLv;
    }
    public class GWHeroInfo{
        public string heroid;
        public int currentHp;
        public int maxHp;
        public Local local;
        public int teamid;
        public int battle;
        public int sortid;
        public long relivetime;
    }
    public class GWSelectBattleData{
        //战斗情况
        public List<GWHeroInfo> heroList = new List<GWHeroInfo>();
        //当前据点
        public Local currentLocal;
        //队伍的id
        public int teamid;
        //已经选择的列表
        public List<string> selects;
    }
}
