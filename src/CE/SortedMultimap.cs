/*
 * Keeps a sorted map from each key to a list of values, so one key can hold several values,
 * duplicates included, in the order they were added.
 */
using System.Collections.Generic;

namespace CE
{
    public class SortedMultimap<K, V> : SortedDictionary<K, List<V>>
    {
        public SortedMultimap() { }

        public SortedMultimap(IComparer<K> comparer)
            : base(comparer)
        {
        }

        public void Add(K key, V value)
        {
            List<V> list;
            if (this.TryGetValue(key, out list))
            {
                list.Add(value);
            }
            else
            {
                list = new List<V>();
                list.Add(value);
                base.Add(key, list);
            }
        }

        public bool Remove(K key, V v)
        {
            List<V> list = null;

            var ret = false;
            //实体的集合存在或内容移除
            if ((this.TryGetValue(key, out list)))
            {
                // Only the first equal value is removed. A key whose list becomes empty is
                // dropped, so these methods never leave a key mapped to an empty list.
                ret = list.Remove(v);
                //没有实体则移除集合
                if (list.Count == 0) this.Remove(key);
            }

            return ret;
        }
    }
}
