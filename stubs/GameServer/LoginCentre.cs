// Stand-in for the game's login centre (not the real one): the server list and the notice, over
// HTTP on 127.0.0.1 (with the patch lists and the help assistant's robot beside them).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class LoginCentre
    {
        HttpListener mListener;
        int mGamePort;
        PlayerState mState;

        public LoginCentre(int port, int gamePort, PlayerState state)
        {
            mGamePort = gamePort;
            mState = state;
            mListener = new HttpListener();
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            mListener.Start();
            new Thread(Run) { IsBackground = true, Name = "LoginCentre" }.Start();
        }

        public void Stop()
        {
            try { mListener.Close(); } catch (Exception) { }
        }

        void Run()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try { context = mListener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.WriteLine("[LoginCentre] " + e); }
                finally { context.Response.Close(); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            Console.WriteLine("[LoginCentre] {0} {1}", context.Request.HttpMethod, path);
            byte[] reply;
            if (path == "/ht_serverlist/server/login.html")
            {
                reply = Encoding.UTF8.GetBytes(ServerList(FormValue(body, "userId")).ToString());
                PlayerState.EnsureKeys();
                Encrypt.Tea16.encrypt(reply, 0, reply.Length, NetPassword.receive_pass);
            }
            else if (path == "/ht_serverlist/server/obtainNotify.html" || path == "/notice_ad/notice.txt")
            {
                reply = Encoding.UTF8.GetBytes((string)mState.Part("notice"));
            }
            else if (PatchFiles.Has(path))
            {
                reply = PatchFiles.Read(path);
            }
            else if (Chatbot.Has(path))
            {
                reply = Encoding.UTF8.GetBytes(Chatbot.Answer(path, context.Request.Url.Query));
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.OutputStream.Write(reply, 0, reply.Length);
        }

        static string FormValue(string body, string name)
        {
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name)
                    return WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return string.Empty;
        }

        /// <summary>
        /// The reply LoginManager.ParseLoginData reads: the servers of player.json in their areas,
        /// each this machine's game server, and the player's role on the server it was made on.
        /// </summary>
        JSONObject ServerList(string userId)
        {
            var servers = (JSONArray)mState.Part("servers");
            var summoner = (JSONObject)mState.Account(userId).Part("summoner");
            for (int i = 0; i < servers.Count(); i++)
            {
                servers.getJSONObject(i).put("ip", "127.0.0.1");
                servers.getJSONObject(i).put("port", mGamePort.ToString());
            }

            var role = new JSONObject();
            role.put("serverId", Convert.ToInt32(mState.Part("roleServerId")));
            role.put("level", summoner.getInt("level"));
            role.put("name", summoner.getString("name"));
            var roles = new JSONArray();
            if (summoner.getString("name").Length == 0)
                role = new JSONObject();
            else
                roles.put(role);
            var userRoles = new JSONObject();
            userRoles.put("userId", userId);
            userRoles.put("preRole", role);
            userRoles.put("roles", roles);

            var json = new JSONObject();
            json.put("code", 0);
            json.put("flag", false);
            json.put("userId", userId);
            json.put("accessToken", "local-" + userId);
            json.put("address", string.Empty);
            json.put("serverList", servers);
            json.put("userRoles", userRoles);
            return json;
        }
    }
}
