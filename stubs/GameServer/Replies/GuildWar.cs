// Stand-in for the game's servers: the guild war replies (module 56, GuildWarMgr's
// GUILDBATTLE_MODULE), from the guildWar part of the player state (the season, the guilds
// matched, with the start of their first battle where they were matched later, the player's
// heroes, the teams at each guild's strongholds with their heroes' life, the points) and the guild
// part; the strongholds come from the game's union/FactionSpotTemplet.csv, and the war's weekly
// battle, which its stages follow on the servers' clock, from its GameNoticeItems.csv (notice 11,
// the guild war's).
using System;
using System.Collections.Generic;

namespace GameServer
{
    static class GuildWar
    {
        const byte Module = 56;

        /// <summary>
        /// Stages of the war (GuildWarMgr.GetGuildInfo): no war for the guild, teams set up, the
        /// battle, its result.
        /// </summary>
        const int Stop = 0, Prepare = 1, Battling = 2, Battled = 3;

        static JSONObject War(GameTcpServer.Connection con)
        {
            return con.State.Json.getJSONObject("guildWar");
        }

        static JSONObject Summoner(GameTcpServer.Connection con)
        {
            return con.State.Json.getJSONObject("summoner");
        }

        /// <summary>
        /// The player's guild, or null.
        /// </summary>
        static JSONObject MyGuild(GameTcpServer.Connection con)
        {
            JSONObject guild = con.State.Json.getJSONObject("guild");
            return Guild.Find(guild, guild.getLong("inUnionId"));
        }

        /// <summary>
        /// The match of the guild this season (the two guilds' ids, and the start of their first
        /// battle where they were matched later), or null.
        /// </summary>
        static JSONArray Pair(GameTcpServer.Connection con, JSONObject union)
        {
            JSONArray matches = War(con).getJSONArray("matches");
            for (int i = 0; i < matches.Count(); i++)
                if (matches.getJSONArray(i).getLong(0) == union.getLong("id") || matches.getJSONArray(i).getLong(1) == union.getLong("id"))
                    return matches.getJSONArray(i);
            return null;
        }

        /// <summary>
        /// The guild the player's guild is matched against this season, or null.
        /// </summary>
        static JSONObject Opponent(GameTcpServer.Connection con, JSONObject mine)
        {
            JSONArray pair = Pair(con, mine);
            return pair == null ? null : Guild.Find(con.State.Json.getJSONObject("guild"), pair.getLong(pair.getLong(0) == mine.getLong("id") ? 1 : 0));
        }

        /// <summary>
        /// A new guild is matched for the coming week's battle against the first guild that has
        /// no opponent, as the guilds of the state are (the caller holds the lock).
        /// </summary>
        internal static void Match(GameTcpServer.Connection con, JSONObject union)
        {
            JSONArray unions = con.State.Json.getJSONObject("guild").getJSONArray("unions");
            for (int i = 0; i < unions.Count(); i++)
                if (unions.getJSONObject(i) != union && Opponent(con, unions.getJSONObject(i)) == null)
                {
                    War(con).getJSONArray("matches").put(new JSONArray().put(union.getLong("id")).put(unions.getJSONObject(i).getLong("id")).put(NextStart()));
                    return;
                }
        }

        /// <summary>
        /// The stage of the player's guild: Stop without a match; else the battle while the
        /// servers' clock is in the week's battle, its result from its end until the week is over
        /// (where the guild has had the battle), and else the teams set up.
        /// </summary>
        static int Stage(GameTcpServer.Connection con, JSONObject mine)
        {
            if (Opponent(con, mine) == null)
                return Stop;
            JSONArray pair = Pair(con, mine);
            DateTime start = Start();
            if (Clock.Now >= start)
                return Battling;
            bool fought = pair.Count() < 3 || pair.getLong(2) <= Clock.Millis(start.AddDays(-7));
            return fought && Clock.Now < WeekStart(start) ? Battled : Prepare;
        }

