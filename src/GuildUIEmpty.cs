/*
 * Shows the no-guild panel, whose single button opens GuildCreate; EventDelegate.Set replaces
 * earlier click handlers, so initialising again does not stack them.
 */
using System;
using UnityEngine;

/// <summary>
/// 无公会面板
/// </summary>
public class GuildUIEmpty : UIPanelBase
{
    public UIButton m_btnCreate;

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;

        EventDelegate.Set(m_btnCreate.onClick, onClickCreateGuild);
        shouldHideMainCam = false;
    }

    public override void UpdatePanel(System.Object parms)
    {

    }

    protected override void OnDispose()
    {

    }

    protected void onClickCreateGuild()
    {
        MainThread.instance.nguiManager.ShowPanel("GuildCreate", null, false);
    }
}
