/*
 * A mutable generic holder of two values, read and written through first and second.
 */
using CE;

namespace PackTool
{
	public class Pair<TKey, TValue>
	{
		TKey k;
		TValue v;

		public Pair(TKey key, TValue value) { k = key; v = value; }

		public TKey first { get { return k; } set { k = value; } }
		public TValue second { get { return v; } set { v = value; } }

	}
};
