/*
 * Routes received packets to handlers keyed by command and module. Network threads queue packets
 * through AddPackList under a lock on mPacketList. UpdateMainThread moves the pending packets to
 * mTempList and runs RrePacket on each, which notifies the loading manager and shows result-code
 * hints. It then calls the handler registered for the packet's key, or GlobalDispatcher when there
 * is none. Handlers are added once per key through the static RegisterMessage on the singleton.
 * GetCMDKey defines the key format that MessageConfig also uses.
 */
using System;
using System.Collections.Generic;

namespace NetCore
{
    /// <summary>
    /// 网络模块包处理机制
    /// </summary>
    public class NetDispatcher : Singleton<NetDispatcher>
    {
        /// <summary>
        /// 网络模块包处理机制
        /// </summary>
        public delegate void OnMessage(Packet message);

        /// <summary>
        /// 全局 协议分发
        /// </summary>
        public OnMessage GlobalDispatcher;
        /// <summary>
        /// 协议列表
        /// </summary>
        List<Packet> mPacketList = new List<Packet>();
        /// <summary>
        /// Only the dispatching thread touches mTempList, so handlers run after the lock is
        /// released and producers are never blocked by handler work.
        /// </summary>
        List<Packet> mTempList = new List<Packet>();
        /// <summary>
        /// 消息映射
        /// </summary>
        Dictionary<long, OnMessage> mDispatcher = new Dictionary<long, OnMessage>();


        public NetDispatcher() { }

        /// <summary>
        /// 释放函数
        /// </summary>
        public void Release()
        {
            // Handlers, the fallback and any packets not yet dispatched are all dropped.
            mDispatcher.Clear();
            GlobalDispatcher = null;
            lock (mPacketList)
            {
                mPacketList.Clear();
            }
            mTempList.Clear();
        }

        /// <summary>
        /// 注册函数
        /// </summary>
        /// <param name="cmdid"></param>
        /// <param name="fun"></param>
        public void registerMessage(int cmdid, byte module, OnMessage fun)
        {
            long key = GetCMDKey(cmdid, module);

            // A second registration for the same command and module is logged and ignored, so the
            // first handler stays in place.
            if (mDispatcher.ContainsKey(key))
            {
                Debuger.LogError(string.Format("cmdid:{0} module:{1} repeat register!",  cmdid,   module));
                return;
            }

            mDispatcher.Add(key, fun);
        }

        /// <summary>
        /// 注册分发函数
        /// </summary>
        /// <param name="cmdid"></param>
        /// <param name="fun"></param>
        public static void RegisterMessage(int cmdid, byte module, OnMessage fun)
        {
            Instance.registerMessage(cmdid, module, fun);
        }

        /// <summary>
        /// 预处理协议
        /// </summary>
        /// <param name="packet"></param>
        /// <returns></returns>
        bool RrePacket(Packet packet)
        {
            //关闭loadingUI
            LoadingMgr.Instance.OnRecPacket(packet);

            int retCode = 0;
            // A packet whose JSON has no "code" field skips all hint handling; every path in this
            // method returns true, so the packet still goes on to its handler.
            if (!packet.jsonObj.Get("code", out retCode))
                return true;

            // The first lookup uses the bare code, e.g. code 5 looks up "5"; a matching entry
            // whose text is "null" shows nothing, and any other text is shown as a hint and
            // logged.
            CodeMessage codemsg = ServerCodeMessage.Get(retCode.ToString());
            if (codemsg != null)
            {
                if (string.Equals(codemsg.Text, "null"))
                    return true;

                NGUIManager.instance.hintPanel.ShowHint(codemsg.Text);
                string str = string.Format("模块:{0} 协议:{1} 返回值为:{3}未知错误! text:{2}", packet.module, packet.cmdid, packet.jsonObj.toString(), retCode);
                Debuger.LogWarning(str);
                return true;
            }

            // The second lookup is specific to the packet, e.g. module 3, command 9, code 2 gives
            // "3_9_2".
            string errorKey = string.Format("{0}_{1}_{2}", packet.module, packet.cmdid, retCode);
            codemsg = ServerCodeMessage.Get(errorKey);
            if (codemsg == null)
            {
                // With no entry at all, code 0 passes silently, while any other code shows a
                // generic hint naming the command and module.
                if (retCode != 0)
                {
                    string str = string.Format("协议:{0} 模块:{1} 返回值:{2} 没有配置错误提示信息!", packet.cmdid, packet.module, retCode);
                    NGUIManager.instance.hintPanel.ShowHint(str);
                }
            }
            else
            {
                if (string.Equals(codemsg.Text, "null"))
                    return true;

                NGUIManager.instance.hintPanel.ShowHint(codemsg.Text);
            }

            return true;
        }

