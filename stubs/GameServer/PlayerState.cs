// Stand-in for the game's servers: the one player the stand-in knows, read from player.json.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>
    /// The player state of the stand-in: one JSON object whose parts are the contents of the
    /// replies (summoner, bag, guide, barriers, qiyu, energy, shoplist) and the login centre's
    /// server and notice.
    /// </summary>
    public class PlayerState
    {
        public readonly JSONObject Json;
        readonly object mLock = new object();
        readonly Dictionary<string, PlayerState> mAccounts = new Dictionary<string, PlayerState>();

        PlayerState(JSONObject json)
        {
            Json = json;
        }

        public static PlayerState Load(string path)
        {
            return new PlayerState(new JSONObject(File.ReadAllText(path)));
        }

        /// <summary>
        /// The state of the account userId signs in with: this one for the player of player.json
        /// (its summoner's owner); any other user id is an account of its own, made on its first
        /// sign-in as new: this state with the parts of "newAccount" in place of its own (a
        /// summoner with no first hero and no name), the user id its owner.
        /// </summary>
        public PlayerState Account(string userId)
        {
            lock (mLock)
            {
                if (string.IsNullOrEmpty(userId) || userId == Json.getJSONObject("summoner").getLong("owner").ToString())
                    return this;
                PlayerState account;
                if (!mAccounts.TryGetValue(userId, out account))
                {
                    JSONObject json = new JSONObject(Json.ToString());
                    foreach (var part in json.getJSONObject("newAccount"))
                        json.put(part.Key, part.Value);
                    json.getJSONObject("summoner").put("owner", long.Parse(userId));
                    json.getJSONObject("summoner").put("userid", userId);
                    account = new PlayerState(json);
                    mAccounts.Add(userId, account);
                }
                return account;
            }
        }

        /// <summary>
        /// The part named key, as text of a fresh copy (replies must not share objects between threads).
        /// </summary>
        public object Part(string key)
        {
            lock (mLock)
            {
                object value = Json.get(key);
                if (value is JSONObject || value is JSONArray)
                    return new JSONObject("{\"v\":" + value + "}").get("v");
                return value;
            }
        }

        /// <summary>
        /// The rows of one of the game's tables ("Data/Config/x.csv" of the client's data, the
        /// servers' copy of the game's configuration), each split at its commas; the comment lines
        /// are left out, and a table that is absent has no rows.
        /// </summary>
        public static List<string[]> Table(string file)
        {
            var rows = new List<string[]>();
            using (Stream stream = PackTool.TextLoad.GetText(file))
            {
                if (stream == null)
                    return rows;
                foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n'))
                    if (line.Trim().Length > 0 && !line.StartsWith("//"))
                        rows.Add(line.TrimEnd('\r').Split(','));
            }
            return rows;
        }

        /// <summary>
        /// Keys of the protocol: the client's own NetPassword table, loaded the way the client loads it
        /// when the program runs alone.
        /// </summary>
        public static void EnsureKeys()
        {
            if (NetPassword.send_pass == null || NetPassword.receive_pass == null)
                NetPassword.Init();
        }
    }
}
