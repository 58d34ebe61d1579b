/*
 * Counts outstanding network requests and other blocking operations to drive the loading panel.
 * The panel is shown when the count reaches 1, and all state is reset when it returns to 0. Each
 * request is keyed by cmdid and module, and a key may be pending only once. A per-frame check,
 * registered with the first pending request, reports a network timeout after 90 seconds without
 * any listened send or reply.
 */
using System.Collections.Generic;
using UnityEngine;


public class LoadingMgr : Singleton<LoadingMgr>
{
    const float MaxShowTime = 1000f;

    /// <summary>
    /// Only the keys matter; every stored value is 1.
    /// </summary>
    Dictionary<long, int> mListenList = new Dictionary<long, int>();
    /// <summary>
    /// Counts listened packets plus AddRef calls such as those from MaskOper, so it can be larger
    /// than ListenNum.
    /// </summary>
    int mTotalNum = 0;
    /// <summary>
    /// Real-time stamp of the last listened send or reply; the 90-second timeout is measured from
    /// it.
    /// </summary>
    float mLastTime = 0;
    PackTool.TimerFrame.Frame update_frame;

    public int ListenNum {
        get {
            return mListenList.Count;
        }
    }

    public void AddRef() {
        ++mTotalNum;
        OnTotalAlter("AddRef()");
    }

    public void SubRef() {
        --mTotalNum;
        OnTotalAlter("SubRef()");
    }

    public bool IsSendding (   )
    {
        return mTotalNum > 0;
    }

    public void Release() {
        UIPanelLoading.SetVisible(false);
        mTotalNum = 0;
        mListenList.Clear();
    }

    /// <summary>
    /// Returns true to keep polling. When it returns false, update_frame is cleared so that the
    /// next OnListenPacket registers the check again.
    /// </summary>
    bool UpdateByFrame(object p){
        if (mListenList.Count > 0) {
            if (Time.realtimeSinceStartup - mLastTime >= 90f) {
                MainThread.instance.net.RecTimeOut();
                update_frame = null;
                return false;
            }else{
                return true;
            }
        }else{
            update_frame = null;
            return false;
        }
    }

    public bool isListenNet(int cmdid,byte module){
        long key = NetCore.NetDispatcher.GetCMDKey(cmdid,module);
        return mListenList.ContainsKey(key);
    }

    /// <summary>
    /// 侦听网络包，达到阻止用户无际限发送协议的目的
    /// </summary>
    public void OnListenPacket(Packet packet) {
        long key = NetCore.NetDispatcher.GetCMDKey(packet.cmdid, packet.module);

        // Sending the same cmdid and module again while a reply is pending only logs an error; the
        // count is not changed.
        if (!mListenList.ContainsKey(key)) {
            
            mListenList.Add(key, 1);

            mTotalNum++;
            mLastTime = Time.realtimeSinceStartup;
            if (update_frame == null) {
                update_frame = SingletonMonoBehaviour<PackTool.TimerMgrObj>.Instance.AddUpdate(UpdateByFrame, null);
            }
            OnTotalAlter(string.Empty);
        } else {
            Debuger.LogError(string.Format("协议还未返回，就又发送了!cmdid:{0} module:{1}",packet.cmdid,packet.module));
        }
    }

    public void OnRecPacket(Packet packet) {
        long key = NetCore.NetDispatcher.GetCMDKey(packet.cmdid, packet.module);

        // Replies for keys that are not being listened to are ignored, so unrelated packets never
        // lower the count.
        if (mListenList.ContainsKey(key)) {
            
            mListenList.Remove(key);

            --mTotalNum;
            mLastTime = Time.realtimeSinceStartup;
            OnTotalAlter(string.Empty);
        }
    }

    // 状态机状态切换
    void OnTotalAlter(string text) {
        // Example: AddRef makes the count 1 and shows the panel; OnListenPacket makes it 2, and
        // the panel is not shown again. When both finish, the count returns to 0, and Release
        // hides the panel and clears the keys. A negative count is logged, a hint is shown, and
        // everything is reset.
        if (mTotalNum == 0) {
            Release();
        }else if(mTotalNum == 1){
            UIPanelLoading.SetVisible(true);
        }else if (mTotalNum < 0) {
            Debuger.ErrorLog("?? mTotalNum < 0 ??num:{0},text:{1}", mTotalNum, text);
            ClientCodeMessage.DefaultHint("outoff_7");
            Release();
        }
    }
}
