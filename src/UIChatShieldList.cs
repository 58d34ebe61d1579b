using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The block list of the chat: one row a blocked player (from the chat agent), each with a button
/// that unblocks him. Rows are copies of itemTemplate (a UILabel for the name and a UIButton in
/// it). The list is built again when the server answers a change.
/// </summary>
public class UIChatShieldList : MonoBehaviour
{
    public UIGrid grid;
    public GameObject itemTemplate;
    public UIButton button_close;
    public GameObject emptyTip;

    List<GameObject> m_items = new List<GameObject>();

    public void Init()
    {
        UIChatAgent chatAgent = MainThread.instance.nguiManager.chatAgent;
        int index = 0;
        foreach (KeyValuePair<long, JSONObject> pair in chatAgent.shieldPlayerDataDic)
        {
            GameObject item;
            if (index < m_items.Count)
            {
                item = m_items[index];
            }
            else
            {
                item = NGUITools.AddChild(grid.gameObject, itemTemplate);
                m_items.Add(item);
            }
            item.SetActive(true);
            long id = pair.Key;
            UILabel label = item.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                label.text = pair.Value.has("name") ? pair.Value.getString("name") : SummonerDBID.GetDbidForShow(id).ToString();
            }
            UIButton button = item.GetComponentInChildren<UIButton>();
            if (button != null)
            {
                EventDelegate.Set(button.onClick, () => chatAgent.SendUpdateShieldList(id, 1));
            }
            index++;
        }
        for (int i = index; i < m_items.Count; i++)
        {
            m_items[i].SetActive(false);
        }
        if (emptyTip != null)
        {
            emptyTip.SetActive(index == 0);
        }
        grid.Reposition();
    }

    void Close()
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        if (itemTemplate != null)
            itemTemplate.SetActive(false);
        if (button_close != null)
            EventDelegate.Set(button_close.onClick, Close);
    }
}
