/*
 * Post stamps each message with the current frame and creates one persistent pump object on first
 * use; Update sends only messages from earlier frames, skipping targets that cannot be found.
 */
using System.Collections.Generic;
using UnityEngine;

// Stand-in for the UniSDK sign-in and billing SDK: its native side's message pump. Messages posted
// by SdkU3d reach the callback object (found by name, as UnitySendMessage does) on a later frame.
namespace NtUniSdk.Unity3d
{
    public class SdkU3dNative : MonoBehaviour
    {
        private struct Message
        {
            public int frame;
            public string target;
            public string method;
            public string json;
        }

        private static SdkU3dNative s_pump;
        private static readonly List<Message> s_queue = new List<Message>();

        public static void Post(string target, string method, string json)
        {
            if (s_pump == null)
            {
                GameObject go = new GameObject("NtUniSdkNative");
                s_pump = go.AddComponent<SdkU3dNative>();
                DontDestroyOnLoad(go);
            }
            Message msg = new Message();
            msg.frame = Time.frameCount;
            msg.target = target;
            msg.method = method;
            msg.json = json;
            s_queue.Add(msg);
        }

        void Update()
        {
            int now = Time.frameCount;
            List<Message> due = s_queue.FindAll(m => m.frame < now);
            s_queue.RemoveAll(m => m.frame < now);
            foreach (Message msg in due)
            {
                GameObject go = GameObject.Find(msg.target);
                if (go != null)
                    go.SendMessage(msg.method, msg.json, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnDestroy()
        {
            if (s_pump == this) s_pump = null;
        }
    }
}
