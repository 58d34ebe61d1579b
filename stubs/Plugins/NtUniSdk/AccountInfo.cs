using System.Collections.Generic;
using LitJson;

// Stand-in for the UniSDK sign-in and billing SDK: a platform account (the player or a friend) as
// the social queries report it.
namespace NtUniSdk.Unity3d
{
    public class AccountInfo
    {
        public string accountId = string.Empty;
        public string nickname = string.Empty;

        public static AccountInfo fromJsonData(JsonData json)
        {
            AccountInfo info = new AccountInfo();
            info.accountId = (string)json["accountId"];
            info.nickname = (string)json["nickname"];
            return info;
        }

        public static List<AccountInfo> ListFromJsonData(JsonData json)
        {
            List<AccountInfo> list = new List<AccountInfo>();
            for (int i = 0; i < json.Count; i++)
                list.Add(fromJsonData(json[i]));
            return list;
        }

        public JsonData toJsonData()
        {
            JsonData json = new JsonData();
            json["accountId"] = accountId;
            json["nickname"] = nickname;
            return json;
        }
    }
}