        /// <summary>
        /// 主线程刷新
        /// </summary>
        public void UpdateMainThread()
        {
            // The unlocked count check is only a cheap early exit; a packet added just after it is
            // picked up on the next call.
            if (mPacketList.Count == 0)
            {
                return;
            }

            lock (mPacketList)
            {
                mTempList.AddRange(mPacketList);
                mPacketList.Clear();
            }

			Packet packet = null;
            OnMessage callback = null;
            for (int i = 0 ; i < mTempList.Count; i++)
            {
                packet = mTempList[i];
                mTempList[i] = null;

                if (packet != null)
                {
                    // An exception during preprocessing skips only this packet; the rest of the
                    // batch is still dispatched.
                    try
                    {
                        if (!RrePacket(packet))
                        {//返回false表示已经做了处理，这里不做处理
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        Debuger.LogException(e);
                        continue;
                    }

                    long key = GetCMDKey(packet.cmdid, packet.module);

                    // TryGetValue sets callback to null on a miss, so the handler found for the
                    // previous packet is never reused.
                    mDispatcher.TryGetValue(key, out callback);
                    if (callback == null)
                    {
                        // Packets of the BOARD module without their own handler skip the first
                        // error log and rely on GlobalDispatcher.
                        if (packet.module != (byte)PackMagicWord.MODULE.BOARD)
                        {
                            Debuger.LogError(string.Format("{0}:{1} not find dispatcher!", packet.cmdid, packet.module));
                        }

                        if (GlobalDispatcher == null)
                        {
                            Debuger.LogError(string.Format("{0}:{1} not find dispatcher GlobalDispatcher!", packet.cmdid, packet.module));
                            continue;
                        }

                        callback = GlobalDispatcher;
                    }
                    // Handler exceptions are caught and logged so one failing handler does not
                    // stop the rest of the batch.
                    try
                    {
                        callback(packet);
                    }
                    catch (Exception e)
                    {
                        Debuger.ErrorLog("net fun error! cmd:{0} module:{1}", packet.cmdid, packet.module);
                        Debuger.LogException(e);
                    }
                }
            }

            mTempList.Clear();
        }

        /// <summary>
        /// 添加到协议队列
        /// </summary>
        /// <param name="packet"></param>
        public void AddPackList(Packet packet)
        {
            lock (mPacketList)
            {
                mPacketList.Add(packet);
            }
        }

        /// <summary>
        /// 添加到协议队列
        /// </summary>
        /// <param name="packet"></param>
        public void AddPackList(List<Packet> packets)
        {
            // AddRange copies the elements, so the caller may clear and reuse its list afterwards,
            // as SocketClient's receive thread does.
            lock (mPacketList)
            {
                mPacketList.AddRange(packets);
            }
        }


        /// <summary>
        /// 合并 CMD 为 long
        /// </summary>
        /// <param name="cmdId"></param>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public static long GetCMDKey(int cmdId, byte moduleId)
        {
            // The command goes in the high 32 bits and the module byte in the low bits, so each
            // pair gives a distinct key: command 9 with module 3 gives 9 × 4294967296 + 3 =
            // 38654705667.
            long ret = (long)cmdId;
            ret <<= 32;
            return ret + moduleId;
        }

    }  
}
