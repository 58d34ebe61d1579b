/*
 * Shows one server where the player has a role: the server name, a new-server flag, a state flag
 * and the role name. Clicking it opens the login game panel, passing the whole RoleServerInfo as
 * its parameter and recording the server select panel as the one to return to.
 */
using System;
using UnityEngine;

public class UIServerItem1 : MonoBehaviour
{
    public UIItemEx itemEx;

    public UILabel serverName;

    public UISprite newFlag;

    public UISprite stateFlag;

    public UILabel actorName;

    public UILogonAgent.RoleServerInfo serverInfo;

    /// <summary>
    /// Needs r, r.serverInfo and r.roleData to be non-null, since all three are read without
    /// checks.
    /// </summary>
    public void UpdateItem(UILogonAgent.RoleServerInfo r)
    {
        this.serverInfo = r;
        this.serverName.text = r.serverInfo.name;
        if (r.serverInfo.createState == UILogonAgent.ServerInfoEx.CreateState.New)
        {
            this.newFlag.gameObject.SetActive(true);
        }
        else
        {
            this.newFlag.gameObject.SetActive(false);
        }
        // Only Operate and Maintain show a state sprite; any other value hides it.
        switch (r.serverInfo.state)
        {
            case UILogonAgent.ServerInfoEx.NetState.Operate:
            {
                this.stateFlag.gameObject.SetActive(true);
                this.stateFlag.spriteName = "ui_denglu_baomang";
                break;
            }
            case UILogonAgent.ServerInfoEx.NetState.Maintain:
            {
                this.stateFlag.gameObject.SetActive(true);
                this.stateFlag.spriteName = "ui_denglu_weihu";
                break;
            }
            default:
            {
                this.stateFlag.gameObject.SetActive(false);
                break;
            }
        }
        this.actorName.text = r.roleData.roleName;
        this.itemEx.AddClick(new Action<UIItemEx>(this.OnClickItemEx), false);
        // Each update overwrites the saved summoner name, so after UIServerPageMy fills its rows
        // the stored value is the role of the last row updated.
        PlayerPrefs.SetString("summonerName", r.roleData.roleName);
        PlayerPrefs.Save();
    }

    private void OnClickItemEx(UIItemEx ex)
    {
        NGUIManager.ShowAndHidePanelData pData = new NGUIManager.ShowAndHidePanelData
        {
            panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL),
            parms = this.serverInfo,
            lastType = UIPanelName.PanelNameType.PANEL_SELECT_SERVER_PANEL,
            lastParms = null,
            shouldUpdate = true
        };
        MainThread.instance.nguiManager.ShowPanelAndHidePanel(pData);
    }
}
