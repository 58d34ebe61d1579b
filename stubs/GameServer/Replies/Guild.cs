// Stand-in for the game's servers: the guild replies (module 41, ProtocalType.Union), from the guild
// part of the player state (the guilds with their members, logs and impeachments, the player's own
// place, and the players who ask to join the guild he leads); the page size, the cost of a new
// guild, the notice's length and the impeachment's rules come from the game's GameGuild.csv, the
// donations from union/UnionContri.csv and the guild shop's goods from union/UnionShop.csv. The
// guild boss's replies stand in GuildBoss.cs.
using System;

namespace GameServer
{
    static class Guild
    {
        const byte Module = (byte)NetCore.ProtocalType.Union;

        /// <summary>
        /// Refusal of a donation above the player's VIP level.
        /// </summary>
        const int VipTooLow = -2;

        /// <summary>
        /// Refusal of an impeachment started with less contribution than union:accuseContriLimit.
        /// </summary>
        const int ContributionTooLow = -2;

        /// <summary>
        /// A value of GameGuild.csv (key and value in its third and fourth columns), or "".
        /// </summary>
        internal static string Setting(string key)
        {
            foreach (string[] row in PlayerState.Table("Data/Config/GameGuild.csv"))
                if (row.Length > 3 && row[2] == key)
                    return row[3];
            return string.Empty;
        }

        /// <summary>
        /// The guild of the given id (the caller holds the lock), or null.
        /// </summary>
        internal static JSONObject Find(JSONObject guild, long id)
        {
            JSONArray unions = guild.getJSONArray("unions");
            for (int i = 0; i < unions.Count(); i++)
                if (unions.getJSONObject(i).getLong("id") == id)
                    return unions.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// A guild as the lists show it: its fields, without its members and logs.
        /// </summary>
        internal static JSONObject Info(JSONObject union)
        {
            JSONObject info = new JSONObject(union);
            info.remove("members");
            info.remove("uLogs");
            info.remove("contriLogs");
            info.remove("contriUIds");
            info.remove("accuseAgrees");
            return info;
        }

        /// <summary>
        /// The guilds from start on, one page (union:rankLimit) of them.
        /// </summary>
        static JSONArray Page(JSONObject guild, int start)
        {
            JSONArray unions = guild.getJSONArray("unions"), page = new JSONArray();
            int end = Math.Min(unions.Count(), start + int.Parse(Setting("union:rankLimit")));
            for (int i = Math.Max(start, 0); i < end; i++)
                page.put(Info(unions.getJSONObject(i)));
            return page;
        }

        /// <summary>
        /// What the guild screens open with: the player's place (inUnionId -1 without a guild), the
        /// first page of guilds and the player's own guild.
        /// </summary>
        static JSONObject OpenInfo(GameTcpServer.Connection con)
        {
            JSONObject guild = con.State.Json.getJSONObject("guild");
            JSONObject open = new JSONObject();
            foreach (string key in new[] { "inUnionId", "pos", "contribute", "contriToday", "convertItemMap", "applyUnionIds" })
                open.put(key, guild.get(key));
            open.put("owner", con.State.Json.getJSONObject("summoner").getLong("owner"));
            open.put("unionInfoRank", Page(guild, 0));
            JSONObject mine = Find(guild, guild.getLong("inUnionId"));
            open.put("unionInfoVO", mine == null ? new JSONObject() : Info(mine));
            return open;
        }

        static JSONObject Log(JSONObject summoner, int type)
        {
            JSONObject log = new JSONObject();
            log.put("type", type);
            log.put("mainName", summoner.getString("name"));
            log.put("icon", summoner.getString("icon"));
            log.put("level", summoner.getInt("level"));
            log.put("lastDate", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            log.put("oddList", new JSONArray());
            return log;
        }

        /// <summary>
        /// The player becomes a member of the guild at the position, with his power (the fight the
        /// ladder shows, as the power board has it; the caller holds the lock); its log tells of it
        /// (logType: 1 joined, 8 created).
        /// </summary>
        static void Join(GameTcpServer.Connection con, JSONObject union, int pos, int logType)
        {
            JSONObject guild = con.State.Json.getJSONObject("guild");
            JSONObject summoner = con.State.Json.getJSONObject("summoner");
            JSONObject member = new JSONObject();
            member.put("owner", summoner.getLong("owner"));
            member.put("name", summoner.getString("name"));
            member.put("level", summoner.getInt("level"));
            member.put("pos", pos);
            member.put("iconId", summoner.getString("icon"));
            member.put("vip", summoner.getInt("vip"));
            member.put("fight", con.State.Json.getJSONObject("arena").getJSONObject("ladder").getInt("fight"));
            member.put("contribute", 0);
            member.put("contriToday", 0);
            member.put("contriRecent", 0);
            member.put("lastDate", 0);
            union.getJSONArray("members").put(member);
            union.put("inUnionerNum", union.getJSONArray("members").Count());
            union.getJSONArray("uLogs").put(Log(summoner, logType));
            guild.put("inUnionId", union.getLong("id"));
            guild.put("pos", pos);
            guild.put("applyUnionIds", new JSONArray());
            summoner.put("unionName", union.getString("name"));
        }

        [Reply(2, Module)]
        static void Open(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, OpenInfo(con));
        }

        /// <summary>
        /// The next page of the guild list, from startIndex.
        /// </summary>
        [Reply(5, Module)]
        static void Paging(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
                con.Send(request.cmdid, request.module, Page(con.State.Json.getJSONObject("guild"), request.jsonObj.getInt("startIndex")));
        }

        /// <summary>
        /// Search by the guild's mark (its shown ID): the guilds that have it.
        /// </summary>
        [Reply(4, Module)]
        static void Search(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONArray unions = con.State.Json.getJSONObject("guild").getJSONArray("unions"), found = new JSONArray();
                for (int i = 0; i < unions.Count(); i++)
                    if (unions.getJSONObject(i).getInt("markId") == request.jsonObj.getInt("markId"))
                        found.put(Info(unions.getJSONObject(i)));
                con.Send(request.cmdid, request.module, found);
            }
        }

