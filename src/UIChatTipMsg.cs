/*
 * Shows one chat message in a bubble and routes clicks on links inside it. Awake creates the HTML
 * converter, so it must run before EditText. EditText sets the avatar from the current summoner,
 * hooks both link callbacks, optionally passes the text through the shield filter, renders it and
 * caches the rendered size. Item links open the item info panel directly, while the second link
 * callback is forwarded to whatever handler InitElvasAc stored.
 */
using System;
using UnityEngine;
using JALVIVO;

public class UIChatTipMsg : MonoBehaviour
{
	public enum PlayerType
	{
		Myself,
		Player
	}

	public NGUISymbolText chatText;

	private UIHtmlText chatTipTrans;

	public UISprite myself;

	public float otherWidth;

	public int toLength;

	private float frameWidth;

	public float otherHeight;

	private float frameHeight;

	public Action<string, linkContentType> elvasAc;

	public UISprite TX;

	public UISprite TXImage;

	public GameObject showData;

	public PlayerType playerType;

	private Camera camera;

	private Vector3 nowPosition;

	/// <summary>
	/// The getter always recomputes from the current label, margin and avatar widths, so it does
	/// not return the value written by the setter.
	/// </summary>
	public float m_frameWidth
	{
		get
		{
			return (float)chatText.width + otherWidth + (float)TX.width;
		}
		set
		{
			frameWidth = value;
		}
	}

	public float m_frameHeight
	{
		get
		{
			return (float)chatText.height + otherHeight;
		}
		set
		{
			frameHeight = value;
		}
	}

	private void Awake()
	{
		chatTipTrans = new UIHtmlText(chatText, 0, 0);
	}

	public void EditText(MsgData msgData, bool isShield = true)
	{
		if (TXImage != null)
		{
			UIHelper.SetItemIcon(TXImage, SummonerHeadPictrue.GetHeadPictureName(GameData.instance.summoner.iconId));
		}
		chatText.IsCollider = true;
		UILinkHY link = chatText.gameObject.GetComponent<UILinkHY>();
		if (link != null)
		{
			link.callBack = OnClickHy;
			link.elvasCallBack = ElvasOnClickHy;
		}
		if (isShield)
		{
			// Overwrites editContent on the caller's MsgData, so the filtered text persists on
			// that object.
			msgData.editContent = UIShieldFontConfig.IsTextBeShield(msgData.editContent, ShiledFontType.ChatMessage);
		}
		string text = chatTipTrans.AddShowText(msgData.editContent);
		chatText.Clear();
		chatText.Append(text);
		chatText.Reposition();
		// These sizes are taken after Clear, Append and Reposition, so they describe the new text
		// rather than the previous message.
		frameWidth = chatText.getNodeWidth();
		frameHeight = chatText.getNodeHeight();
	}

	private void OnClickHy(string hy)
	{
		// Link data has the form "kind|payload"; for example "wupingBag|123" opens the item panel
		// with "123". Both item kinds behave the same, and other kinds are ignored.
		string[] fields = hy.Split('|');
		if (fields[0] == "wupingBag")
		{
			string msg = fields[1];
			UIPanelBase.Show<UIWuPingInfmsPanel>(msg);
		}
		else if (fields[0] == "wupingBody")
		{
			string msg = fields[1];
			UIPanelBase.Show<UIWuPingInfmsPanel>(msg);
		}
	}

	private void ElvasOnClickHy(string hy, linkContentType linkType)
	{
		// Nothing happens until InitElvasAc has supplied a handler.
		if (elvasAc != null)
		{
			elvasAc(hy, linkType);
		}
	}

	public void InitElvasAc(Action<string, linkContentType> aic)
	{
		elvasAc = aic;
	}
}