        /// <summary>
        /// The start of the week (Monday, 0:00) of that time.
        /// </summary>
        static DateTime WeekStart(DateTime time)
        {
            return time.Date.AddDays(-(((int)time.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// The week's battle of notice 11 in GameNoticeItems.csv ("day,hour,minute,minutes", day 1
        /// Monday): the start of the one running, or else of the next, weeks later; and its minutes.
        /// </summary>
        static DateTime Start(int weeksLater, out int minutes)
        {
            minutes = 0;
            foreach (string[] row in PlayerState.Table("Data/Config/GameNoticeItems.csv"))
            {
                if (row[0] != "11")
                    continue;
                string[] week = string.Join(",", row, 5, row.Length - 5).Trim('"').Split('|')[0].Split(',');
                DateTime now = Clock.Now;
                int today = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
                DateTime start = now.Date.AddDays(int.Parse(week[0]) - today).AddHours(int.Parse(week[1])).AddMinutes(int.Parse(week[2]));
                minutes = int.Parse(week[3]);
                if (start.AddMinutes(minutes) < now)
                    start = start.AddDays(7);
                return start.AddDays(7 * weeksLater);
            }
            return DateTime.MaxValue;
        }

        static DateTime Start()
        {
            int minutes;
            return Start(0, out minutes);
        }

        /// <summary>
        /// The start of the week's battle (weeks later), in Java milliseconds.
        /// </summary>
        static long NextStart(int weeksLater = 0)
        {
            int minutes;
            return Clock.Millis(Start(weeksLater, out minutes));
        }

        /// <summary>
        /// When the stage of the player's guild ends: the battle's start before it, its end in it,
        /// the week's end after it.
        /// </summary>
        static long StageEnd(int stage)
        {
            int minutes;
            DateTime start = Start(0, out minutes);
            return Clock.Millis(stage == Battling ? start.AddMinutes(minutes) : stage == Battled ? WeekStart(start) : start);
        }

        /// <summary>
        /// The strongholds of FactionSpotTemplet.csv: id and the teams each holds.
        /// </summary>
        static Dictionary<int, int> SpotTeams()
        {
            var spots = new Dictionary<int, int>();
            foreach (string[] row in PlayerState.Table("Data/Config/union/FactionSpotTemplet.csv"))
                spots[int.Parse(row[0])] = int.Parse(row[3]);
            return spots;
        }

        /// <summary>
        /// The teams at a guild's stronghold (made empty where the state has none).
        /// </summary>
        static JSONArray Teams(GameTcpServer.Connection con, long guildId, int spotId)
        {
            JSONObject spots = War(con).getJSONObject("spots");
            if (!spots.has(guildId.ToString()))
                spots.put(guildId.ToString(), new JSONObject());
            JSONObject guildSpots = spots.getJSONObject(guildId.ToString());
            if (!guildSpots.has(spotId.ToString()))
                guildSpots.put(spotId.ToString(), new JSONArray());
            return guildSpots.getJSONArray(spotId.ToString());
        }

        static void SetTeams(GameTcpServer.Connection con, long guildId, int spotId, JSONArray teams)
        {
            Teams(con, guildId, spotId);
            War(con).getJSONObject("spots").getJSONObject(guildId.ToString()).put(spotId.ToString(), teams);
        }

        /// <summary>
        /// The strongholds of a guild taken in the battle (made empty where none are).
        /// </summary>
        static JSONArray Taken(GameTcpServer.Connection con, long guildId)
        {
            JSONObject taken = War(con).has("taken") ? War(con).getJSONObject("taken") : new JSONObject();
            War(con).put("taken", taken);
            if (!taken.has(guildId.ToString()))
                taken.put(guildId.ToString(), new JSONArray());
            return taken.getJSONArray(guildId.ToString());
        }

        static JSONObject Spot(GameTcpServer.Connection con, long guildId, int spotId, bool own)
        {
            bool taken = false;
            for (int i = 0; i < Taken(con, guildId).Count(); i++)
                taken |= Taken(con, guildId).getInt(i) == spotId;
            JSONObject spot = new JSONObject();
            spot.put("spotId", spotId);
            spot.put("startOwn", own ? 0 : 1);
            spot.put("currenOwn", own != taken ? 0 : 1);
            spot.put("protectTime", 0);
            spot.put("memberNum", Teams(con, guildId, spotId).Count());
            spot.put("isFight", false);
            return spot;
        }

        static int Point(GameTcpServer.Connection con, long guildId)
        {
            JSONObject points = War(con).getJSONObject("points");
            return points.has(guildId.ToString()) ? points.getJSONObject(guildId.ToString()).getInt("point") : 0;
        }

        /// <summary>
        /// The war as the guild's map shows it: the season and its stage, and in a war the two
        /// guilds and the strongholds (the player's guild's first, then the other's in and after
        /// the battle); after it, whether the guild won (its points above the other's).
        /// </summary>
        [Reply(1, Module)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                if (mine == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject war = War(con), enemy = Opponent(con, mine), info = new JSONObject();
                int stage = Stage(con, mine);
                info.put("fight", war.getInt("fight"));
                info.put("season", war.getInt("season"));
                info.put("stage", stage);
                info.put("isDeserve", enemy != null);
                info.put("factionId", mine.getLong("id"));
                info.put("startDate", StageEnd(stage));
                if (stage != Stop)
                {
                    info.put("factionName", mine.getString("name"));
                    info.put("factionPoint", Point(con, mine.getLong("id")));
                    info.put("lv", mine.getInt("level"));
                    info.put("name", mine.getString("bossName"));
                    info.put("opponentFactionId", enemy.getLong("id"));
                    info.put("opponentFactionName", enemy.getString("name"));
                    info.put("opponentFactionPoint", Point(con, enemy.getLong("id")));
                    info.put("lv1", enemy.getInt("level"));
                    info.put("name1", enemy.getString("bossName"));
                    JSONArray spots = new JSONArray();
                    foreach (int id in SpotTeams().Keys)
                        spots.put(Spot(con, mine.getLong("id"), id, true));
                    foreach (int id in SpotTeams().Keys)
                        if (stage == Battling || stage == Battled)
                            spots.put(Spot(con, enemy.getLong("id"), id, false));
                    info.put("factionSpotInfos", spots);
                    info.put("isWin", Point(con, mine.getLong("id")) > Point(con, enemy.getLong("id")));
                    info.put("spotId", 0);
                    info.put("type", 0);
                }
                con.Send(request.cmdid, request.module, info);
            }
        }

        /// <summary>
        /// The least fight a team needs (the guild leader's setting): the new value, or -1 for a
        /// player who does not lead the guild.
        /// </summary>
        [Reply(2, Module)]
        static void SetLimit(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                bool leader = con.State.Json.getJSONObject("guild").getInt("pos") == 3;
                if (leader)
                    War(con).put("fight", request.jsonObj.getInt("fight"));
                con.Send(request.cmdid, request.module, leader ? request.jsonObj.getInt("fight") : -1);
            }
        }

        /// <summary>
        /// The guild of a stronghold as the client names it (startOwn 0 the player's).
        /// </summary>
        static JSONObject SpotGuild(GameTcpServer.Connection con, JSONObject mine, JSONObject request)
        {
            return request.getInt("startOwn") == 0 ? mine : Opponent(con, mine);
        }

        /// <summary>
        /// A stronghold: its owner, the least fight, the cost of a hero's return to life, and the
        /// teams it holds.
        /// </summary>
        [Reply(3, Module)]
        static void Stronghold(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                JSONObject owner = mine == null ? null : SpotGuild(con, mine, request.jsonObj);
                int spotId = request.jsonObj.getInt("spotId");
                if (owner == null || !SpotTeams().ContainsKey(spotId))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject spot = Spot(con, owner.getLong("id"), spotId, owner == mine);
                spot.put("needFight", War(con).getInt("fight"));
                spot.put("stone", War(con).getInt("stone"));
                spot.put("factionSpotPlayers", Teams(con, owner.getLong("id"), spotId));
                con.Send(request.cmdid, request.module, spot);
            }
        }

        /// <summary>
        /// The stronghold and team where the player's hero stands, or null.
        /// </summary>
        static JSONObject TeamOfHero(GameTcpServer.Connection con, long guildId, string heroId, out int spotId)
        {
            foreach (int id in SpotTeams().Keys)
            {
                JSONArray teams = Teams(con, guildId, id);
                for (int i = 0; i < teams.Count(); i++)
                {
                    JSONObject team = teams.getJSONObject(i);
                    JSONArray heros = team.getJSONArray("heros");
                    for (int j = 0; j < heros.Count() && team.getLong("uId") == Summoner(con).getLong("owner"); j++)
                        if (heros.getString(j) == heroId)
                        {
                            spotId = id;
                            return team;
                        }
                }
            }
            spotId = 0;
            return null;
        }

        /// <summary>
        /// The player's heroes for the war: their life and fight, and the stronghold and team each
        /// stands in (spotId 0: none).
        /// </summary>
        [Reply(4, Module)]
        static void Heroes(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                JSONArray list = new JSONArray(), owned = Summoner(con).getJSONArray("listHero");
                for (int i = 0; i < owned.Count() && mine != null; i++)
                {
                    string heroId = owned.getString(i).Split(',')[0];
                    JSONObject stats = War(con).getJSONObject("heroes").has(heroId) ? War(con).getJSONObject("heroes").getJSONObject(heroId) : null;
                    int spotId;
                    JSONObject team = TeamOfHero(con, mine.getLong("id"), heroId, out spotId);
                    JSONObject hero = new JSONObject();
                    hero.put("heroId", heroId);
                    hero.put("currentHp", stats == null ? 0 : stats.getInt("hp"));
                    hero.put("fight", stats == null ? 0 : stats.getInt("fight"));
                    hero.put("spotId", spotId);
                    hero.put("startOwn", 0);
                    hero.put("teamId", team == null ? 0 : team.getInt("teamId"));
                    hero.put("pos", team == null ? 0 : team.getJSONArray("heros").Count());
                    hero.put("isDeath", false);
                    hero.put("time", 0);
                    list.put(hero);
                }
                con.Send(request.cmdid, request.module, list);
            }
        }

        /// <summary>
        /// Set a team at one of the guild's strongholds before the battle (teamId -1 a new one),
        /// or take it out (heros null). A full stronghold, a hero of another team, or a team
        /// below the least fight, is refused.
        /// </summary>
        [Reply(5, Module)]
        static void SetTeam(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                int spotId = request.jsonObj.getInt("spotId"), teamId = request.jsonObj.getInt("teamId");
                if (mine == null || Stage(con, mine) != Prepare || request.jsonObj.getInt("startOwn") != 0 || !SpotTeams().ContainsKey(spotId))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                long me = Summoner(con).getLong("owner");
                JSONArray teams = Teams(con, mine.getLong("id"), spotId), kept = new JSONArray();
                JSONObject team = null;
                int next = 1;
                for (int i = 0; i < teams.Count(); i++)
                {
                    JSONObject t = teams.getJSONObject(i);
                    next = Math.Max(next, t.getInt("teamId") + 1);
                    if (t.getLong("uId") == me && t.getInt("teamId") == teamId)
                        team = t;
                    else
                        kept.put(t);
                }
                if (request.jsonObj.opt("heros") == null)
                {
                    SetTeams(con, mine.getLong("id"), spotId, kept);
                    con.Send(request.cmdid, request.module, true);
                    return;
                }
                JSONArray heros = request.jsonObj.getJSONArray("heros");
                int fight = 0;
                bool free = true;
                for (int i = 0; i < heros.Count(); i++)
                {
                    int at;
                    JSONObject other = TeamOfHero(con, mine.getLong("id"), heros.getString(i), out at);
                    free &= other == null || other == team;
                    JSONObject heroes = War(con).getJSONObject("heroes");
                    fight += heroes.has(heros.getString(i)) ? heroes.getJSONObject(heros.getString(i)).getInt("fight") : 0;
                }
                if ((team == null && teams.Count() >= SpotTeams()[spotId]) || !free || fight < War(con).getInt("fight"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (team == null)
                {
                    team = new JSONObject();
                    team.put("uId", me);
                    team.put("teamId", next);
                    team.put("name", Summoner(con).getString("name"));
                    team.put("lv", Summoner(con).getInt("level"));
                    team.put("isFight", false);
                    teams.put(team);
                }
                team.put("heros", heros);
                team.put("fight", fight);
                con.Send(request.cmdid, request.module, true);
            }
        }

        /// <summary>
        /// The leader takes a member's team out of a stronghold before the battle; the answer names
        /// the stronghold and the team.
        /// </summary>
        [Reply(12, Module)]
        static void RemoveTeam(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                int spotId = request.jsonObj.getInt("spotId"), teamId = request.jsonObj.getInt("teamId");
                if (mine == null || con.State.Json.getJSONObject("guild").getInt("pos") != 3 || Stage(con, mine) != Prepare || !SpotTeams().ContainsKey(spotId))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray teams = Teams(con, mine.getLong("id"), spotId), kept = new JSONArray();
                for (int i = 0; i < teams.Count(); i++)
                    if (teams.getJSONObject(i).getInt("teamId") != teamId)
                        kept.put(teams.get(i));
                SetTeams(con, mine.getLong("id"), spotId, kept);
                con.Send(request.cmdid, request.module, request.jsonObj);
            }
        }

        /// <summary>
        /// The enemy's team at one of its strongholds in the battle (the caller holds the lock), or
        /// null.
        /// </summary>
        static JSONObject EnemyTeam(GameTcpServer.Connection con, JSONObject enemy, JSONObject request)
        {
            JSONArray teams = request.getInt("startOwn") == 1 && SpotTeams().ContainsKey(request.getInt("spotId")) ? Teams(con, enemy.getLong("id"), request.getInt("spotId")) : new JSONArray();
            for (int i = 0; i < teams.Count(); i++)
                if (teams.getJSONObject(i).getInt("teamId") == request.getInt("teamId"))
                    return teams.getJSONObject(i);
            return null;
        }

        static JSONArray HeroLives(GameTcpServer.Connection con, JSONArray heros)
        {
            JSONArray lives = new JSONArray();
            JSONObject heroes = War(con).getJSONObject("heroes");
            for (int i = 0; i < heros.Count(); i++)
            {
                JSONObject life = new JSONObject();
                life.put("heroId", heros.getString(i));
                life.put("currentHp", heroes.has(heros.getString(i)) ? heroes.getJSONObject(heros.getString(i)).getInt("hp") : 0);
                lives.put(life);
            }
            return lives;
        }

        /// <summary>
        /// The life of an enemy team's heroes (its lives).
        /// </summary>
        static JSONArray TeamLives(JSONObject team)
        {
            JSONArray lives = new JSONArray();
            foreach (string heroId in JSONObject.getNames(team.getJSONObject("lives")))
            {
                JSONObject life = new JSONObject();
                life.put("heroId", heroId);
                life.put("currentHp", team.getJSONObject("lives").getInt(heroId));
                lives.put(life);
            }
            return lives;
        }

        /// <summary>
        /// Attack an enemy team in the battle with the player's heroes: the enemy's fighting data
        /// and both sides' heroes' life, with which the client enters the war's level. Before the
        /// battle, or a team that is gone, is refused.
        /// </summary>
        [Reply(6, Module)]
        static void Attack(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                JSONObject team = mine == null || Stage(con, mine) != Battling ? null : EnemyTeam(con, Opponent(con, mine), request.jsonObj);
                if (team == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject answer = Spot(con, Opponent(con, mine).getLong("id"), request.jsonObj.getInt("spotId"), false);
                answer.put("teamId", team.getInt("teamId"));
                answer.put("id", team.getLong("uId"));
                answer.put("name", team.getString("name"));
                answer.put("icon", "1");
                answer.put("fightUnit", Team.FightUnit(team.getInt("lv"), team.getJSONArray("heros").getString(0)));
                answer.put("factionHeros", HeroLives(con, request.jsonObj.getJSONArray("heros")));
                answer.put("opponentFactionHeros", TeamLives(team));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// The end of a fight in the battle: the heroes of both sides keep the life they have left,
        /// and the fight is told to the guild (pushed, -2). An enemy team without life leaves its
        /// stronghold, for the stronghold's points a hero to the player, and a stronghold left
        /// empty is taken (pushed, -1) for its points to the guild.
        /// </summary>
        [Reply(7, Module)]
        static void EndFight(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                JSONObject enemy = mine == null || Stage(con, mine) != Battling ? null : Opponent(con, mine);
                JSONObject team = enemy == null ? null : EnemyTeam(con, enemy, request.jsonObj);
                if (team == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject lives = request.jsonObj.getJSONObject("hero"), heroes = War(con).getJSONObject("heroes"), theirs = request.jsonObj.getJSONObject("opponentHero");
                foreach (string heroId in JSONObject.getNames(lives))
                    if (heroes.has(heroId))
                        heroes.getJSONObject(heroId).put("hp", lives.getInt(heroId));
                int left = 0;
                foreach (string heroId in JSONObject.getNames(theirs))
                    left += theirs.getInt(heroId);
                team.put("lives", new JSONObject(theirs.ToString()));
                int spotId = request.jsonObj.getInt("spotId");
                string[] row = PlayerState.Table("Data/Config/union/FactionSpotTemplet.csv").Find(r => r[0] == spotId.ToString());
                con.Send(request.cmdid, request.module, true);
                JSONObject notice = Spot(con, enemy.getLong("id"), spotId, false);
                notice.put("attckName", mine.getString("name"));
                notice.put("defendName", enemy.getString("name"));
                notice.put("attckSkillNum", team.getJSONArray("heros").Count() - (left > 0 ? 1 : 0));
                notice.put("isWin", left == 0);
                notice.put("attckFlag", 0);
                con.Send(-2, Module, notice);
                if (left > 0)
                    return;
                JSONArray teams = Teams(con, enemy.getLong("id"), spotId), kept = new JSONArray();
                for (int i = 0; i < teams.Count(); i++)
                    if (teams.get(i) != team)
                        kept.put(teams.get(i));
                SetTeams(con, enemy.getLong("id"), spotId, kept);
                JSONObject points = War(con).getJSONObject("points").getJSONObject(mine.getString("id")), members = points.getJSONObject("members");
                string me = Summoner(con).getLong("owner").ToString();
                members.put(me, (members.has(me) ? members.getInt(me) : 0) + int.Parse(row[9]) * team.getJSONArray("heros").Count());
                if (kept.Count() > 0)
                    return;
                points.put("point", points.getInt("point") + int.Parse(row[7]));
                Taken(con, enemy.getLong("id")).put(spotId);
                JSONObject taken = Spot(con, enemy.getLong("id"), spotId, false);
                taken.put("type", 0);
                con.Send(-1, Module, taken);
            }
        }

        /// <summary>
        /// The leader fires at an enemy stronghold in the battle: the fire is pushed (-3) to the
        /// guild. Refused before the battle or to a member.
        /// </summary>
        [Reply(13, Module)]
        static void Fire(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                if (mine == null || Stage(con, mine) != Battling || con.State.Json.getJSONObject("guild").getInt("pos") != 3)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                con.Send(request.cmdid, request.module, true);
                con.Send(-3, Module, Spot(con, Opponent(con, mine).getLong("id"), request.jsonObj.getInt("spotId"), false));
            }
        }

        /// <summary>
        /// A hero back to life for the stronghold's price in diamonds (stone); the hero comes back.
        /// </summary>
        [Reply(14, Module)]
        static void Relive(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                if (!con.AddMoney(0, -War(con).getInt("stone")))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                JSONObject answer = new JSONObject();
                answer.put("heroId", request.jsonObj.getString("heroId"));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// A guild's side of the war: its points, strongholds and members with their points.
        /// </summary>
        static JSONObject Side(GameTcpServer.Connection con, JSONObject union)
        {
            JSONObject side = new JSONObject();
            side.put("factionId", union.getLong("id"));
            side.put("factionName", union.getString("name"));
            side.put("point", Point(con, union.getLong("id")));
            side.put("minutePoint", 0);
            side.put("spotNum", SpotTeams().Count);
            JSONObject points = War(con).getJSONObject("points");
            JSONObject memberPoints = points.has(union.getString("id")) ? points.getJSONObject(union.getString("id")).getJSONObject("members") : new JSONObject();
            JSONArray members = union.getJSONArray("members"), fallings = new JSONArray();
            for (int i = 0; i < members.Count(); i++)
            {
                JSONObject member = members.getJSONObject(i), falling = new JSONObject();
                falling.put("id", member.getLong("owner"));
                falling.put("lv", member.getInt("level"));
                falling.put("name", member.getString("name"));
                falling.put("iconId", member.getString("iconId"));
                falling.put("point", memberPoints.has(member.getString("owner")) ? memberPoints.getInt(member.getString("owner")) : 0);
                fallings.put(falling);
            }
            side.put("fallings", fallings);
            return side;
        }

        /// <summary>
        /// The war's record: the player's guild, then the other.
        /// </summary>
        [Reply(8, Module)]
        static void Record(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con), enemy = mine == null ? null : Opponent(con, mine);
                if (enemy == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject answer = new JSONObject();
                answer.put("fallingInfos", new JSONArray().put(Side(con, mine)).put(Side(con, enemy)));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// The guilds of the war by their points.
        /// </summary>
        [Reply(9, Module)]
        static void GuildRanking(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONArray unions = con.State.Json.getJSONObject("guild").getJSONArray("unions");
                var ranked = new List<JSONObject>();
                for (int i = 0; i < unions.Count(); i++)
                    if (War(con).getJSONObject("points").has(unions.getJSONObject(i).getString("id")))
                        ranked.Add(unions.getJSONObject(i));
                ranked.Sort((a, b) => Point(con, b.getLong("id")).CompareTo(Point(con, a.getLong("id"))));
                JSONArray list = new JSONArray();
                for (int i = 0; i < ranked.Count; i++)
                {
                    JSONObject entry = new JSONObject();
                    entry.put("factionId", ranked[i].getLong("id"));
                    entry.put("rank", i + 1);
                    entry.put("name", ranked[i].getString("name"));
                    entry.put("playerName", ranked[i].getString("bossName"));
                    entry.put("winNum", 0);
                    entry.put("point", Point(con, ranked[i].getLong("id")));
                    entry.put("dan", War(con).getInt("dan"));
                    list.put(entry);
                }
                con.Send(request.cmdid, request.module, list);
            }
        }

        /// <summary>
        /// The members of the player's guild by their points in the war.
        /// </summary>
        [Reply(10, Module)]
        static void MemberRanking(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                if (mine == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray fallings = Side(con, mine).getJSONArray("fallings"), members = mine.getJSONArray("members");
                var ranked = new List<int>();
                for (int i = 0; i < fallings.Count(); i++)
                    ranked.Add(i);
                ranked.Sort((a, b) => fallings.getJSONObject(b).getInt("point").CompareTo(fallings.getJSONObject(a).getInt("point")));
                JSONArray list = new JSONArray();
                for (int i = 0; i < ranked.Count; i++)
                {
                    JSONObject falling = fallings.getJSONObject(ranked[i]), member = members.getJSONObject(ranked[i]), entry = new JSONObject();
                    entry.put("uId", falling.getLong("id"));
                    entry.put("rank", i + 1);
                    entry.put("name", falling.getString("name"));
                    entry.put("fight", member.getInt("fight"));
                    entry.put("lv", falling.getInt("lv"));
                    entry.put("point", falling.getInt("point"));
                    entry.put("vipLv", member.getInt("vip"));
                    list.put(entry);
                }
                con.Send(request.cmdid, request.module, list);
            }
        }

        /// <summary>
        /// The season's rounds (each a week's war, the last one the next), the player's guild's
        /// division and the season's end.
        /// </summary>
        [Reply(11, Module)]
        static void Progress(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = MyGuild(con);
                JSONArray rounds = War(con).getJSONArray("schedules"), schedules = new JSONArray();
                for (int i = 0; i < rounds.Count(); i++)
                {
                    JSONObject round = new JSONObject(rounds.getJSONObject(i));
                    round.put("starTime", NextStart(i + 1 - rounds.Count()));
                    round.put("time", NextStart(i + 1 - rounds.Count()));
                    schedules.put(round);
                }
                JSONObject answer = new JSONObject();
                answer.put("dan", War(con).getInt("dan"));
                answer.put("isDeserve", mine != null && Opponent(con, mine) != null);
                answer.put("schedules", schedules);
                answer.put("endTime", NextStart(0));
                con.Send(request.cmdid, request.module, answer);
            }
        }
    }
}
