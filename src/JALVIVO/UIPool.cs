using System.Collections.Generic;
using JALVIVO.RenderNode;

namespace JALVIVO
{
    /// <summary>
    /// Pool of parsed nodes by node type. Free takes back a node that has been released; Get gives
    /// a pooled one, or a new one when the pool is empty.
    /// </summary>
    public static class UIPool<T> where T : NodeBase, new()
    {
        static List<T> mFree = new List<T>();

        public static T Get()
        {
            if (mFree.Count == 0)
            {
                return new T();
            }
            T t = mFree[mFree.Count - 1];
            mFree.RemoveAt(mFree.Count - 1);
            return t;
        }

        public static void Free(T t)
        {
            if (t != null && !mFree.Contains(t))
            {
                mFree.Add(t);
            }
        }
    }
}
