/*
 * Pools NewObject instances per string id. Create returns the first idle object in that id's list;
 * when none is idle, it builds one through the factory and keeps it. Destroy only marks the object
 * idle so it can be reused. The isIdel flag is the state shared between pool and object, and
 * m_objCnt counts objects currently handed out.
 */
using System.Collections.Generic;

public abstract class NewObject
{
    /// <summary>
    /// 标记对象是否被释销，以便重用
    /// </summary>
    public bool isIdel = true;
    public virtual bool OnCreate(string para)
    {
        return true;
    }
}

public class NewObjectPool<T> where T : NewObject
{
    public delegate T CreateFactory(string id,object para);

    class Pool
    {
        public List<T> m_pool = new List<T>();

        /// <summary>
        /// Linear scan that returns the first idle entry, or null so that Create falls back to the
        /// factory.
        /// </summary>
        public T GetObj()
        {
            for (int i = 0; i < m_pool.Count; i++)
            {
                if (m_pool[i].isIdel )
                {
                    return m_pool[i];
                }
            }
            return null;
        }

        public void AddObj(T obj)
        {
            m_pool.Add(obj);
        }
    }

    Dictionary<string, Pool> m_pools = new Dictionary<string, Pool>();
    public int m_objCnt;
    public NewObjectPool(CreateFactory createFactory)
    {
        m_createFactory = createFactory;
    }

    CreateFactory m_createFactory;
    public T Create(string id, object para)
    {
        // A null or empty id yields null without creating a pool.
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        Pool pool = null;
        T obj = null;
        if (!m_pools.TryGetValue(id, out pool))
        {
            pool = new Pool();
            m_pools.Add(id, pool);
        }

        obj = pool.GetObj();

        if (obj == null)
        {
            // A null factory result is returned as null and is not added to the pool.
            obj = m_createFactory(id, para);
            if (obj != null)
            {
                pool.AddObj(obj);
            }
            else
            {
                return null;
            }
        }
        SetIdel(obj, false);
        return obj;
    }

    public void Destroy(T obj)
    {
        SetIdel(obj, true);
    }

    /// <summary>
    /// The count changes only on a real transition, so a repeated Destroy does not skew m_objCnt:
    /// Create followed by two Destroy calls leaves it at 0.
    /// </summary>
    void SetIdel(T obj, bool idel)
    {
        if (obj == null)
        {
            return;
        }
        if (!idel)
        {
            if (obj.isIdel)
            {
                obj.isIdel = false;
                m_objCnt++;
            }
        }
        else
        {
            if (!obj.isIdel)
            {
                m_objCnt--;
                obj.isIdel = true;
            }
        }
    }

    /// <summary>
    /// Drops every pool and resets the count. Objects already handed out are no longer tracked, yet
    /// a later Destroy on them still changes m_objCnt.
    /// </summary>
    public void ClearPool()
    {
        m_objCnt = 0;
        m_pools.Clear();
    }
}
