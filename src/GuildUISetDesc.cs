/*
 * Edits the guild announcement. UpdatePanel copies m_guildInfo.content into the label and the
 * input and sets the input's placeholder and length limit from config. The modify button sends the
 * input text to the server and closes the panel.
 */
using UnityEngine;

public class GuildUISetDesc : UIPanelBase
{
	public UIButton m_btnCancle;
	public UIButton m_btnModify;
	public UILabel m_lbContent;
    public UIInput m_lbInput;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
        EventDelegate.Set(m_btnCancle.onClick, onClickCancle);
        EventDelegate.Set(m_btnModify.onClick, onClickModify);
    }

    void onClickCancle()
    {
    }

    void onClickModify()
    {
        JSONObject reqData = new JSONObject();
        // The input value is sent as typed, within characterLimit, and the panel closes without
        // waiting for a reply.
        reqData.put("content", m_lbInput.value);
        Packet packet = new Packet((int)GameCmd.S_GUILD_EDIT_CONTENT, Global.GameCmd_gameGuild, reqData);
        if (MainThread.instance != null)
            MainThread.instance.net.SocketSend(packet);

        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        GameGuildAgent.GuildInfo info = NGUIManager.instance.gameGuildAgent.m_guildInfo;
        // Without guild info, the widgets keep the text from their previous showing.
        if(info == null)
  		 	return;
        m_lbContent.text = info.content;
        m_lbInput.value = info.content;
        m_lbInput.defaultText = StrUtil.GetStr("这个会长很懒，什么都没宣告");
        m_lbInput.characterLimit = ConfigGameGuild.instance.contentLimit;
    }

    protected override void OnDispose()
	{
	}
	
	public override void ClosePanel()
	{
		base.ClosePanel();
	}
}
