/*
 * Adapts SocketClient's three reports to caller-supplied delegates and hands each call to
 * MagicThread.StartForeground. Null delegates are skipped inside the queued action. After
 * SetCannel, every report is dropped, and nothing in the class clears the flag again.
 */
using System.Net.Sockets;
using PackTool;
using System;

namespace NetCore
{
    public class SocketDefaultEvent : SocketClientEvent
    {
        Action mConnected;
        Action<string, SocketError> mOnConnectedError;
        Action<SocketError> mOnOffline;
        /// <summary>
        /// Set only by SetCannel and never reset, so this object stops reporting for good.
        /// </summary>
        bool isCannel = false;
        public SocketDefaultEvent(Action connected, Action<string, SocketError> connecterror, Action<SocketError> offline)
        {
            mConnected = connected;
            mOnConnectedError = connecterror;
            mOnOffline = offline;
        }

        public void SetCannel()
        {
            isCannel = true;
        }

        public void OnConnected()
        {
            // The flag is checked when the report is made, so an action queued before SetCannel
            // still runs.
            if (isCannel)
                return;
            MagicThread.StartForeground(() =>
            {
                if (mConnected != null)
                {
                    mConnected();
                }
            });
        }

        public void OnConnectedError(string message, SocketError error)
        {
            if (isCannel)
                return;
            MagicThread.StartForeground(() =>
            {
                if (mOnConnectedError != null)
                {
                    mOnConnectedError(message, error);
                }
            });
        }

        public void OnOffline(SocketError error)
        {
            if (isCannel)
                return;
            MagicThread.StartForeground(() =>
            {
                if (mOnOffline != null)
                {
                    mOnOffline(error);
                }
            });
        }

    }
}