        /// <summary>
        /// Apply: a guild open to all (applyStatus 0) takes the player at once, and the answer brings
        /// the guild screens' data; another one records the application. A player in a guild, below
        /// the guild's level, or a guild closed to applications (-1), is refused.
        /// </summary>
        [Reply(3, Module)]
        static void Apply(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONObject union = Find(guild, request.jsonObj.getLong("unionId"));
                if (union == null || guild.getLong("inUnionId") != -1 || union.getInt("applyStatus") == -1
                    || con.State.Json.getJSONObject("summoner").getInt("level") < union.getInt("applyLevel"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject answer = new JSONObject();
                answer.put("joinUnion", union.getInt("applyStatus") == 0);
                if (union.getInt("applyStatus") == 0)
                {
                    Join(con, union, 1, 1);
                    answer.put("unionAllInfoForOpen", OpenInfo(con));
                }
                else
                    guild.getJSONArray("applyUnionIds").put(union.getLong("id"));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// Create: the cost of its type (union:createCost1 gold, 2 diamonds, "priceType|amount") is
        /// paid, and the player leads the new guild, matched in the guild war for the coming week.
        /// A player in a guild, a name in use, or money that cannot pay, is refused.
        /// </summary>
        [Reply(1, Module)]
        static void Create(GameTcpServer.Connection con, Packet request)
        {
            string name = request.jsonObj.getString("name");
            string[] cost = Setting("union:createCost" + request.jsonObj.getInt("type")).Split('|');
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONArray unions = guild.getJSONArray("unions");
                long id = 0, markId = 1000;
                bool taken = false;
                for (int i = 0; i < unions.Count(); i++)
                {
                    id = Math.Max(id, unions.getJSONObject(i).getLong("id"));
                    markId = Math.Max(markId, unions.getJSONObject(i).getLong("markId"));
                    taken |= unions.getJSONObject(i).getString("name") == name;
                }
                if (guild.getLong("inUnionId") != -1 || taken || name.Length == 0 || cost.Length != 2)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                long amount = long.Parse(cost[1]);
                if (!con.AddMoney(cost[0] == "0" ? -amount : 0, cost[0] == "1" ? -amount : 0))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                JSONObject union = new JSONObject();
                union.put("id", id + 1);
                union.put("markId", markId + 1);
                union.put("name", name);
                union.put("level", 1);
                union.put("iconId", request.jsonObj.getInt("iconId"));
                union.put("content", request.jsonObj.getString("content"));
                union.put("applyLevel", int.Parse(Setting("union:openLevel")));
                union.put("applyStatus", 1);
                union.put("limit", guild.getInt("memberLimit"));
                union.put("bossId", summoner.getLong("owner"));
                union.put("bossName", summoner.getString("name"));
                union.put("prosperity", 0);
                union.put("needProForNextLevel", 100);
                union.put("status", -1);
                union.put("members", new JSONArray());
                union.put("uLogs", new JSONArray());
                unions.put(union);
                Join(con, union, 3, 8);
                GuildWar.Match(con, union);
                JSONObject answer = Info(union);
                foreach (string key in new[] { "inUnionId", "pos", "contribute", "contriToday" })
                    answer.put(key, guild.get(key));
                answer.put("owner", summoner.getLong("owner"));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// Answers with a part of the player's guild (part of the guilds' state and his own guild);
        /// a player without a guild is refused.
        /// </summary>
        static void SendOfMine(GameTcpServer.Connection con, Packet request, Func<JSONObject, JSONObject, object> part)
        {
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                if (mine == null)
                    con.Refuse(request, GameTcpServer.Refused);
                else
                    con.Send(request.cmdid, request.module, part(guild, mine));
            }
        }

        /// <summary>
        /// The members of the player's guild; a player without a guild is refused.
        /// </summary>
        [Reply(30, Module)]
        static void Members(GameTcpServer.Connection con, Packet request)
        {
            SendOfMine(con, request, (guild, mine) => mine.getJSONArray("members"));
        }

        /// <summary>
        /// The log of the player's guild (id and uLogs); a player without a guild is refused.
        /// </summary>
        [Reply(17, Module)]
        static void GuildLog(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                if (mine == null)
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                JSONObject log = new JSONObject();
                log.put("id", mine.getLong("id"));
                log.put("uLogs", mine.getJSONArray("uLogs"));
                con.Send(request.cmdid, request.module, log);
            }
        }

        /// <summary>
        /// The list of that key of a guild or of the guild part (made empty where absent).
        /// </summary>
        static JSONArray List(JSONObject part, string key)
        {
            if (!part.has(key))
                part.put(key, new JSONArray());
            return part.getJSONArray(key);
        }

        static JSONObject Counts(JSONObject part, string key)
        {
            if (!part.has(key))
                part.put(key, new JSONObject());
            return part.getJSONObject(key);
        }

        /// <summary>
        /// The donations of the day: the guild's donors and their donations, what the player gave
        /// of each kind, and how many members may donate.
        /// </summary>
        static JSONObject Donations(JSONObject guild, JSONObject mine)
        {
            JSONObject answer = new JSONObject();
            answer.put("contriLogList", List(mine, "contriLogs"));
            answer.put("contriUIds", List(mine, "contriUIds"));
            answer.put("contriMap", Counts(guild, "contriMap"));
            answer.put("contriLimitForUnion", int.Parse(Setting("union:unionerContriLimit")));
            return answer;
        }

        [Reply(32, Module)]
        static void DonationInfo(GameTcpServer.Connection con, Packet request)
        {
            SendOfMine(con, request, Donations);
        }

        /// <summary>
        /// The player gains contribution in the guild (the caller holds the lock): what he may
        /// spend, and his member's counts.
        /// </summary>
        internal static void Contribute(GameTcpServer.Connection con, JSONObject mine, int contribute)
        {
            JSONObject guild = con.State.Json.getJSONObject("guild");
            guild.put("contribute", guild.getInt("contribute") + contribute);
            guild.put("contriToday", guild.getInt("contriToday") + contribute);
            JSONObject member = Member(mine, con.State.Json.getJSONObject("summoner").getLong("owner"));
            foreach (string key in new[] { "contribute", "contriToday", "contriRecent" })
                member.put(key, member.getInt(key) + contribute);
        }

        /// <summary>
        /// Donate one of UnionContri.csv's kinds (id): its gold or diamonds are paid, and the player
        /// gains its contribution and the guild its prosperity. A kind given as often as it may be
        /// today is refused, one above the player's VIP level with its own code, and money that cannot
        /// pay.
        /// </summary>
        [Reply(22, Module)]
        static void Donate(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getInt("id").ToString();
            string[] kind = null;
            foreach (string[] row in PlayerState.Table("Data/Config/union/UnionContri.csv"))
                if (row[0] == id)
                    kind = row;
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild"), summoner = con.State.Json.getJSONObject("summoner");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                JSONObject given = Counts(guild, "contriMap");
                if (mine == null || kind == null || (given.has(id) && given.getInt(id) >= int.Parse(kind[4])))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (summoner.getInt("vip") < int.Parse(kind[3]))
                {
                    con.Refuse(request, VipTooLow);
                    return;
                }
                if (!con.AddMoney(-long.Parse(kind[1]), -long.Parse(kind[2])))
                {
                    con.Refuse(request, GameTcpServer.NotEnoughMoney);
                    return;
                }
                int contribute = int.Parse(kind[5]);
                given.put(id, (given.has(id) ? given.getInt(id) : 0) + 1);
                mine.put("prosperity", mine.getInt("prosperity") + int.Parse(kind[6]));
                Contribute(con, mine, contribute);
                JSONArray donors = List(mine, "contriUIds");
                bool known = false;
                for (int i = 0; i < donors.Count(); i++)
                    known |= donors.getLong(i) == summoner.getLong("owner");
                if (!known)
                    donors.put(summoner.getLong("owner"));
                JSONObject log = Log(summoner, 0);
                log.put("id", int.Parse(id));
                List(mine, "contriLogs").put(log);
                JSONObject answer = Donations(guild, mine);
                answer.put("contribute", guild.getInt("contribute"));
                answer.put("contriThisTime", contribute);
                answer.put("unionInfoVO", Info(mine));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// Buy one of UnionShop.csv's goods (id) with contribution: its items go to the bag. Goods
        /// above the guild's level, bought as often as they may be, or dearer than the player's
        /// contribution, are refused.
        /// </summary>
        [Reply(23, Module)]
        static void Buy(GameTcpServer.Connection con, Packet request)
        {
            string id = request.jsonObj.getInt("id").ToString();
            string[] goods = null;
            foreach (string[] row in PlayerState.Table("Data/Config/union/UnionShop.csv"))
                if (row[0] == id)
                    goods = row;
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                JSONObject bought = Counts(guild, "convertItemMap");
                if (mine == null || goods == null || mine.getInt("level") < int.Parse(goods[2])
                    || (bought.has(id) && bought.getInt(id) >= int.Parse(goods[1])) || guild.getInt("contribute") < int.Parse(goods[5]))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                guild.put("contribute", guild.getInt("contribute") - int.Parse(goods[5]));
                bought.put(id, (bought.has(id) ? bought.getInt(id) : 0) + 1);
                Items.Give(con, goods[3], int.Parse(goods[4]));
                con.Send(request.cmdid, request.module, int.Parse(id));
            }
        }
            /// <summary>
        /// The member of the guild with that owner, or null.
        /// </summary>
        internal static JSONObject Member(JSONObject union, long owner)
        {
            JSONArray members = union.getJSONArray("members");
            for (int i = 0; i < members.Count(); i++)
                if (members.getJSONObject(i).getLong("owner") == owner)
                    return members.getJSONObject(i);
            return null;
        }

        /// <summary>
        /// The list without that item.
        /// </summary>
        static JSONArray Without(JSONArray list, object item)
        {
            JSONArray kept = new JSONArray();
            for (int i = 0; i < list.Count(); i++)
                if (list.get(i) != item)
                    kept.put(list.get(i));
            return kept;
        }

        /// <summary>
        /// The member leaves the guild (the caller holds the lock).
        /// </summary>
        static void Leave(JSONObject union, JSONObject member)
        {
            union.put("members", Without(union.getJSONArray("members"), member));
            union.put("inUnionerNum", union.getJSONArray("members").Count());
        }

        /// <summary>
        /// The guilds ranked by their strength (their members' fight, which the ranking shows as
        /// liveNum), and the guild war's season with the rounds it has had.
        /// </summary>
        [Reply(18, Module)]
        static void Rank(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONArray unions = con.State.Json.getJSONObject("guild").getJSONArray("unions");
                var ranked = new System.Collections.Generic.List<JSONObject>();
                for (int i = 0; i < unions.Count(); i++)
                {
                    JSONObject info = Info(unions.getJSONObject(i));
                    JSONArray members = unions.getJSONObject(i).getJSONArray("members");
                    int strength = 0;
                    for (int j = 0; j < members.Count(); j++)
                        strength += members.getJSONObject(j).getInt("fight");
                    info.put("liveNum", strength);
                    ranked.Add(info);
                }
                ranked.Sort((a, b) => b.getInt("liveNum").CompareTo(a.getInt("liveNum")));
                JSONObject war = con.State.Json.getJSONObject("guildWar"), season = new JSONObject(), answer = new JSONObject();
                season.put("season", war.getInt("season"));
                season.put("week", war.getJSONArray("schedules").Count());
                answer.put("season", season);
                answer.put("unionListRank", JSONArray.Create(ranked));
                con.Send(request.cmdid, request.module, answer);
            }
        }

        /// <summary>
        /// The player's guild when he holds at least that position in it (the caller holds the
        /// lock), or null.
        /// </summary>
        static JSONObject Led(GameTcpServer.Connection con, int pos)
        {
            JSONObject guild = con.State.Json.getJSONObject("guild");
            return guild.getInt("pos") >= pos ? Find(guild, guild.getLong("inUnionId")) : null;
        }

        /// <summary>
        /// The applications to the guild the player leads or manages (guild.applicants: the players
        /// who ask to join it), or an empty list.
        /// </summary>
        static JSONArray Applications(GameTcpServer.Connection con)
        {
            return Led(con, 2) == null ? new JSONArray() : List(con.State.Json.getJSONObject("guild"), "applicants");
        }

        [Reply(8, Module)]
        static void ApplyList(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                if (Led(con, 2) == null)
                    con.Refuse(request, GameTcpServer.Refused);
                else
                    con.Send(request.cmdid, request.module, Applications(con));
            }
        }

