/*
 * Keeps a pool of row GameObjects under the template's parent and fills it on demand. The first
 * init takes every existing child, the template included, as a hidden slot. updateItem asks
 * canShowNextItem before each row, then activates the next free slot or clones the template when
 * none are left, and hands the row to setItem. After that it hides the unused slots and
 * repositions the grid and scroll view. init must run before updateItem, and canShowNextItem must
 * return false at some point or the loop never ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ItemListTemplate : MonoBehaviour {    
    [SerializeField]
    public UIGrid m_gidGrid;
    [SerializeField]
    public UIScrollView m_svScrollView;
    [SerializeField]
    public GameObject m_itemTemplate;

    private List<GameObject> m_itemList;
    private int useItemCount;
    private Func<bool> isShowItem;
    private Action<GameObject> setItem;
    /// <summary>
    /// Number of rows shown so far in the current or last updateItem pass.
    /// </summary>
    public int currentItemIndex { get { return useItemCount; } }
    public void init(Func<bool> canShowNextItem, Action<GameObject> setitem){
        // Only the first init collects the children; later calls only replace the two callbacks.
        if (m_itemList == null) {
            m_itemList = new List<GameObject>();
            Transform parent = m_itemTemplate.transform.parent;
            for (int i = 0, imax = parent.childCount; i < imax; ++i) {
                Transform t = parent.GetChild(i);
                GameObject go = t.gameObject;
                // Names are the 1-based position padded to three digits, so the third child
                // becomes "003".
                go.name = string.Format("{0:D3}", m_itemList.Count + 1);
                go.SetActive(false);
                m_itemList.Add(go);
            }
        }
        if(m_gidGrid != null){
            // Hidden slots take up no place when the grid lays out its children.
            m_gidGrid.hideInactive = true;
        }
        isShowItem = canShowNextItem;
        setItem = setitem;
    }

    public void updateItem() {
        // Resetting the counter makes each pass reuse slots starting from the first one.
        useItemCount = 0;
        
        // The predicate is called once before every row, so it must track its own progress and
        // return false when no rows are left. It can use currentItemIndex for this.
        while(isShowItem != null && isShowItem()) {
            GameObject go = showItem();
            if(setItem != null){
                setItem(go);
            }
        }
        hiddenItems();
        if(m_gidGrid != null){
            m_gidGrid.Reposition();
        }
        if(m_svScrollView != null){
            m_svScrollView.ResetPosition();
        }
    }
    
    public void hiddenAllItem() {
        for (int i = 0; i < m_itemList.Count; ++i) {
            m_itemList[i].SetActive(false);
        }
    }
    
    public GameObject getGameObject(int index) {
        if(m_itemList == null){
            return null;
        }
        // An index outside the list returns null rather than throwing.
        if(index < 0 || index >= m_itemList.Count){
            return null;
        }
		return m_itemList[index];
    }
    
    public int getGameObjectCount() {
        if(m_itemList == null){
            return 0;
        }
        return m_itemList.Count;
    }
    
    GameObject showItem() {
        GameObject go;
        // Existing slots are reused first; the template is cloned only when every slot is already
        // in use.
        if (useItemCount < m_itemList.Count) {
            go = m_itemList[useItemCount];
        }
        else {
            go = GameObject.Instantiate(m_itemTemplate) as GameObject;
            go.name = string.Format("{0:D3}", m_itemList.Count + 1);
            // The clone is placed under the same parent with an identity local transform, and the
            // grid's Reposition then places it.
            go.transform.parent = m_itemTemplate.transform.parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            m_itemList.Add(go);
        }

        ++useItemCount;
        go.SetActive(true);
        return go;
    }
    
    void hiddenItems() {
        // Slots from useItemCount onward were not used in this pass. For example, with 10 slots
        // and 4 rows shown, slots 4 through 9 are hidden.
        for (int i = useItemCount; i < m_itemList.Count; ++i) {
            m_itemList[i].SetActive(false);
        }
    }
}
