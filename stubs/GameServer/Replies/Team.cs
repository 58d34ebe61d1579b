// Stand-in for the game's servers: the team dungeon replies (module 47, MODULE_TEAM), from the team
// part of the player state (the teams of the dungeons and the attempts of the day); the dungeons'
// levels come from the game's Team.csv and the attempts a day from VipConfig.csv.
using System;

namespace GameServer
{
    static class Team
    {
        const byte Module = 47;
        const int ChatModule = (int)System.MacroDefine.ModuleDefine.MODULE_CHAT;

        /// <summary>
        /// The team channel of the chat (UIChatAgent's CHANNEL_TEAM), where teams are published.
        /// </summary>
        const int TeamChannel = 4;

        /// <summary>
        /// VipConfig.csv's teamCopyNum column: team dungeon attempts a day at each VIP level.
        /// </summary>
        const int TeamCopyNumColumn = 23;

        const int Captain = 1, Member = 2, FullTeam = 3;

        static JSONObject Part(GameTcpServer.Connection con)
        {
            return con.State.Json.getJSONObject("team");
        }

        static JSONObject Summoner(GameTcpServer.Connection con)
        {
            return con.State.Json.getJSONObject("summoner");
        }

        static JSONArray Members(JSONObject team)
        {
            return team.getJSONArray("teamMemberList");
        }

        /// <summary>
        /// The team of the player of that id, or null (the caller holds the lock).
        /// </summary>
        static JSONObject TeamOf(GameTcpServer.Connection con, long uId)
        {
            JSONArray teams = Part(con).getJSONArray("teams");
            for (int i = 0; i < teams.Count(); i++)
                for (int j = 0; j < Members(teams.getJSONObject(i)).Count(); j++)
                    if (Members(teams.getJSONObject(i)).getJSONObject(j).getLong("uId") == uId)
                        return teams.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// The team whose captain has that id, or null.
        /// </summary>
        static JSONObject TeamLedBy(GameTcpServer.Connection con, long headId)
        {
            JSONObject team = TeamOf(con, headId);
            return team != null && Members(team).getJSONObject(0).getLong("uId") == headId ? team : null;
        }

        static long Me(GameTcpServer.Connection con)
        {
            return Summoner(con).getLong("owner");
        }

        /// <summary>
        /// The attempts a day at the player's VIP level.
        /// </summary>
        static int MaxAttempts(GameTcpServer.Connection con)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/VipConfig.csv"))
                if (row[0] == Summoner(con).getInt("vip").ToString())
                    return int.Parse(row[TeamCopyNumColumn]);
            return 0;
        }

        /// <summary>
        /// Whether the dungeon is one of Team.csv's and opens at the player's level.
        /// </summary>
        static bool CanEnter(GameTcpServer.Connection con, string barrierId)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/Team.csv"))
                if (row[0] == barrierId)
                    return Summoner(con).getInt("level") >= int.Parse(row[1]);
            return false;
        }

        /// <summary>
        /// The player as a member of a team.
        /// </summary>
        static JSONObject Mate(GameTcpServer.Connection con, int type)
        {
            JSONObject summoner = Summoner(con);
            JSONObject mate = new JSONObject();
            mate.put("uId", summoner.getLong("owner"));
            mate.put("name", summoner.getString("name"));
            mate.put("iconId", summoner.getString("icon"));
            mate.put("currentHeroId", summoner.getString("currentHero"));
            mate.put("lv", summoner.getInt("level"));
            mate.put("fight", 0);
            mate.put("type", type);
            mate.put("transcriptNums", Part(con).getInt("instanceNum"));
            mate.put("maxNum", MaxAttempts(con));
            return mate;
        }

