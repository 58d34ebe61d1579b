// Stand-in for the game's servers: the ring match replies (module MSG.RING_NEW_MSG), from the ring
// part of the player state.
namespace GameServer
{
    static class Ring
    {
        /// <summary>
        /// The player's own ring and challenges: the fights left and bought today, and the ring held
        /// (grade, number, state, ends of occupation and protection).
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_queryMyRingData, (int)MSG.RING_NEW_MSG)]
        static void MyRing(GameTcpServer.Connection con, Packet request)
        {
            con.Send(request.cmdid, request.module, con.State.Part("ring"));
        }

        /// <summary>
        /// Ring n of a grade (the caller holds the lock): the player's own, one another player holds
        /// (ring.held, with the holder's name, icon and fight from ring.fighters), or an empty one.
        /// </summary>
        static JSONObject RingOf(GameTcpServer.Connection con, int grade, int n)
        {
            JSONObject ring = con.State.Json.getJSONObject("ring");
            JSONObject entry = new JSONObject();
            entry.put("gradeId", grade);
            entry.put("ringNum", n);
            entry.put("status", 0);
            entry.put("owner", 0L);
            entry.put("name", "");
            entry.put("iconId", "");
            entry.put("fight", 0);
            entry.put("ocupyEndTime", 0L);
            entry.put("protectEndTime", 0L);
            JSONArray held = ring.getJSONArray("held");
            for (int i = 0; i < held.Count(); i++)
            {
                JSONObject h = held.getJSONObject(i);
                if (h.getInt("gradeId") != grade || h.getInt("ringNum") != n)
                    continue;
                JSONObject fighter = ring.getJSONObject("fighters").getJSONObject(h.getLong("owner").ToString());
                entry.put("status", h.getInt("status"));
                entry.put("owner", h.getLong("owner"));
                entry.put("name", fighter.getString("name"));
                entry.put("iconId", fighter.getString("icon"));
                entry.put("fight", fighter.getInt("fight"));
                entry.put("ocupyEndTime", h.getLong("ocupyEndTime"));
                entry.put("protectEndTime", h.getLong("protectEndTime"));
            }
            if (ring.getInt("gradeId") == grade && ring.getInt("ringNum") == n)
            {
                JSONObject summoner = con.State.Json.getJSONObject("summoner");
                entry.put("status", ring.getInt("status"));
                entry.put("owner", summoner.getLong("owner"));
                entry.put("name", summoner.getString("name"));
                entry.put("iconId", summoner.getString("icon"));
                entry.put("ocupyEndTime", ring.getLong("ocupyEndTime"));
                entry.put("protectEndTime", ring.getLong("protectEndTime"));
            }
            return entry;
        }

        /// <summary>
        /// A page of eight rings of a grade.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_getRingListByPage, (int)MSG.RING_NEW_MSG)]
        static void Page(GameTcpServer.Connection con, Packet request)
        {
            int grade = request.jsonObj.getInt("gradeId");
            int page = request.jsonObj.getInt("page");
            JSONObject content = new JSONObject();
            JSONArray list = new JSONArray();
            bool empty = false;
            lock (con.State)
            {
                for (int n = (page - 1) * 8 + 1; n <= page * 8; n++)
                {
                    JSONObject ring = RingOf(con, grade, n);
                    empty |= ring.getInt("status") == 0;
                    list.put(ring);
                }
                con.State.Json.getJSONObject("ring").put("lookingAt", grade);
            }
            content.put("gradeId", grade);
            content.put("page", page);
            content.put("haveEmpty", empty);
            content.put("ringList", list);
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// One ring of the grade last looked at, with its holder's heroes (chooseEnemy).
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_queryRingInfoById, (int)MSG.RING_NEW_MSG)]
        static void Info(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content;
            lock (con.State)
            {
                JSONObject state = con.State.Json.getJSONObject("ring");
                content = RingOf(con, state.optInt("lookingAt", 1), request.jsonObj.getInt("ringNum"));
                JSONObject enemy = new JSONObject();
                string owner = content.getLong("owner").ToString();
                if (state.getJSONObject("fighters").has(owner))
                {
                    JSONObject fighter = state.getJSONObject("fighters").getJSONObject(owner);
                    JSONArray heroes = new JSONArray();
                    JSONArray list = fighter.getJSONObject("fightUnit").getJSONArray("heroList");
                    for (int i = 0; i < list.Count(); i++)
                    {
                        JSONObject hero = new JSONObject();
                        hero.put("heroId", list.getString(i).Split(',')[0]);
                        hero.put("fight", fighter.getInt("fight"));
                        heroes.put(hero);
                    }
                    enemy.put("name", fighter.getString("name"));
                    enemy.put("fight", fighter.getInt("fight"));
                    enemy.put("iconId", fighter.getString("icon"));
                    enemy.put("heroInfos", heroes);
                }
                content.put("chooseEnemy", enemy);
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// A challenge pays one of the day's fights: a ring another player holds is fought against
        /// that player's team (enterBattleSceneResult), an empty one is taken at once.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_challenge, (int)MSG.RING_NEW_MSG)]
        static void Challenge(GameTcpServer.Connection con, Packet request)
        {
            JSONObject content = new JSONObject();
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring");
                if (ring.getInt("canPKTime") <= 0)
                    return;
                ring.put("canPKTime", ring.getInt("canPKTime") - 1);
                string owner = request.jsonObj.getLong("pkUId").ToString();
                JSONObject fighters = ring.getJSONObject("fighters");
                if (fighters.has(owner))
                {
                    content.put("status", 0);
                    content.put("enterBattleSceneResult", new JSONObject(fighters.getJSONObject(owner).ToString()));
                }
                else
                {
                    ring.put("gradeId", ring.optInt("lookingAt", 1));
                    ring.put("ringNum", request.jsonObj.getInt("ringNum"));
                    ring.put("status", 1);
                    content.put("status", (int)CHALLENGESTATUS.FAIL_TAKE);
                    content.put("enterBattleSceneResult", new JSONObject());
                }
            }
            con.Send(request.cmdid, request.module, content);
        }

        /// <summary>
        /// The fight's end: a won ring passes to the player (the holder loses it) and pays its
        /// medals (ring.winReward, pushed into the bag); a lost one pays nothing.
        /// </summary>
        [Reply((int)MSG_RING_NEW.ID_battleRingResult, (int)MSG.RING_NEW_MSG)]
        static void Result(GameTcpServer.Connection con, Packet request)
        {
            bool won = request.jsonObj.getBoolean("isSuccess");
            JSONObject content = new JSONObject();
            JSONArray drops = new JSONArray();
            lock (con.State)
            {
                JSONObject ring = con.State.Json.getJSONObject("ring");
                if (won)
                {
                    int n = request.jsonObj.getInt("ringNum");
                    JSONArray held = ring.getJSONArray("held");
                    JSONArray kept = new JSONArray();
                    for (int i = 0; i < held.Count(); i++)
                        if (held.getJSONObject(i).getInt("ringNum") != n || held.getJSONObject(i).getInt("gradeId") != ring.optInt("lookingAt", 1))
                            kept.put(held.getJSONObject(i));
                    ring.put("held", kept);
                    ring.put("gradeId", ring.optInt("lookingAt", 1));
                    ring.put("ringNum", n);
                    ring.put("status", 1);
                    JSONObject reward = ring.getJSONObject("winReward");
                    Items.Give(con, reward.getString("id"), reward.getInt("nums"));
                    drops.put(new JSONObject(reward.ToString()));
                }
            }
            content.put("success", won);
            content.put("dropItems", drops);
            content.put("robItems", new JSONArray());
            con.Send(request.cmdid, request.module, content);
        }
    }
}
