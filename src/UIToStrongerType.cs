/*
 * Lays out one type's entries in a grid and reuses view objects across calls. It clones a hidden
 * template only when there are more entries than views, and hides views left over.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIToStrongerType : MonoBehaviour
{
	public UIToStrongerAgent.ToStrongerType m_type = UIToStrongerAgent.ToStrongerType.Equipe;
	public GameObject m_itemObject;	
	public UIGrid m_itemsGrid;
	
	private List<ToStrongerItem> m_itemList;
	private List<UIToStrongerItem> m_uiItemList = new List<UIToStrongerItem>();
	
	public void Init( List<ToStrongerItem> itemList)
	{
		m_itemList = itemList;
	    // Hides the template so it is not shown as an entry. Clones copy its inactive state, and
	    // UIToStrongerItem.Init switches each clone on.
	    m_itemObject.SetActive(false);
		// Example: with 5 views from an earlier call and 3 entries now, views 0 to 2 are
		// re-initialised and views 3 and 4 are hidden. With 7 entries, views 0 to 4 are reused and
		// two clones are added.
		for (int i = 0; i < itemList.Count; ++i)
		{			
			if(m_uiItemList.Count <= i)
			{
				m_uiItemList.Add(CreateToStrongerItem(itemList[i], i.ToString()));
			}
			else
			{
				m_uiItemList[i].Init(itemList[i], i.ToString());
			}		
		}
		if(itemList.Count < m_uiItemList.Count)
		{
			for(int i = itemList.Count; i < m_uiItemList.Count; ++i)
			{
				m_uiItemList[i].SetItemActive(false);
			}
		}
		// Set after the views change so the grid re-arranges them.
		m_itemsGrid.repositionNow = true;
	}
	
	private UIToStrongerItem CreateToStrongerItem(ToStrongerItem itemData, string name)
	{
		GameObject item = GameObject.Instantiate(m_itemObject) as GameObject;
		UIToStrongerItem uiItem = item.GetComponent<UIToStrongerItem>();
		// Parents the clone under the grid with zero offset and unit scale so the grid can place
		// it.
		item.transform.parent = m_itemsGrid.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		uiItem.Init(itemData, name);
		return uiItem;
	}
	
	
	// Use this for initialization
	void Start () 
	{
		m_itemObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
