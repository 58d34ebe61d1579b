// Stand-in for the game's servers: marks a static method (Connection, Packet) as the reply to the
// client's request (cmd, module).
using System;

namespace GameServer
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ReplyAttribute : Attribute
    {
        public readonly int Cmd;
        public readonly byte Module;

        public ReplyAttribute(int cmd, int module)
        {
            Cmd = cmd;
            Module = (byte)module;
        }
    }
}
