/*
 * Renders one row of the guild ranking list and opens that guild's details when clicked.
 * UpdateData stores the row's data and picks one of four visual states from the rank. It then
 * fills the labels and builds a stage summary from the rank and rounds played via
 * GetStrongRanking. Finally it marks the row when its guild is the player's guild in the current
 * battle data.
 */
using UnityEngine;
public class GWGuildRankingItem : MonoBehaviour
{

    [SerializeField]
    private UIItemEx itemEx;

    [SerializeField]
    private UILabel ranking;

    [SerializeField]
    private UILabel guildName;

    [SerializeField]
    private UILabel scoreTotal;

    [SerializeField]
    private UILabel rankingIntro;

    [SerializeField]
    private UIItemEx isMe;

    private GW.GWRankingGuildData GuildData;

    /// <summary>
    /// The values serve as UIItemEx state indices 0 to 3 through the state property.
    /// </summary>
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
    /// Does nothing when no GWBattleMap panel is found; passes the data from the last UpdateData,
    /// which is null before the first call.
    /// </summary>
    public void OnItemClick() {
        GWBattleMap battlemap = UIPanelBase.Get<GWBattleMap>();
        if (battlemap != null)
        {
            battlemap.ShowGuildInfo(GuildData);
        }
    }

    public void UpdateData(GW.GWRankingGuildData data)
    {
        GuildData = data;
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
        guildName.text  = data.name;
        scoreTotal.text = data.scoreTotal.ToString();
        // With playNum 5, ranks 1 and 2 get their own titles. Any other rank goes through
        // GetStrongRanking, which has no case 5 and returns the rank itself, so rank 3 shows "3强".
        if (data.playNum == 5)
        {
            if (data.ranking == 1)
            {
                rankingIntro.text = StrUtil.GetStr("冠军 {0}胜", data.winTotal.ToString());
            }
            else if (data.ranking == 2)
            {
                rankingIntro.text = StrUtil.GetStr("亚军 {0}胜", data.winTotal.ToString());
            }
            else
            {
                rankingIntro.text = StrUtil.GetStr("{0}强 {1}胜", GetStrongRanking(data.ranking, data.playNum), data.winTotal);
            }
        }
        else
        {
            rankingIntro.text = StrUtil.GetStr("{0}强 {1}胜", GetStrongRanking(data.ranking, data.playNum), data.winTotal);
        }
        
        // State 0 when this guild's id equals the guildid of the current battle data, 1 otherwise.
        isMe.SetState(data.id == Singleton<GuildWarMgr>.Instance.GetBattleData().guildid ? 0 : 1);
    }

    //对阶段计算，4强，8强，16强，4的是ranking小于和等于4的  ,8的是大于4小于和等于8，
    static int GetStrongRanking(int num, int playNum)
    {
        // Maps a rank to the bracket size it reached after playNum rounds, narrowing from 16 to 8,
        // 4 and 2 by one step per round. Example: playNum 2 with num 6 gives 8, and playNum 4
        // returns the rank itself for ranks 1 and 2. A playNum outside 0 to 4 returns num
        // unchanged.
        switch (playNum)
        {
            case 0:
                return 16;

            case 1:
                if (num <= 8) return 8;
                return 16;

            case 2:
                if (num <= 8)
                {
                    if (num <= 4) return 4;
                    return 8;
                }
                else
                {
                    return 16;
                }

            case 3:
                if (num <= 8)
                {
                    if (num <= 4)
                    {
                        if (num <= 2) return 2;
                        return 4;
                    }
                    else return 8;
                }
                else
                {
                    return 16;
                }

            case 4:
                if (num <= 8)
                {
                    if (num <= 4)
                    {
                        if (num <= 2) return num;
                        return 4;
                    }
                    else return 8;
                }
                else
                {
                    return 16;
                }
        }
        return num;
    }
}
