/*
 * Shows the popup card for a player picked in chat. Init stores the player's id, name, level, vip
 * level and icon, fills the labels and sprites, and sets the shield button from whether the chat
 * agent's shieldPlayerDataDic holds the id. The card's buttons view the player's info, open a
 * private chat, send a friend request, toggle shielding and close the card. Shielding first asks
 * for confirmation and then calls SendUpdateShieldList, and the local state only flips when
 * RefreshState is called after the reply. Awake must run before Init because Init reads the chat
 * agent.
 */
using UnityEngine;

public class UIChatPlayerData : MonoBehaviour
{
    /// <summary>
    /// The enum values are also used directly as buttonShieldEx state indices.
    /// </summary>
    public enum ShieldState
    {
        NoShield = 0,
        DoneShield = 1,
    }
    public UIChatPanel chatPanel;
    public UISprite vipShow1;
    public UISprite vipShow2;
    //功能ui
    public UISprite playerHeadIcon;
    public UILabel playerName;
    public UILabel playerLevel;
    public UILabel guildName;
    public UIButton button_see;
    public UIButton button_privateChat;
    //招募好友
    public UIButton button_AddFriend;
    public UIButton button_shield;
    public UIItemEx buttonShieldEx;
    public UIButton button_close;

    /// <summary>
    /// Cached from Init so the button handlers can act on the player without re-reading the UI.
    /// </summary>
    private long nowPlayerId;
	private string nowName;
	private int nowLevel;
	private int nowVipLevel;
    private string nowIconId;

    UIChatAgent chatAgent;

    public ShieldState shieldState;





	public void Init(long playerId, int vipLevel,string iconId, string name, int level,int guildTitle ,string unionName)
    {
        nowPlayerId = playerId;
		nowName = name;
		nowLevel = level;
		nowVipLevel = vipLevel;
        nowIconId = iconId;

        //名字和头像相关显示
        DealVipLevelShow(vipLevel);
        UIHelper.SetUISpriteAtlas(playerHeadIcon, SummonerHeadPictrue.GetHeadPictureName(iconId, 0));

		playerName.text = name;
        playerLevel.text = "Lv." + level.ToString();

		var script01 = StrUtil.GetStr("公会:");
		// An empty or null union name shows a localized fallback text instead of a blank.
		var script02=string.IsNullOrEmpty(unionName)? StrUtil.GetStr("无") :unionName;

		guildName.text = script01 + script02;


        //关于屏蔽显示
        if (!chatAgent.shieldPlayerDataDic.ContainsKey(playerId))
        {
            buttonShieldEx.SetState((int)ShieldState.NoShield);
            shieldState = ShieldState.NoShield;
        }
        else
        {
            buttonShieldEx.SetState((int)ShieldState.DoneShield);
            shieldState = ShieldState.DoneShield;
        }
    }

    void Awake()
    {
        EventDelegate.Set(button_see.onClick, ToSee);
        EventDelegate.Set(button_privateChat.onClick, ToPrivateChat);
        EventDelegate.Set(button_AddFriend.onClick, ToAddFriend);
        EventDelegate.Set(button_shield.onClick, Shield);
        EventDelegate.Set(button_close.onClick, Close);

        chatAgent = MainThread.instance.nguiManager.chatAgent;
    }

    //查看玩家信息
    private void ToSee()
    {
        NGUIManager.instance.friendAgent.SendGetPlayInfoById(nowPlayerId);
        // The card hides itself once the info request is sent.
        gameObject.SetActive(false);
    }

    //私聊
    private void ToPrivateChat()
    {
       //如果私聊窗口是打开的，则直接关闭
        if (chatPanel.chatPrivate.chatPrivateContent.gameObject.activeInHierarchy)
        {
            Close();
            return;
        }

        //如果不是打开的，则创建
        var jsonVal = new JSONObject();
        jsonVal.put("id", nowPlayerId);
        jsonVal.put("name", nowName);
        jsonVal.put("vip", nowVipLevel);
        jsonVal.put("iconId", nowIconId);
        jsonVal.put("level", nowLevel);
        jsonVal.put("online", true);

        chatPanel.ToPrivateContent(nowPlayerId, jsonVal);

        gameObject.SetActive(false);
    }

    //招募好友
    private void ToAddFriend()
    {
        NGUIManager.instance.friendAgent.RequestAddFriend(nowPlayerId);
    }

    //处理屏蔽
    private void Shield()
    {
        string content = string.Empty;

        if (shieldState == ShieldState.NoShield)
        {
            // Any state other than the two enum values leaves content empty and still shows the
            // dialog.
            content = StrUtil.GetStr("是否屏蔽玩家{0}在世界，公会，私聊频道的发言",nowName);
        }
        else if (shieldState == ShieldState.DoneShield)
        {
            content = StrUtil.GetStr("确定取消屏蔽该玩家吗?");
        }

      // EnterShield only runs if the player confirms; cancelling leaves shieldState unchanged.
      MainThread.instance.nguiManager.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel, EnterShield, string.Empty);

    }

    private void EnterShield()
    {
        if (shieldState == ShieldState.NoShield)
        {
            // Sends 0 to add a shield and 1 to remove it, chosen from the current state rather
            // than from the server.
            chatAgent.SendUpdateShieldList(nowPlayerId, 0);
        }
        else if (shieldState == ShieldState.DoneShield)
        {
            chatAgent.SendUpdateShieldList(nowPlayerId, 1);
        }
    }


    //当收到返回消息后刷新当前界面的状态
    public void RefreshState()
    {
        // Flips the state without looking at the reply, so each call must correspond to exactly
        // one confirmed request.
        if (shieldState == ShieldState.NoShield)
        {
            shieldState =  ShieldState.DoneShield;
            buttonShieldEx.SetState((int)shieldState);
        }
        else if (shieldState == ShieldState.DoneShield)
        {
            shieldState = ShieldState.NoShield;
            buttonShieldEx.SetState((int)shieldState);
        }
    }


    /// <summary>
    /// Each decimal digit becomes one sprite. For example, 7 shows "ui_main_7" with the second
    /// sprite hidden, and 12 shows "ui_main_1" and "ui_main_2". A value of three or more characters
    /// changes neither sprite.
    /// </summary>
    private void DealVipLevelShow(int level)
    {
        string levelStr = level.ToString();
        if (levelStr.Length == 1)
        {
            vipShow2.gameObject.SetActive(false);
            UIHelper.SetUISpriteAtlas(vipShow1, "main/atlas_main:ui_main_" + levelStr[0]);
        }
        else if (levelStr.Length == 2)
        {
            vipShow2.gameObject.SetActive(true);
            UIHelper.SetUISpriteAtlas(vipShow1, "main/atlas_main:ui_main_" + levelStr[0]);
            UIHelper.SetUISpriteAtlas(vipShow2, "main/atlas_main:ui_main_" + levelStr[1]);
        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}
