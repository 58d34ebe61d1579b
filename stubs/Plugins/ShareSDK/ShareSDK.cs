using System.Collections;
using UnityEngine;

// Stand-in for the ShareSDK share service (plain: nothing leaves the machine). The share editor is
// taken as confirmed at once: each share is reported done to shareHandler with its request id.
namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        private int reqID;

        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            reqID++;
            if (shareHandler != null)
                shareHandler(reqID, ResponseState.Success, platform, content.GetShareParamsHashtable());
            return reqID;
        }
    }
}
