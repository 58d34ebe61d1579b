/*
 * Panel for starting an impeachment of the guild leader. InitImp wires the start and cancel
 * buttons. UpdatePanel reads the player's guild info and the guild config to set the start
 * button's state and to fill the condition text. onStart sends a request with an empty JSON body
 * to the server.
 */
using UnityEngine;

public class  GuildUIStartTanhe : UIPanelBase
{

	public UIButton m_btnCancle;

	//为了符合4.3
	public UILabel m_lbIsOk;

	public UIItemEx m_btnStart;
	
	public UILabel m_lbTanheCondition;

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		shouldHideMainCam = false;


		m_btnStart.AddClick(onStart,false);

		EventDelegate.Set(m_btnCancle.onClick,onCancle);

	}

	public void onCancle()
	{
		NGUIManager.instance.ClosePanel("GuildStartTanhe");
	}

	public void onStart(UIItemEx ie)
	{
		JSONObject data =new JSONObject();
		Packet packet = new Packet((byte)20,(byte)41,data);
		if (MainThread.instance!=null){
			MainThread.instance.net.SocketSend(packet);
		}
	}

	public override void UpdatePanel(object parms)
	{
		GameGuildAgent.GuildInfo myinfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
	
		//如果自己没有发起弹劾,那么开启按钮
		if(myinfo.accusePromoter == 0 && myinfo.canBeAccuse && myinfo.contriAll >= ConfigGameGuild.instance.accuseContriLimit)
		{
			m_lbIsOk.gameObject.SetActive(false);//"正在弹劾"
			m_btnStart.SetState(0,true,true);
		}
		else
		{
			// If any of the three conditions fails, m_lbIsOk is shown and the button is switched
			// to state 1.
			m_lbIsOk.gameObject.SetActive(true);//正在弹劾
			m_btnStart.SetState(1,true,true);
		}

		ConfigGameGuild mydata = ConfigGameGuild.instance;
		// The five placeholders take, in order: the leader's offline days, the contribution limit,
		// the player's own total, the required supporters and the duration in hours.
		m_lbTanheCondition.text =StrUtil.GetStr(
			"1.会长{0}天没上线即可发起弹劾\n"
			+"2.个人总贡献需要达到{1}才能发起弹劾\n"
			+"  你的个人总贡献：{2}\n"
			+"3.发起弹劾后，需要{3}名公会成员支持\n"
			+"4.弹劾持续{4}小时，超时后弹劾失败",
			                        mydata.outOfLeaderToQuit,
			                        mydata.accuseContriLimit,
			                        myinfo.contriAll,
			                        mydata.accuseAgreeNum,
			                        mydata.accuseTime);

	}

	protected override void OnDispose()
	{

	}

	public override void ClosePanel(){
		base.ClosePanel();
	}
}
