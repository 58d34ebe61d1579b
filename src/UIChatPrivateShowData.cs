using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One partner in the private chat list: head, name, level, online state, the last message and a
/// red dot for unread messages. A click opens the conversation, the delete button takes the
/// partner off the list.
/// Player data: {id, name, vip, iconId, level}; a message: {id, name, message, ...}.
/// </summary>
public class UIChatPrivateShowData : MonoBehaviour
{
    /// <summary>
    /// The states of onlineStateEx, as the server sends them.
    /// </summary>
    public enum OnlineState
    {
        Offline = 0,
        Online = 1,
    }

    public UIChatPrivate chatPrivate;
    public UISprite headIcon;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel lastMsgLabel;
    public UIItemEx onlineStateEx;
    public GameObject redPointTip;
    public UIButton button_open;
    public UIButton button_delete;

    /// <summary>
    /// The partner's id and his whole history.
    /// </summary>
    public KeyValuePair<long, JSONArray> nowArrayKey;

    JSONObject m_playerData;

    public void Init(KeyValuePair<long, JSONArray> arrayKey, JSONObject playerData)
    {
        nowArrayKey = arrayKey;
        m_playerData = null;
        SetPlayerData(playerData);
        int count = arrayKey.Value != null ? arrayKey.Value.Count() : 0;
        ShowLastMessage(count > 0 ? arrayKey.Value.getJSONObject(count - 1) : null);
    }

    /// <summary>
    /// A new message of this partner: shown as the last one, and marked unread unless his
    /// conversation is open.
    /// </summary>
    public void UpdateState(KeyValuePair<long, JSONObject> oneArray, JSONObject playerData)
    {
        SetPlayerData(playerData);
        ShowLastMessage(oneArray.Value);
    }

    public void SetPlayerState(int state)
    {
        if (onlineStateEx != null)
        {
            onlineStateEx.SetState(state, true, true);
        }
    }

    /// <summary>
    /// Only data about the partner himself is kept: a message of one's own carries one's own name.
    /// </summary>
    void SetPlayerData(JSONObject playerData)
    {
        if (playerData == null || !playerData.has("id") || playerData.getLong("id") != nowArrayKey.Key)
        {
            return;
        }
        m_playerData = playerData;
        if (nameLabel != null)
            nameLabel.text = playerData.has("name") ? playerData.getString("name") : string.Empty;
        if (levelLabel != null && playerData.has("level"))
            levelLabel.text = "Lv." + playerData.getInt("level");
        if (headIcon != null && playerData.has("iconId"))
            UIHelper.SetUISpriteAtlas(headIcon, SummonerHeadPictrue.GetHeadPictureName(playerData.getString("iconId"), 0));
    }

    void ShowLastMessage(JSONObject msg)
    {
        if (msg == null)
        {
            return;
        }
        if (lastMsgLabel != null && msg.has("message"))
        {
            lastMsgLabel.text = UIShieldFontConfig.IsTextBeShield(msg.getString("message"), ShiledFontType.ChatMessage);
        }
        bool isOpen = chatPrivate != null && chatPrivate.chatPrivateContent.gameObject.activeSelf && chatPrivate.chatPrivateContent.nowPlayerKey == nowArrayKey.Key;
        redPointTip.SetActive(!isOpen);
    }

    void Open()
    {
        redPointTip.SetActive(false);
        JSONObject playerData = m_playerData;
        if (playerData == null)
        {
            playerData = new JSONObject();
            playerData.put("id", nowArrayKey.Key);
        }
        chatPrivate.ReceiveSearchResult(nowArrayKey.Key, playerData);
        chatPrivate.SetRedPointActive();
    }

    void Delete()
    {
        chatPrivate.DeleteOneShowData(nowArrayKey.Key);
        chatPrivate.SetRedPointActive();
    }

    void Awake()
    {
        if (button_open != null)
            EventDelegate.Set(button_open.onClick, Open);
        if (button_delete != null)
            EventDelegate.Set(button_delete.onClick, Delete);
    }
}
