/*
 * One row for a join applicant. It shows avatar, name, level, power and how long ago they applied.
 * Its buttons send an agree or ignore request for the applicant's id. Handlers are bound once,
 * through Cache, on the first updateItem. The id sent is the one stored by the latest updateItem,
 * so a reused row acts on its current applicant.
 */
using UnityEngine;
using System;

public class GuildUIApplyListItem : MonoBehaviour
{
    public UISprite m_sreAvatar;
    public UILabel m_lblName;
    public UILabel m_lblLevel;
    public UILabel m_lblStrength;
    public UIButton m_btnIgnore;
    public UIButton m_btnAgree;
    public UILabel m_lbApplyTime;

    /// <summary>
    /// Taken from ApplyInfo.owner in updateItem and sent by both buttons.
    /// </summary>
    private long applyerId
    {
        set;
        get;
    }

    public void Cache()
    {
        if (!cache)
        {
            cache = true;
            EventDelegate.Set(m_btnAgree.onClick, onClickAgree);
            EventDelegate.Set(m_btnIgnore.onClick, onClickIgnore);
        }
    }

    public  void onClickAgree()
    {
        JSONObject jsObj = new JSONObject();
        jsObj.put("applyerId", applyerId);
        // Agree and ignore differ only in the packet type; neither changes the local apply list.
        Packet packet = new Packet(9, 41, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }

    }

    public  void onClickIgnore()
    {
        JSONObject jsObj = new JSONObject();
        jsObj.put("applyerId", applyerId);
        Packet packet = new Packet(11, 41, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    /// <summary>
    /// Guards Cache so the handlers are bound once.
    /// </summary>
    bool cache = false;
    public void updateItem(GameGuildAgent.ApplyInfo applyInfo)
    {
        Cache();
        string headPictureName = applyInfo.iconId; 
        headPictureName = SummonerHeadPictrue.GetHeadPictureName(headPictureName, 0);
        UIHelper.SetUISpriteTexture(m_sreAvatar, headPictureName);
        m_lblName.text = applyInfo.name;
        m_lblLevel.text = "Lv." + applyInfo.level;
        m_lblStrength.text = applyInfo.fight + string.Empty;
        applyerId = applyInfo.owner;
        // Age is server time minus apply time, cut to whole seconds before formatting: 90.7 s
        // becomes 90.
        TimeSpan applyedrtime = ServerTimeSynch.GetServerTime() - applyInfo.applyTime;
        m_lbApplyTime.text = StrUtil.GetStr("{0}申请",StringUtils.MinToStr((int)applyedrtime.TotalSeconds));
    }
}
