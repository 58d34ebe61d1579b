/*
 * Shows one server in the area and recommended lists and, on click, opens the login game panel for
 * it. The click pairs the server with the last played role data from the logon agent, or null if
 * there is none, so the next panel gets a RoleServerInfo just as it does from rows on the My page.
 */
using System;
using UnityEngine;

public class UIServerItem2 : MonoBehaviour
{
    public UIItemEx itemEx;

    public UILabel serverName;

    public UISprite newFlag;

    public UISprite stateFlag;

    public GameObject down;

    public UILogonAgent.ServerInfoEx serverInfo;

    /// <summary>
    /// Cached in Awake; NonSerialized keeps Unity from saving it with the component.
    /// </summary>
    [NonSerialized]
    public UIWidget root;

    private void Awake()
    {
        this.root = base.GetComponent<UIWidget>();
    }

    public void UpdateItem(UILogonAgent.ServerInfoEx s)
    {
        this.serverInfo = s;
        this.serverName.text = s.name;
        // The new-server flag is turned on or off explicitly, so a reused row never keeps the flag
        // of its previous server.
        if (s.createState == UILogonAgent.ServerInfoEx.CreateState.New)
        {
            this.newFlag.gameObject.SetActive(true);
        }
        else
        {
            this.newFlag.gameObject.SetActive(false);
        }
        switch (s.state)
        {
            case UILogonAgent.ServerInfoEx.NetState.Operate:
                this.stateFlag.gameObject.SetActive(true);
                this.stateFlag.spriteName = "ui_denglu_baomang";
                break;
            case UILogonAgent.ServerInfoEx.NetState.Maintain:
                this.stateFlag.gameObject.SetActive(true);
                this.stateFlag.spriteName = "ui_denglu_weihu";
                break;
            // Rows are reused: the state flag is shown again for Operate or Maintain rows and
            // hidden for the rest.
            default:
                this.stateFlag.gameObject.SetActive(false);
                break;
        }
        this.itemEx.AddClick(new Action<UIItemEx>(this.OnClickItemEx), false);
    }

    private void OnClickItemEx(UIItemEx ex)
    {
        NGUIManager.ShowAndHidePanelData pData = new NGUIManager.ShowAndHidePanelData
        {
            panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL)
        };
        UILogonAgent.RoleServerInfo roleServerInfo = new UILogonAgent.RoleServerInfo();
        if (MainThread.instance.nguiManager.logonAgent.lastServerInfo != null)
        {
            // This role data belongs to the last played server, not necessarily to this one.
            roleServerInfo.roleData = MainThread.instance.nguiManager.logonAgent.lastServerInfo.roleData;
        }
        else
        {
            roleServerInfo.roleData = null;
        }
        roleServerInfo.serverInfo = this.serverInfo;
        pData.parms = roleServerInfo;
        pData.lastType = UIPanelName.PanelNameType.PANEL_SELECT_SERVER_PANEL;
        pData.lastParms = null;
        pData.shouldUpdate = true;
        MainThread.instance.nguiManager.ShowPanelAndHidePanel(pData);
    }
}
