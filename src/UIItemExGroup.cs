/*
 * Manages a set of child UIItemEx components as one selectable group, where clicks normally leave
 * only the clicked item in state 1. The member list is filled lazily by CheckInit, which scans
 * direct children once when m_autoFindChild is set; most public accessors call it first, so the
 * list is ready even before Awake runs. Start and AddItem hook OnSelItem onto each item's click,
 * and SetSel drives the same path from code. OnSelItem promotes the clicked item, drops every
 * other item in state 1 to state 0, then reports the item and its list index to the callbacks
 * registered through AddSel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

[AddComponentMenu("NGUI/UI/NGUI ItemExGroup")]
public class UIItemExGroup : MonoBehaviour, IEnumerable
{
    /// <summary>
    /// Returns zero while the GameObject is inactive, because SetGroupItemCount(0) and removing the
    /// last item hide the group instead of emptying the list.
    /// </summary>
    public int Count
    {
        get
        {
            CheckInit();
            if (!gameObject.activeSelf)
                return 0;
            return m_itemExList.Count;
        }
    }
    public IEnumerator GetEnumerator()
    {
        CheckInit();
        return m_itemExList.GetEnumerator();
    }
    /// <summary>
    /// Chooses how OnSelItem reacts: none ignores clicks, onlyFirstState accepts only items in
    /// state 0 or 1, and allState promotes an item only from state 0 but still demotes the others
    /// and reports clicks made in any state.
    /// </summary>
    public enum enClickType
    {
        none,
        allState,
        onlyFirstState
    }

    UIGrid m_grid;

    /// <summary>
    /// List order gives the index passed to the callbacks and used by GetItem, SetSel and Remove.
    /// </summary>
    public List<UIItemEx> m_itemExList = new List<UIItemEx>();
    public bool m_autoFindChild = true;
    public enClickType m_clickType = enClickType.allState;
    /// <summary>
    /// Set only in Start and AddItem, to the first item found in state 1, and used there to decide
    /// whether a later item in state 1 is reset; OnSelItem does not update it.
    /// </summary>
    UIItemEx m_curItem = null;
    Action<UIItemEx, int> m_selCb;
    bool m_init = false;

    void Awake()
    {
        CheckInit();

    }

    /// <summary>
    /// Editor action that collects the children now and turns off automatic search, so the
    /// serialized list is used as it stands at runtime.
    /// </summary>
    [ContextMenu("FindChild")]
    void MenuFind()
    {
        Find();
        m_autoFindChild = false;
        NGUITools.SetDirty(this);
    }
    /// <summary>
    /// Renames only children that carry UIItemEx, numbering them in sibling order with two-digit
    /// padding (00, 01 ... 10); children without the component are skipped and take no number.
    /// </summary>
    [ContextMenu("RenameChild")]
    void RenameChild()
    {
        Transform root = transform;
        int i = 0;
        for (int j = 0; j < root.childCount;j++ )
        {
            UIItemEx item = root.GetChild(j).GetComponent<UIItemEx>();
            if (item == null)
                continue;
            item.gameObject.name = i.ToString().PadLeft(2, '0');
            i++;
        }
        NGUITools.SetDirty(this);
    }
    /// <summary>
    /// Appends direct children that have UIItemEx in sibling order and skips any already listed, so
    /// repeated calls add no duplicates and existing entries stay ahead of new ones.
    /// </summary>
    void Find()
    {
        Transform root = transform;
        for (int i = 0; i < root.childCount; i++)
        {
            UIItemEx item = root.GetChild(i).GetComponent<UIItemEx>();
            if (item == null)
                continue;
            bool bChild = false;
            foreach (UIItemEx ie in m_itemExList)
            {
                if (ie == item)
                {
                    bChild = true;
                    break;
                }
            }
            if (bChild)
                continue;
            m_itemExList.Add(item);
        }
        NGUITools.SetDirty(this);
    }

    public void CheckInit()
    {
        if (!m_init)
        {
            if (m_autoFindChild)
            {
                Find();
            }
            m_init = true;
        }
    }
    void Start()
    {
        m_grid = GetComponent<UIGrid>();
        CheckInit();
        foreach (UIItemEx item in m_itemExList)
        {
            if (item == null)
                continue;
            item.AddClick(OnSelItem);
            // Of the items already in state 1 at startup, the first becomes m_curItem and each
            // later one is reset to 0 without smoothing.
            if (m_clickType != enClickType.none && item.m_curState ==1)
            {
                if (m_curItem == null)
                {
                    m_curItem = item;
                }
                else
                {
                    item.SetState(0, false);
                }
            }
        }
    }

    public void Remove(int idx)
    {
        if(idx >= Count)
        {
            Debuger.LogError("找不到索引");
            return;
        }
        // The sole remaining item is kept and the group hidden instead, which leaves a template
        // for SetGroupItemCount to clone.
        if(Count == 1)
        {
            gameObject.SetActive(false);
            return;
        }
        // DestroyImmediate removes the child at once, so it is already gone when the grid
        // repositions.
        DestroyImmediate(m_itemExList[idx].gameObject);
        m_itemExList.RemoveAt(idx);

        if (m_grid == null)
        {
            m_grid = GetComponent<UIGrid>();
        }
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }
    public void AddItem(UIItemEx item)
    {
        if (m_itemExList.Contains(item))
            return;
        m_itemExList.Add(item);
        item.AddClick(OnSelItem);
        // Applies the same rule as Start: an incoming item keeps state 1 only if no current item
        // exists yet.
        if (m_clickType == enClickType.onlyFirstState || m_clickType == enClickType.allState)
        {
            if (m_curItem != null && item.m_curState == 1)
            {
                item.SetState(0, false);
            }
            else if (m_curItem == null && item.m_curState == 1)
            {
                m_curItem = item;
            }
        }
    }
    /// <summary>
    /// Returns the list index of the first item in state 1, or -1 when there is none, which GetItem
    /// turns into null.
    /// </summary>
    public int GetSel()
    {
        for (int i = 0; i < m_itemExList.Count; ++i)
        {
            if (m_itemExList[i].m_curState == 1)
            {
                return i;
            }
        }
        return -1;
    }
    public void AddSel(Action<UIItemEx, int> cb, bool reset = false)
    {
        if (m_selCb == null || reset)
        {
            m_selCb = cb;
            return;
        }
        // Delegate equality compares target and method, so the same handler is never subscribed
        // twice; passing reset replaces all earlier callbacks.
        Delegate[] dels = m_selCb.GetInvocationList();
        foreach (Delegate del in dels)
        {
            if (del == (Delegate)cb)
                return;
        }
        m_selCb += cb;
    }
    void OnSelItem(UIItemEx item)
    {
        CheckInit();
        if (m_clickType == enClickType.none)
        {
            // onceSmoosh is restored to true on every exit, so a smooth value of false given to
            // SetSel affects only that one selection.
            onceSmoosh = true;
            return;
        }
        if (m_clickType == enClickType.onlyFirstState)
        {
            if (item.m_curState != 0 && item.m_curState != 1)
            {
                onceSmoosh = true;
                return;
            }
            item.SetState(1, onceSmoosh);
        }
        else if (m_clickType == enClickType.allState)
        {
            if (item.m_curState == 0)
                item.SetState(1, onceSmoosh);
        }
        // A single pass demotes the other items in state 1 and records the clicked item's index;
        // clicking the third of five items gives idx 2, and idx stays -1 if the item is not in the
        // list.
        int idx = -1;
        int i = 0;

        foreach (UIItemEx it in m_itemExList)
        {
            if (it != item && it.m_curState == 1)
            {
                it.SetState(0, onceSmoosh);
            }
            else if (it == item)
                idx = i;
            ++i;
        }

        onceSmoosh = true;
        if (m_selCb != null)
            m_selCb(item, idx);
    }

    /// <summary>
    /// 设置group 内部item数量, 设置过后重新命名并刷新重排
    /// </summary>
    public void SetGroupItemCount(int count)
    {
        CheckInit();
        if (count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }
        // Shrinking destroys the trailing items; growing clones the current last item, copies its
        // local scale and hooks OnSelItem onto each clone.
        int curCount = m_itemExList.Count;
        if (count < curCount)
        {
            for (int i = count; i < curCount; ++i)
            {
                UIItemEx item = m_itemExList[i];
                NGUITools.Destroy(item.gameObject);
            }
            m_itemExList.RemoveRange(count, curCount - count);
        }
        else if (count > curCount)
        {
            for (int i = curCount; i < count; ++i)
            {
                GameObject go = NGUITools.AddChild(gameObject, m_itemExList[m_itemExList.Count - 1].gameObject);
                go.transform.localScale = m_itemExList[m_itemExList.Count - 1].gameObject.transform.localScale;
                UIItemEx item = go.GetComponent<UIItemEx>();
                item.AddClick(OnSelItem);
                m_itemExList.Add(item);
            }
        }
        for (int i = 0; i < m_itemExList.Count; ++i)
        {
            UIItemEx item = m_itemExList[i];
            // Names are 1-based and padded to three digits: index 0 gives item001, index 11 gives
            // item012, and index 99 gives item100.
            if (i + 1 < 10)
            {
                item.gameObject.name = "item00" + (i + 1);
            }
            else if (i + 1 < 100)
            {
                item.gameObject.name = "item0" + (i + 1);
            }
            else
            {
                item.gameObject.name = "item" + (i + 1);
            }
        }
        if (m_grid == null)
        {
            m_grid = GetComponent<UIGrid>();
        }
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }

    public UIItemEx GetItem(int idx)
    {
        CheckInit();
        // Out-of-range indexes, including the -1 from GetSel, return null instead of throwing.
        if (idx >= m_itemExList.Count || idx < 0)
            return null;
        return m_itemExList[idx];
    }
    public T GetItem<T>(int idx) where T : Component
    {
        CheckInit();
        if (idx >= m_itemExList.Count || idx < 0)
            return null;
        return m_itemExList[idx].GetComponent<T>();
    }
    public UIItemEx GetSelItem()
    {
        return GetItem(GetSel());
    }
    public T GetSelItem<T>() where T : Component
    {
        return GetItem<T>(GetSel());
    }
    /// <summary>
    /// 判断group中所有item是否都处于指定状态, 有一个不相等时返回false,退出循环
    /// </summary>
    public bool IsAllItemState(int state)
    {
        bool isAll = true;
        for (int i = 0; i < m_itemExList.Count; i++)
        {
            // A state above an item's m_stateCount only logs an error and leaves isAll unchanged
            // for that item; an empty list returns true.
            if (state <= m_itemExList[i].m_stateCount)
            {
                if (m_itemExList[i].m_curState != state)
                {
                    isAll = false;
                    break;
                }
            }
            else
            {
                Debuger.LogError("传入的状态超过当前元素拥有的总状态数");
            }
        }
        return isAll;
    }
    bool onceSmoosh = true;
    public void SetSel(int idx, bool smooth = true)
    {
        if (idx >= m_itemExList.Count || idx < 0)
        {
            Debug.LogError(string.Format("索引不存在!{0}/{1}", idx, m_itemExList.Count));
            return;
        }
        // The smooth flag reaches every SetState call of this selection through onceSmoosh.
        onceSmoosh = smooth;
        OnSelItem(m_itemExList[idx]);
    }
}
