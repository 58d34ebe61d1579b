/*
 * Runs one TCP connection. Connect starts an asynchronous connect together with a timeout timer,
 * and whichever of OnConnect or connect_timer_out first takes the connect_thread lock while
 * connect_timeid is nonzero decides the outcome. On success, three background threads start. The
 * IO thread reads bytes and splits them into length-prefixed Messages. The receive thread turns
 * those into Packets, tracks MessageConfig.CurrentServerSeq and hands batches to NetDispatcher.
 * The send thread drains queued packets, serializes them and writes them in chunks. The threads
 * share lists guarded by locks, stop when isRun is cleared or a socket error occurs, and report
 * through SocketClientEvent, while Close tears everything down so Connect can be called again.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Collections.Generic;
using PackTool;

namespace NetCore
{
    public class SocketClient
    {
        /// <summary>
        /// Caps the bytes passed to each Send call, sets the initial capacity of the send stream,
        /// and is the consumed-byte threshold for compacting the receive stream.
        /// </summary>
        const int send_once_size = 1024;

        SocketClientEvent mEvent;

        public enum EState
        {
            NotConnect = 0,
            Connecting = 1,
            Connected = 2,
            Closing = 3,
        }
        /// <summary>
        /// Moves to Connecting in Connect and to Connected in OnConnect, to Closing when a worker
        /// thread hits an error, and back to NotConnect in Close or after a failed EndConnect.
        /// </summary>
        EState mState;

        public EState State { get { return mState; } }

        Socket mSocket = null;

        /// <summary>
        /// Nonzero while a connect attempt is pending; OnConnect or the timeout sets it to 0 to
        /// claim the outcome, so only one of them acts.
        /// </summary>
        int connect_timeid;

        public string mAddress { get; protected set; }
        public int mPort { get; protected set; }

        public float connect_time_out { get; protected set; }

        public SocketClient(string address, int port, SocketClientEvent et, float con_time_out = 5f)
        {
            mState = EState.NotConnect;
            mAddress = address;
            mPort = port;
            mEvent = et;
            connect_time_out = con_time_out;
        }

        public void ResetEvent(SocketClientEvent e)
        {
            mEvent = e;
        }

        public void Connect()
        {
            // Connect is allowed only from NotConnect; a client in Closing is rejected as well
            // until Close resets it.
            if (mState != EState.NotConnect)
            {
                mEvent.OnConnectedError(StrUtil.GetStr("重复连接，已经在连接当中了"), (SocketError)(-1));
                Logger.LogError("mState:{0}", mState);
                return;
            }

            try
            {
                mState = EState.Connecting;
                // The timer is registered before the socket exists, so an attempt that never
                // completes is still ended by connect_timer_out.
                connect_timeid = SingletonMonoBehaviour<TimerMgrObj>.Instance.register_timer(connect_time_out, 1, connect_timer_out);

                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // The socket is passed as the async state so OnConnect can tell callbacks from a
                // replaced socket apart from the current one.
                IAsyncResult result = mSocket.BeginConnect(mAddress, mPort, OnConnect, mSocket);//开启异步线程连接
            }
            catch (SocketException e)
            {
                Logger.LogError(e.Message);
                mEvent.OnConnectedError(e.Message, e.SocketErrorCode);
                return;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                mEvent.OnConnectedError(e.Message, (SocketError)(-1));
                return;
            }
        }

        private void connect_timer_out(object p)//异步线程超时
        {
            // Shares the lock with OnConnect; if OnConnect has already zeroed connect_timeid, the
            // timeout does nothing.
            lock (connect_thread)
            {
                if (connect_timeid == 0)
                {//已经连接
                    return;
                }
                connect_timeid = 0;
                // The error is reported before Close because Close calls SetCannel, and
                // SocketDefaultEvent drops every report after that.
                mEvent.OnConnectedError(StrUtil.GetStr("连接超时!"), SocketError.TimedOut);
                Close();
            }
        }

        /// <summary>
        /// close
        /// </summary>
        public void Close()
        {
            // SocketDefaultEvent never clears its cancel flag, so after Close, later reports from
            // this client are lost unless ResetEvent supplies a new event object.
            mEvent.SetCannel();//通知外界取消连接，连接超时，同时防止当前正在值行得逻辑，避免外界传过来得mEvent != null，但是mEvent下得function == null
            SingletonMonoBehaviour<TimerMgrObj>.Instance.cannel_timer(ref connect_timeid);//取消释放得定时器
            // isRun is cleared here, which also ends the worker loops on their next check.
            ReleaseThread();
            // Bytes of a partial frame from the old connection would otherwise be read as the
            // start of the next connection's stream.
            mRecevieStream.Reset();

            mState = EState.NotConnect;

            if (mSocket != null)
            {
                try
                {
                    if (mSocket.Connected)
                    {
                        mSocket.Shutdown(SocketShutdown.Both);
                    }
                    // Exceptions from Shutdown or Close are swallowed, so mSocket is still nulled
                    // and Close always finishes.
                    mSocket.Close();
                }
                catch (Exception) { }

                mSocket = null;
            }
        }

        object connect_thread = new object();

        protected void OnConnect(IAsyncResult result)
        {
            lock (connect_thread)
            {//代码块被锁，是为了避免timer超时设置mState = EState.NotConnect;,然后如果代码块正往下执行就会导致错误，所以枷锁保证原子性
                // A callback from a socket that a later Connect has replaced leaves the timer alone.
                if (result.AsyncState != mSocket)
                {
                    return;
                }
                // A zero id means the timeout already reported the error and closed the client, so
                // the late connect result is ignored.
                if (connect_timeid == 0)
                {
                    return;
                }
                connect_timeid = 0;
            }

            Socket sock = (Socket)result.AsyncState;
            if (sock == null)
            {
                Logger.LogError("sock == null");
                return;
            }

            if (mSocket == null || sock != mSocket)
            {
                Logger.LogError("mSocket == null || (sock != mSocket)");
                return;
            }

            // State becomes Connected before EndConnect and is set back to NotConnect if
            // EndConnect throws.
            mState = EState.Connected;
            try
            {
                sock.EndConnect(result);
            }
            catch (SocketException e)
            {
                // The timer was already claimed under the lock, so after this failure no timeout
                // report follows.
                mSocket = null;
                sock.Close();
                mState = EState.NotConnect;
                mEvent.OnConnectedError(e.Message, e.SocketErrorCode);
                return;
            }
            
            StartReceiving();
        }

        private void StartReceiving()
        {
            mState = EState.Connected;
            // The worker threads are running before OnConnected is raised.
            initThread();
            mEvent.OnConnected();
        }

        #region ...thread

        bool isRun = false;
        

        Thread mSendThread = null;
        Thread mRecThread = null;
        Thread mRecIOThread = null;

        private void initThread()
        {
            // A second call while the threads are running does nothing.
            if (isRun)
            {
                return;
            }
            // ReleaseThread clears isRun, so it must run before isRun is set to true.
            ReleaseThread();
            isRun = true;
            mRecThread = new Thread(new SafeThread(UpdateRecThread).ThreadUpdate);
            mSendThread = new Thread(new SafeThread(UpdateSendThread).ThreadUpdate);
            mRecIOThread = new Thread(new SafeThread(UpdateRecIOThread).ThreadUpdate);

            mRecIOThread.Start();
            mSendThread.Start();
            mRecThread.Start();
            
        }

        private void ReleaseThread()
        {
            isRun = false;
            Utility.AbortThread(mRecIOThread);
            Utility.AbortThread(mSendThread);
            Utility.AbortThread(mRecThread);
            mRecIOThread = null;
            mSendThread = null;
            mRecThread = null;
        }
        #endregion

        /// <summary>
        /// Filled by the IO thread and drained by the receive thread, both under a lock on this
        /// list.
        /// </summary>
        List<Message> mReadMessageList = new List<Message>();
        List<byte[]> mTempReadMessageList = new List<byte[]>();

        private void AddReadMessage(Message message)
        {
            lock (mReadMessageList)
            {
                mReadMessageList.Add(message);
            }
        }

        /// <summary>
        /// Scratch buffer for each Receive call; its bytes are copied into mRecevieStream at once.
        /// </summary>
        byte[] mTemp = new byte[8192];

        /// <summary>
        /// Gathers bytes across reads until whole frames are available; ReadPos marks how much has
        /// been consumed.
        /// </summary>
        BitStream mRecevieStream = new BitStream(1024);

        /// <summary>
        /// Counts consecutive zero-length reads and resets on any read that returns data.
        /// </summary>
        int error_total = 0;

        private void SocketReceive()
        {
            SocketError error = SocketError.Success;
            int r = mSocket.Receive(mTemp, 0, 8192, SocketFlags.None, out error);

            if (error != SocketError.Success)
            {
                Logger.LogWarning("SocketReceive error:{0} lenght:{1}!", error, r);
                throw new SocketException((int)error);
            }

            // Each empty read sleeps 200 ms; the tenth in a row throws a SocketException built
            // from the returned error, which the IO loop reports as going offline.
            if (r == 0)
            {//读取的数据是0，记录10次，如果还有10次就认为网络断了
                error_total++;
                if (error_total >= 10)
                {
                    Logger.LogWarning("SocketReceive SocketException lenght = 0!error:{0}", error);
                    throw new SocketException((int)error);
                }
                Logger.LogWarning("SocketReceive lenght = 0!error:{0} error_total:{1}", error, error_total);
                System.Threading.Thread.Sleep(200);

                return;
            }
            else
            {
                error_total = 0;
            }
            
            mRecevieStream.Write(mTemp, 0, r);

            // Each frame starts with a 4-byte length that counts itself: a length of 20 means 16
            // more bytes, and if only 10 have arrived the read position goes back 4 and waits for
            // more data.
            while (mRecevieStream.ReadSize >= 4)
            {//4 是一个int
                int packetLength = mRecevieStream.ReadInt32();
                // A length below 4 cannot even cover its own field; the FormatException ends the
                // IO loop through its general catch, which reports -1.
                if (packetLength < 4)
                {
                    throw new FormatException(string.Format("SocketReceive invalid packet lenght:{0}!", packetLength));
                }
                packetLength -= 4;//包长，不包含长度自身的4个字节
                if (mRecevieStream.ReadSize >= packetLength)
                {
                    Message message = Message.Get();
                    // The Message receives only the bytes after the length field, and ReadPos
                    // moves past them.
                    message.Write(mRecevieStream.Buffer, mRecevieStream.ReadPos, packetLength);
                    mRecevieStream.ReadPos += packetLength;

                    AddReadMessage(message);
                }
                else
                {
                    mRecevieStream.ReadPos -= 4;//回去

                    // Once at least send_once_size bytes are consumed, Move is called with the
                    // consumed count to shift the stream before the next write.
                    if (mRecevieStream.ReadPos >= send_once_size)
                    {//已经读取超过sendsize大小，需要移动，因为上面已经写入了新的数据到list，所以需要重新调整索引
                        mRecevieStream.Move(mRecevieStream.ReadPos);
                    }
                    break;
                }
            }

            if (mRecevieStream.ReadPos >= send_once_size)
            {//已经读取超过sendsize大小，需要移动，因为上面已经写入了新的数据到list，所以需要重新调整索引
                mRecevieStream.Move(mRecevieStream.ReadPos);
            }
        }

        /// <summary>
        /// Calls SocketReceive until isRun is cleared; on any error it sets Closing, reports
        /// OnOffline once and exits without calling Close.
        /// </summary>
        private void UpdateRecIOThread()
        {
            while (isRun)
            {
                try
                {
                    SocketReceive();
                }
                catch (SocketException e)
                {
                    Logger.LogWarning("UpdateSendThread! SocketException {0} : {1} Error:{2}", e.Message, e.StackTrace, e.SocketErrorCode);
                    mState = EState.Closing;
                    mEvent.OnOffline(e.SocketErrorCode);
                    break;
                }
                catch (Exception e)
                {
                    Logger.LogError("UpdateSendThread! Exception {0} : {1}", e.Message, e.StackTrace);
                    mState = EState.Closing;
                    mEvent.OnOffline((SocketError)(-1));
                    break;
                }
            }
        }

        private void UpdateRecThread()
        {
            // The lists are reused on every pass, so they are cleared at the end of each batch.
            List<Message> list = new List<Message>();
            List<Packet> packetlist = new List<Packet>();
            Packet send_packet = null;
            while (isRun)
            {
                // The unlocked count check is only a polling shortcut with a 10 ms sleep; the copy
                // itself is done under the lock.
                if (mReadMessageList.Count == 0)
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
                lock (mReadMessageList)
                {
                    list.AddRange(mReadMessageList);
                    mReadMessageList.Clear();
                }

                for (int i = 0; i < list.Count; i++)
                {
                    try
                    {
                        // Packet.To frees the Message, so the slot is nulled; a message that fails
                        // to convert is logged and skipped.
                        send_packet = Packet.To(list[i]);
                        list[i] = null;
                    }
                    catch (Exception e)
                    {
                        Logger.LogError("UpdateRecThread Exception:" + e.Message);
                        continue;
                    }
                    // A nonzero seq above CurrentServerSeq advances it, e.g. 7 to 8; an equal or
                    // lower seq is logged as an error, and seq 0 is logged as a warning, but every
                    // converted packet is still dispatched.
                    if (send_packet.seq != 0)
                    {
                        if (send_packet.seq <= MessageConfig.CurrentServerSeq)
                        {
                            Logger.LogError("serseq:{0} >= {1} cmdid:{2} moudle:{3}", MessageConfig.CurrentServerSeq, send_packet.seq, send_packet.cmdid, send_packet.module);
                        }
                        else
                        {//进行逻辑判断,更新相关序号
                            MessageConfig.CurrentServerSeq = send_packet.seq;
                        }
                    }
                    else
                    {
                        Logger.LogWarning("serseq:{0} >= {1} cmdid:{2} moudle:{3}", MessageConfig.CurrentServerSeq, send_packet.seq, send_packet.cmdid, send_packet.module);
                    }
                    packetlist.Add(send_packet);
                }
                // AddPackList copies the batch, so the local list can be cleared right after.
                NetDispatcher.Instance.AddPackList(packetlist);
                packetlist.Clear();
                list.Clear();
            }
            isRun = false;
        }

        /// <summary>
        /// Filled from any thread by SendMessage and drained under its lock by the send thread or
        /// by GetSendMessageList.
        /// </summary>
        List<Packet> mSendMessageList = new List<Packet>();

        /// <summary>
        /// 发送一个同步包
        /// </summary>
        /// <param name="packet"></param>
        public void SendMessage(Packet packet)
        {
            lock (mSendMessageList)
            {
                mSendMessageList.Add(packet);
            }
        }

        /// <summary>
        /// Moves every queued packet into the caller's list and empties the queue, so the send
        /// thread will not send those packets.
        /// </summary>
        public void GetSendMessageList(List<Packet> sml)
        {
            lock (mSendMessageList)
            {
                sml.AddRange(mSendMessageList);
                mSendMessageList.Clear();
            }
        }

        private void UpdateSendThread()
        {
            List<Packet> list = new List<Packet>();

            // Holds the serialized bytes of one whole batch; ReadPos tracks how much has been
            // sent.
            BitStream msp_bs = new BitStream(send_once_size);

            byte[] buf = null;

            int count = 0;

            Packet packet = null;
            while (isRun)
            {
                // Polls the queue every 30 ms while it is empty.
                if (mSendMessageList.Count == 0)
                {
                    System.Threading.Thread.Sleep(30);
                    continue;
                }

                // Until the socket reports Connected, the queued packets stay in place and are
                // retried every 50 ms, so packets queued early are sent once the connection is up.
                if (mSocket == null || !mSocket.Connected)
                {
                    System.Threading.Thread.Sleep(50);
                    continue;
                }

                lock (mSendMessageList)
                {
                    list.AddRange(mSendMessageList);
                    mSendMessageList.Clear();
                }

                // Reset before each batch so bytes from the previous batch are not sent again.
                msp_bs.Reset();

                for (int i = 0; i < list.Count; i++)
                {
                    packet = list[i];
                    // ToByte returns Packet's shared static buffer, so each packet's bytes are
                    // copied into msp_bs before the next ToByte call overwrites them.
                    buf = packet.ToByte(out count);

                    msp_bs.Write(buf, 0, count);
                }

                list.Clear();

                while (msp_bs.ReadSize > 0)
                {
                    try
                    {
                        // A 2500-byte batch goes out as at most 1024, 1024 and 452 bytes, with a
                        // 100 ms sleep after each Send; ReadPos advances by the count Send
                        // actually returns.
                        int lenght = Math.Min(msp_bs.ReadSize, send_once_size);

                        SocketError error = SocketError.Success;
                        lenght = mSocket.Send(msp_bs.Buffer, msp_bs.ReadPos, lenght, SocketFlags.None, out error);
                        if (error != SocketError.Success)
                        {
                            throw new SocketException((int)error);
                        }
                        msp_bs.ReadPos += lenght;

                        System.Threading.Thread.Sleep(100);
                    }
                    catch (SocketException e)
                    {
                        // On a send error, the thread sets Closing, reports offline and returns,
                        // and the unsent rest of the batch is dropped.
                        Logger.LogWarning("UpdateSendThread! SocketException {0} : {1} error:{2}", e.Message, e.StackTrace, e.SocketErrorCode);

                        mState = EState.Closing;
                        mEvent.OnOffline(e.SocketErrorCode);
                        return;
                    }
                    catch (Exception e)
                    {
                        Logger.LogError("UpdateSendThread! Exception {0} : {1}", e.Message, e.StackTrace);

                        mState = EState.Closing;
                        mEvent.OnOffline((SocketError)(-1));
                        return;
                    }
                }//while
            }//while

            isRun = false;
        }

    }

    /// <summary>
    /// Wraps a thread body so an exception escaping it is logged instead of leaving the thread.
    /// </summary>
    internal class SafeThread
    {
        public ThreadStart start;
        public SafeThread(ThreadStart s)
        {
            start = s;
        }

        public void ThreadUpdate()
        {
            try
            {
                start();
            }
            catch (Exception e)
            {
                Logger.LogError(string.Format("error:{0} StackTrace:{1}", e.Message, e.StackTrace));
            }
        }
    }
}
