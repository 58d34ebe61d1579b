// Stand-in for the help assistant's chat robot (not the real one), served by the login centre's
// stand-in on 127.0.0.1: the elves panel's questions (/cgi-bin/bot.cgi?ques=...) answered from the
// hot-question lists and answers of chatbot.json beside the program, and the ratings of its answers
// (/cgi-bin/save_evaluate.py) logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace GameServer
{
    public static class Chatbot
    {
        const string Ask = "/cgi-bin/bot.cgi";
        const string Rate = "/cgi-bin/save_evaluate.py";

        static JSONObject sKnowledge;

        public static bool Has(string path)
        {
            return path == Ask || path == Rate;
        }

        /// <summary>
        /// The answer to the request: a rating is logged ("ok"), a question is answered.
        /// </summary>
        public static string Answer(string path, string query)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    values[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            string ques;
            values.TryGetValue("ques", out ques);
            if (path == Rate)
            {
                Console.WriteLine("[Chatbot] rated {0}: {1}", values["evaluate"] == "1" ? "helpful" : "not helpful", values["question"]);
                return "ok";
            }
            return Reply(ques ?? string.Empty);
        }

        /// <summary>
        /// The question is "ch=CHANNEL,text": "key=value" arguments may stand among the text's
        /// comma-separated parts or before it (the links' "VIP=3 text"), and a number before it picks
        /// one of an answer's variants (the random links' "7 text"). A list's name gets the list, "|"
        /// between its items; other text gets the answer whose keywords it holds most, with its
        /// {key} arguments filled in; text with none gets the "unknown" answer.
        /// </summary>
        static string Reply(string ques)
        {
            JSONObject knowledge = Knowledge();
            if (ques.StartsWith("ch=") && ques.IndexOf(',') > 0)
                ques = ques.Substring(ques.IndexOf(',') + 1);
            Dictionary<string, string> args = new Dictionary<string, string>();
            List<string> parts = new List<string>();
            foreach (string part in ques.Split(','))
            {
                Match arg = Regex.Match(part, @"^\s*(\w+)=(.*)$");
                if (arg.Success && parts.Count > 0)
                    args[arg.Groups[1].Value] = arg.Groups[2].Value.Trim();
                else
                    parts.Add(part);
            }
            string text = string.Join(",", parts);
            int pick = 0;
            for (Match lead = Regex.Match(text, @"^\s*(?:(\w+)=(\S*)|(\d+))\s+"); lead.Success; lead = Regex.Match(text, @"^\s*(?:(\w+)=(\S*)|(\d+))\s+"))
            {
                if (lead.Groups[3].Success)
                    pick = int.Parse(lead.Groups[3].Value);
                else
                    args[lead.Groups[1].Value] = lead.Groups[2].Value;
                text = text.Substring(lead.Length);
            }
            text = text.Trim().ToLowerInvariant();

            JSONObject lists = knowledge.getJSONObject("lists");
            if (lists.has(text))
            {
                JSONArray items = lists.getJSONArray(text);
                List<string> shown = new List<string>();
                for (int i = 0; i < items.Count(); i++)
                    shown.Add(items.getString(i));
                return string.Join("|", shown);
            }

            JSONArray answers = knowledge.getJSONArray("answers");
            JSONObject best = null;
            int bestScore = 0;
            for (int i = 0; i < answers.Count(); i++)
            {
                JSONObject entry = answers.getJSONObject(i);
                JSONArray keys = entry.getJSONArray("keys");
                int score = 0;
                for (int k = 0; k < keys.Count(); k++)
                    if (text.Contains(keys.getString(k)))
                        score++;
                if (score > bestScore)
                {
                    best = entry;
                    bestScore = score;
                }
            }
            if (best == null)
                return knowledge.getString("unknown");
            JSONArray variants = best.getJSONArray("answers");
            string answer = variants.getString(pick % variants.Count());
            foreach (KeyValuePair<string, string> arg in args)
                answer = answer.Replace("{" + arg.Key + "}", arg.Value);
            return answer;
        }

        static JSONObject Knowledge()
        {
            if (sKnowledge == null)
                sKnowledge = new JSONObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "chatbot.json")));
            return sKnowledge;
        }
    }
}