        /// <summary>
        /// An application agreed (9: the player joins the guild as a member; a full guild is
        /// refused) or ignored (11); either leaves the list, which the answer is.
        /// </summary>
        [Reply(9, Module)]
        [Reply(11, Module)]
        static void Answer(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = Led(con, 2);
                JSONArray applicants = Applications(con), left = new JSONArray();
                JSONObject applicant = null;
                for (int i = 0; i < applicants.Count(); i++)
                    if (applicants.getJSONObject(i).getLong("owner") == request.jsonObj.getLong("applyerId"))
                        applicant = applicants.getJSONObject(i);
                    else
                        left.put(applicants.getJSONObject(i));
                bool join = request.cmdid == 9;
                if (applicant == null || (join && mine.getJSONArray("members").Count() >= mine.getInt("limit")))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (join)
                {
                    JSONObject member = new JSONObject(applicant.ToString());
                    member.put("pos", 1);
                    foreach (string key in new[] { "contribute", "contriToday", "contriRecent" })
                        member.put(key, 0);
                    mine.getJSONArray("members").put(member);
                    mine.put("inUnionerNum", mine.getJSONArray("members").Count());
                    JSONObject log = new JSONObject();
                    log.put("type", 1);
                    log.put("mainName", applicant.getString("name"));
                    log.put("icon", applicant.getString("iconId"));
                    log.put("level", applicant.getInt("level"));
                    log.put("lastDate", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                    log.put("oddList", new JSONArray());
                    mine.getJSONArray("uLogs").put(log);
                }
                con.State.Json.getJSONObject("guild").put("applicants", left);
                con.Send(request.cmdid, request.module, left);
            }
        }

