// Stand-in for the UniSDK sign-in and billing SDK: the friend-ranking query the game hands to it.
namespace NtUniSdk.Unity3d
{
    public class QueryRankInfo
    {
        public string rankType = string.Empty;
    }
}
