/*
 * Bitmask helpers that test, set and clear bits in an int, returning the new value instead of
 * changing the caller's variable.
 */
using UnityEngine;

namespace SimpleAI
{
    public static class FlagUtils
    {
        public static bool TestFlag(int flags, int flag)
        {
            // True if any bit of flag is set; flags 0101 and flag 0110 share 0100, giving true.
            return ((flags & flag) == 0) ? false : true;
        }

        //----------------------------------------------------------------------
        public static int SetFlag(int flags, int flag)
        {
            return flags |= flag;
        }

        //----------------------------------------------------------------------
        public static int ClearFlag(int flags, int flag)
        {
            return flags &= ~flag;
        }
    }
}