        /// <summary>
        /// The guild's notice (6) set by its leader or a manager; the answer is the guild. A notice
        /// longer than union:contentLimit is refused.
        /// </summary>
        [Reply(6, Module)]
        static void Notice(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = Led(con, 2);
                string content = request.jsonObj.getString("content");
                if (mine == null || content.Length > int.Parse(Setting("union:contentLimit")))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                mine.put("content", content);
                con.Send(request.cmdid, request.module, Info(mine));
            }
        }

        /// <summary>
        /// Who may join (19): applyStatus (-1 none, 0 anyone, 1 by application) and the least level,
        /// set by the leader or a manager; the answer says whether it was set.
        /// </summary>
        [Reply(19, Module)]
        static void Condition(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject mine = Led(con, 2);
                if (mine != null)
                {
                    mine.put("applyStatus", request.jsonObj.getInt("applyStatus"));
                    mine.put("applyLevel", request.jsonObj.getInt("applyLevel"));
                }
                con.Send(request.cmdid, request.module, mine != null);
            }
        }

        /// <summary>
        /// Leaving the guild (7); the leader's leaving breaks it up. The answer says whether the
        /// player left.
        /// </summary>
        [Reply(7, Module)]
        static void Quit(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild"), summoner = con.State.Json.getJSONObject("summoner");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                if (mine != null)
                {
                    if (guild.getInt("pos") == 3)
                        guild.put("unions", Without(guild.getJSONArray("unions"), mine));
                    else
                        Leave(mine, Member(mine, summoner.getLong("owner")));
                    guild.put("inUnionId", -1);
                    guild.put("pos", 0);
                    summoner.put("unionName", "");
                }
                con.Send(request.cmdid, request.module, mine != null);
            }
        }

        /// <summary>
        /// The leader's or a manager's change to another member: 13 makes a member a manager, 14 a
        /// manager a member again, 15 hands the lead to a manager (the leader becomes a member), 10
        /// puts out of the guild a member of lower position. The answer is the guild; a change the
        /// player's position does not allow is refused.
        /// </summary>
        [Reply(13, Module)]
        [Reply(14, Module)]
        [Reply(15, Module)]
        [Reply(10, Module)]
        static void Position(GameTcpServer.Connection con, Packet request)
        {
            string key = request.cmdid == 13 ? "uperId" : request.cmdid == 14 ? "firerId" : request.cmdid == 15 ? "tranerId" : "beDeleteId";
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild"), summoner = con.State.Json.getJSONObject("summoner");
                JSONObject mine = Led(con, request.cmdid == 10 ? 2 : 3);
                JSONObject other = mine == null ? null : Member(mine, request.jsonObj.getLong(key));
                int pos = other == null ? 0 : other.getInt("pos");
                if (other == null || pos >= guild.getInt("pos") || (request.cmdid == 13 && pos != 1) || (request.cmdid != 13 && request.cmdid != 10 && pos != 2))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (request.cmdid == 10)
                    Leave(mine, other);
                else if (request.cmdid == 15)
                {
                    other.put("pos", 3);
                    Member(mine, summoner.getLong("owner")).put("pos", 1);
                    guild.put("pos", 1);
                    mine.put("bossId", other.getLong("owner"));
                    mine.put("bossName", other.getString("name"));
                }
                else
                    other.put("pos", request.cmdid == 13 ? 2 : 1);
                JSONObject answer = new JSONObject();
                answer.put("unionInfoVO", Info(mine));
                con.Send(request.cmdid, request.module, answer);
            }
        }
            /// <summary>
        /// The impeachment of the guild's leader as its panels show it: who started it (0 none),
        /// its votes and end, whether the player has agreed to it (accuseAgrees: the members who
        /// have), whether the leader has been away long enough for one (union:outOfLeaderToQuit
        /// days; lastDate 0 is online) and the player's total contribution (the caller holds the
        /// lock).
        /// </summary>
        static JSONObject Accusation(GameTcpServer.Connection con, JSONObject mine)
        {
            JSONObject info = Info(mine), leader = Member(mine, mine.getLong("bossId"));
            foreach (string key in new[] { "accusePromoter", "agreeNum", "accuseEndTime" })
                if (!info.has(key))
                    info.put(key, 0);
            if (!info.has("accuseName"))
                info.put("accuseName", "");
            long away = leader == null ? 0 : leader.getLong("lastDate");
            info.put("canBeAccuse", away != 0 && Clock.Millis(Clock.Now) - away > TimeSpan.FromDays(int.Parse(Setting("union:outOfLeaderToQuit"))).TotalMilliseconds);
            info.put("contriAll", Member(mine, con.State.Json.getJSONObject("summoner").getLong("owner")).getInt("contribute"));
            JSONArray agrees = List(mine, "accuseAgrees");
            bool agreed = false;
            for (int i = 0; i < agrees.Count(); i++)
                agreed |= agrees.getLong(i) == con.State.Json.getJSONObject("summoner").getLong("owner");
            info.put("haveAgree", agreed);
            return info;
        }

        [Reply(31, Module)]
        static void OpenAccusation(GameTcpServer.Connection con, Packet request)
        {
            SendOfMine(con, request, (guild, mine) => Accusation(con, mine));
        }

        /// <summary>
        /// A member starts the impeachment of the leader, which then runs union:accuseTime hours.
        /// The leader himself, a leader not away long enough, or one already running, is refused;
        /// a contribution below union:accuseContriLimit with its own code.
        /// </summary>
        [Reply(20, Module)]
        static void Accuse(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild"), summoner = con.State.Json.getJSONObject("summoner");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                JSONObject accusation = mine == null ? null : Accusation(con, mine);
                if (accusation == null || guild.getInt("pos") == 3 || accusation.getLong("accusePromoter") != 0 || !accusation.getBoolean("canBeAccuse"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                if (accusation.getInt("contriAll") < int.Parse(Setting("union:accuseContriLimit")))
                {
                    con.Refuse(request, ContributionTooLow);
                    return;
                }
                mine.put("accusePromoter", summoner.getLong("owner"));
                mine.put("accuseName", summoner.getString("name"));
                mine.put("agreeNum", 1);
                mine.put("accuseAgrees", new JSONArray().put(summoner.getLong("owner")));
                mine.put("status", 0);
                mine.put("accuseEndTime", Clock.Millis(Clock.Now.AddHours(int.Parse(Setting("union:accuseTime")))));
                con.Send(request.cmdid, request.module, true);
            }
        }

        /// <summary>
        /// A member agrees to the impeachment running (before its end): his vote is counted, and
        /// the answer is the impeachment. None running, or a member who has agreed already, is
        /// refused.
        /// </summary>
        [Reply(21, Module)]
        static void Agree(GameTcpServer.Connection con, Packet request)
        {
            lock (con.State)
            {
                JSONObject guild = con.State.Json.getJSONObject("guild");
                JSONObject mine = Find(guild, guild.getLong("inUnionId"));
                JSONObject accusation = mine == null ? null : Accusation(con, mine);
                if (accusation == null || accusation.getLong("accusePromoter") == 0 || accusation.getInt("status") != 0
                    || accusation.getLong("accuseEndTime") < Clock.Millis(Clock.Now) || accusation.getBoolean("haveAgree"))
                {
                    con.Refuse(request, GameTcpServer.Refused);
                    return;
                }
                List(mine, "accuseAgrees").put(con.State.Json.getJSONObject("summoner").getLong("owner"));
                mine.put("agreeNum", mine.getInt("agreeNum") + 1);
                con.Send(request.cmdid, request.module, Accusation(con, mine));
            }
        }
    }
}
