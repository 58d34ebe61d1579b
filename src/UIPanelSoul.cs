using UnityEngine;
using System.Collections.Generic;
using NetCore;

/// <summary>
/// The soul chain tab of the hero info panel: the hero's soul chains (SoulToHero), each row
/// showing whether it is locked (stage too low), can be activated (every soul held), cannot yet,
/// or is active. Activating sends module 43 command 3; the reply (SoulAgent) shows the tab again,
/// as does updateOnReopen after souls were composed or disposed elsewhere.
/// </summary>
public class UIPanelSoul : MonoBehaviour
{
    public static UIPanelSoul instance;

    public UIGrid grid;
    public SoulChainItem itemTemplate;

    List<SoulChainItem> m_items = new List<SoulChainItem>();
    RoleData m_roleData;

    public void Init(RoleData roleData)
    {
        m_roleData = roleData;
        NGUIManager.instance.soulAgent.setReceiveActivateCallBack(updateOnReopen);
        Show();
    }

    public static void updateOnReopen()
    {
        if (instance != null && instance.m_roleData != null && instance.gameObject.activeInHierarchy)
        {
            instance.Show();
        }
    }

    void Show()
    {
        if (m_roleData == null)
        {
            return;
        }
        string roleId = m_roleData.roleid;
        List<ConfigSoul.SoulToHero> soulToHeros = ConfigSoul.instance.getSoulToHeros(roleId);
        List<int> activateable, activateless, locked, activated;
        SoulAgent.getSoulChainStateList(out activateable, out activateless, out locked, out activated, roleId, m_roleData.stageAgent.m_stage);
        for (int i = 0; i < soulToHeros.Count; i++)
        {
            SoulChainItem item = GetItem(i);
            SoulChainItem.SoulChainStateType state = SoulChainItem.SoulChainStateType.Activated;
            if (activateable.Contains(i))
                state = SoulChainItem.SoulChainStateType.Activateable;
            else if (activateless.Contains(i))
                state = SoulChainItem.SoulChainStateType.Activateless;
            else if (locked.Contains(i))
                state = SoulChainItem.SoulChainStateType.Lock;
            item.setItem(soulToHeros[i], state);
            item.gameObject.SetActive(true);
        }
        for (int i = soulToHeros.Count; i < m_items.Count; i++)
        {
            m_items[i].gameObject.SetActive(false);
        }
        grid.Reposition();
    }

    SoulChainItem GetItem(int index)
    {
        while (m_items.Count <= index)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, itemTemplate.gameObject);
            SoulChainItem item = go.GetComponent<SoulChainItem>();
            item.init(Activate);
            m_items.Add(item);
        }
        return m_items[index];
    }

    void Activate(int soulChainId)
    {
        JSONObject json = new JSONObject();
        json.put("heroId", m_roleData.roleid);
        json.put("soulChainId", soulChainId);
        MainThread.instance.net.SocketSend(new Packet(3, (byte)43, json));
    }

    void Awake()
    {
        instance = this;
        if (itemTemplate != null)
            itemTemplate.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
