/*
 * Renders one row of the member ranking list and requests that player's info when clicked.
 * UpdateData stores the member data and picks a visual state from the rank. It fills the name,
 * battle value, level and score labels and marks the row whose id matches the summoner's dbid.
 */
using UnityEngine;

public class GWMemberRankingItem : MonoBehaviour {
   
    [SerializeField]
    private UIItemEx itemEx;

    [SerializeField]
    private UILabel ranking;

    [SerializeField]
    private UILabel guildName;

    [SerializeField]
    private UILabel battle;

    [SerializeField]
    private UILabel level;

    [SerializeField]
    private UILabel scoreTotal;

    [SerializeField]
    private UIItemEx isMe;

    private GW.GWMemberRankingData memberData;

    public enum State
    {
        One,
        Two,
        Thrid,
        Other,
    }
    public State state
    {
        get { return (State)itemEx.m_curState; }
        protected set { itemEx.SetState((int)value); }
    }
    /// <summary>
    /// Before the first UpdateData, memberData is null, so a click only logs an error.
    /// </summary>
    public void OnButtonClick()
    {
        if (memberData != null)
        {
            NGUIManager.instance.friendAgent.SendGetPlayInfoById(memberData.id);
        }
        else
        {
            Debuger.ErrorLog("GWMemberRankingItem.OnButtonClick MemberInfo null!");
        }
    }
    public void UpdateData(GW.GWMemberRankingData data)
    {
        memberData = data;
        gameObject.SetActive(true);
        switch (data.ranking)
        {
            case 1:
                state = State.One;
                break;

            case 2:
                state = State.Two;
                break;

            case 3:
                state = State.Thrid;
                break;

            default:
                state = State.Other;
                break;
        }
        ranking.text = data.ranking.ToString();
        guildName.text = data.name;
        battle.text = data.battle.ToString();
        // The level gets an "Lv" prefix, so 12 shows as "Lv12".
        level.text = "Lv" + data.level.ToString();
        scoreTotal.text = data.scoreTotal.ToString();
        // State 0 when the row's id equals GameData.instance.summoner's dbid, 1 otherwise.
        isMe.SetState(data.id == GameData.instance.summoner.id.dbid ? 0:1);
    }
}