        /// <summary>
        /// The team's publication on the team channel of the chat, as the team list reads it: its
        /// captain and, as the message's content, its dungeon.
        /// </summary>
        static void Publish(GameTcpServer.Connection con, JSONObject team)
        {
            JSONObject captain = Members(team).getJSONObject(0);
            JSONObject message = new JSONObject();
            message.put("channelId", TeamChannel);
            message.put("id", captain.getLong("uId"));
            message.put("name", captain.getString("name"));
            message.put("iconId", captain.getString("iconId"));
            message.put("level", captain.getInt("lv"));
            message.put("content", team.getString("barrierId"));
            message.put("message", team.getString("barrierId"));
            con.Send(-1, ChatModule, message);
        }

        /// <summary>
        /// The player's team: the team, or {} without one.
        /// </summary>
        [Reply(1, Module)]
        static void Information(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, TeamOf(con, Me(con)) ?? new JSONObject());
        }

        /// <summary>
        /// The team list: the attempts used and allowed today; the published teams come on the
        /// team channel.
        /// </summary>
        [Reply(3, Module)]
        static void TeamList(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject answer = new JSONObject();
                answer.put("instanceNum", Part(con).getInt("instanceNum"));
                answer.put("maxInstanceNum", MaxAttempts(con));
                con.Send(request.cmdid, request.module, answer);
                JSONArray teams = Part(con).getJSONArray("teams");
                for (int i = 0; i < teams.Count(); i++)
                    if (teams.getJSONObject(i).getBoolean("published"))
                        Publish(con, teams.getJSONObject(i));
            }
        }

        /// <summary>
        /// Create: the player leads a new team for the dungeon. A dungeon above the player's level,
        /// or a player in a team, is refused.
        /// </summary>
        [Reply(2, Module)]
        static void Create(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                string barrierId = request.jsonObj.getString("barrierId");
                if (!CanEnter(con, barrierId) || TeamOf(con, Me(con)) != null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                con.Send(request.cmdid, request.module, NewTeam(con, barrierId));
            }
        }

        static JSONObject NewTeam(GameTcpServer.Connection con, string barrierId)
        {
            JSONObject team = new JSONObject();
            team.put("barrierId", barrierId);
            team.put("published", false);
            team.put("invited", new JSONArray());
            team.put("teamMemberList", new JSONArray().put(Mate(con, Captain)));
            Part(con).getJSONArray("teams").put(team);
            return team;
        }

        /// <summary>
        /// The player joins the team: the answer, then the team pushed (-1) as its members see it.
        /// </summary>
        static void Join(GameTcpServer.Connection con, Packet request, JSONObject team)
        {
            Members(team).put(Mate(con, Member));
            con.Send(request.cmdid, request.module, team);
            con.Send(-1, Module, team);
        }

        /// <summary>
        /// Quick join: the first published team of the dungeon with room; without one the player
        /// leads a new team. Refused as Create.
        /// </summary>
        [Reply(5, Module)]
        static void AutoJoin(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                string barrierId = request.jsonObj.getString("barrierId");
                if (!CanEnter(con, barrierId) || TeamOf(con, Me(con)) != null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray teams = Part(con).getJSONArray("teams");
                for (int i = 0; i < teams.Count(); i++)
                {
                    JSONObject team = teams.getJSONObject(i);
                    if (team.getBoolean("published") && team.getString("barrierId") == barrierId && Members(team).Count() < FullTeam)
                    {
                        Join(con, request, team);
                        return;
                    }
                }
                con.Send(request.cmdid, request.module, NewTeam(con, barrierId));
            }
        }

        /// <summary>
        /// A published team, by its captain: the team, or {} when it is gone.
        /// </summary>
        [Reply(17, Module)]
        static void OtherTeam(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, TeamLedBy(con, request.jsonObj.getLong("headId")) ?? new JSONObject());
        }

        /// <summary>
        /// Join the team of the captain (headId, or targetId when an invitation is taken). A team
        /// that is full or gone, a dungeon above the player's level, or a player in a team, is
        /// refused.
        /// </summary>
        [Reply(16, Module)]
        [Reply(13, Module)]
        static void JoinTeam(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = TeamLedBy(con, request.jsonObj.getLong(request.cmdid == 16 ? "headId" : "targetId"));
                if (team == null && request.cmdid == 13)
                    con.Send(request.cmdid, request.module, new JSONObject());
                else if (team == null || Members(team).Count() >= FullTeam || !CanEnter(con, team.getString("barrierId")) || TeamOf(con, Me(con)) != null)
                    con.Refuse(request, GameTcpServer.Refused);
                else
                    Join(con, request, team);
            }
        }

        /// <summary>
        /// The player's team, of which the player must be the captain (the caller holds the lock).
        /// </summary>
        static JSONObject Led(GameTcpServer.Connection con)
        {
            return TeamLedBy(con, Me(con));
        }

        /// <summary>
        /// Publish: the captain's team shows on the team channel.
        /// </summary>
        [Reply(4, Module)]
        static void PublishTeam(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = Led(con);
                if (team == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                team.put("published", true);
                con.Send(request.cmdid, request.module, true);
                Publish(con, team);
            }
        }

        static void Remove(GameTcpServer.Connection con, JSONObject team)
        {
            JSONArray teams = Part(con).getJSONArray("teams"), kept = new JSONArray();
            for (int i = 0; i < teams.Count(); i++)
                if (teams.get(i) != team)
                    kept.put(teams.get(i));
            Part(con).put("teams", kept);
        }

        static void RemoveMate(JSONObject team, long uId)
        {
            JSONArray kept = new JSONArray();
            for (int i = 0; i < Members(team).Count(); i++)
                if (Members(team).getJSONObject(i).getLong("uId") != uId)
                    kept.put(Members(team).get(i));
            team.put("teamMemberList", kept);
        }

        /// <summary>
        /// Dismiss: the captain's team is gone.
        /// </summary>
        [Reply(6, Module)]
        static void Dismiss(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = Led(con);
                if (team == null)
                    con.Refuse(request, GameTcpServer.Refused);
                else
                {
                    Remove(con, team);
                    con.Send(request.cmdid, request.module, true);
                }
            }
        }

        /// <summary>
        /// Leave: a member leaves its team (a captain dismisses it instead).
        /// </summary>
        [Reply(8, Module)]
        static void Leave(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = TeamOf(con, Me(con));
                if (team == null || team == Led(con))
                    con.Refuse(request, GameTcpServer.Refused);
                else
                {
                    RemoveMate(team, Me(con));
                    con.Send(request.cmdid, request.module, true);
                }
            }
        }

        /// <summary>
        /// Kick: the captain takes a member (memberId) out of the team; the team comes back.
        /// </summary>
        [Reply(7, Module)]
        static void Kick(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = Led(con);
                long memberId = request.jsonObj.getLong("memberId");
                if (team == null || memberId == Me(con))
                    con.Refuse(request, GameTcpServer.Refused);
                else
                {
                    RemoveMate(team, memberId);
                    con.Send(request.cmdid, request.module, team);
                }
            }
        }

        /// <summary>
        /// Those the captain may invite (9 friends, 10 guild members; flag 1 and 2 of an
        /// invitation), each marked state 1 when invited to the player's team.
        /// </summary>
        static JSONObject Invitable(GameTcpServer.Connection con, int flag)
        {
            JSONObject team = TeamOf(con, Me(con));
            JSONArray invited = team != null && team.has("invited") ? team.getJSONArray("invited") : new JSONArray();
            JSONArray list = new JSONArray();
            JSONArray people;
            if (flag == 1)
                people = con.State.Json.getJSONObject("friends").getJSONArray("frientInfoList");
            else
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONArray unions = guild.getJSONArray("unions");
                people = new JSONArray();
                for (int i = 0; i < unions.Count(); i++)
                    if (unions.getJSONObject(i).getLong("id") == guild.getLong("inUnionId"))
                        people = unions.getJSONObject(i).getJSONArray("members");
            }
            for (int i = 0; i < people.Count(); i++)
            {
                JSONObject person = people.getJSONObject(i);
                long id = person.has("id") ? person.getLong("id") : person.getLong("owner");
                if (id == Me(con))
                    continue;
                JSONObject entry = new JSONObject();
                entry.put("uId", id);
                entry.put("name", person.getString("name"));
                entry.put("icon", person.getString("iconId"));
                entry.put("lv", person.getInt("level"));
                entry.put("fight", person.getInt("fight"));
                entry.put("heroId", "101");
                bool isInvited = false;
                for (int j = 0; j < invited.Count(); j++)
                    isInvited |= invited.getLong(j) == id;
                entry.put("state", isInvited ? 1 : 0);
                list.put(entry);
            }
            JSONObject answer = new JSONObject();
            answer.put("frientList", list);
            return answer;
        }

        [Reply(9, Module)]
        static void Friends(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, Invitable(con, 1));
        }

        [Reply(10, Module)]
        static void GuildMembers(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, Invitable(con, 2));
        }

        /// <summary>
        /// Invite (11) or take back the invitation (12) of the players (targetId) to the captain's
        /// team; the list of the tab (flag) comes back.
        /// </summary>
        [Reply(11, Module)]
        [Reply(12, Module)]
        static void Invite(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = Led(con);
                if (team == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONArray targets = request.jsonObj.getJSONArray("targetId"), invited = new JSONArray(), old = team.getJSONArray("invited");
                for (int i = 0; i < old.Count(); i++)
                {
                    bool target = false;
                    for (int j = 0; j < targets.Count(); j++)
                        target |= targets.getLong(j) == old.getLong(i);
                    if (!target)
                        invited.put(old.getLong(i));
                }
                for (int j = 0; j < targets.Count() && request.cmdid == 11; j++)
                    invited.put(targets.getLong(j));
                team.put("invited", invited);
                con.Send(request.cmdid, request.module, Invitable(con, request.jsonObj.getInt("flag")));
            }
        }

        /// <summary>
        /// Enter the dungeon: one attempt of the day for each member, and each member's fighting
        /// data (teamMemberHeroInfos), with which the client enters the level. No team, or no
        /// attempt left, is refused.
        /// </summary>
        [Reply(15, Module)]
        static void EnterFight(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject team = TeamOf(con, Me(con));
                if (team == null || Part(con).getInt("instanceNum") >= MaxAttempts(con))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                Part(con).put("instanceNum", Part(con).getInt("instanceNum") + 1);
                JSONArray infos = new JSONArray();
                for (int i = 0; i < Members(team).Count(); i++)
                {
                    JSONObject mate = Members(team).getJSONObject(i);
                    mate.put("transcriptNums", mate.getInt("transcriptNums") + 1);
                    JSONObject info = new JSONObject();
                    info.put("id", mate.getLong("uId"));
                    info.put("name", mate.getString("name"));
                    info.put("icon", mate.getString("iconId"));
                    info.put("fightUnitInfo", FightUnit(mate.getInt("lv"), mate.getString("currentHeroId")));
                    infos.put(info);
                }
                JSONObject answer = new JSONObject();
                answer.put("teamMemberHeroInfos", infos);
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// A fighter's data as the client parses it (SummonerDataParse.ParseSummonerBattle's
        /// fightUnit): its level and one hero.
        /// </summary>
        public static JSONObject FightUnit(int level, string heroId)
        {
            JSONObject unit = new JSONObject();
            unit.put("level", level);
            unit.put("currentHeroId", heroId);
            unit.put("equipList", new JSONArray());
            unit.put("soulInfo", new JSONObject("{\"heroSoulMap\":{}}"));
            unit.put("heroList", new JSONArray().put(heroId + ",,,,"));
            unit.put("heroClothesMap", new JSONObject());
            unit.put("runeList", new JSONArray());
            unit.put("secondHeroIds", new JSONArray());
            unit.put("runeChain", new JSONArray());
            return unit;
        }
    }
}
