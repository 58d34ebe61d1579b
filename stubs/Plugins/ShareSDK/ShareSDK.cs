using System.Collections;
using UnityEngine;

// Stand-in for the ShareSDK share service (plain: nothing leaves the machine). The share editor is
// taken as confirmed at once: each share is reported done to shareHandler, numbered from 1.
namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        int shares;

        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            int number = ++shares;
            shareHandler?.Invoke(number, ResponseState.Success, platform, content.GetShareParamsHashtable());
            return number;
        }
    }
}
