/*
 * Shows one guild's side of a live battle. UpdateData stores the guild, sets its name, tweens the
 * total-score and score-per-minute numbers, and maps the battle's map state to a win, lose, normal
 * or prepare look. Because guildData is replaced before PlayAnim runs, both tweens start and end
 * on the same value.
 */
using UnityEngine;

public class GWGuildBattle : MonoBehaviour {
    [SerializeField]UILabel guildName;
    [SerializeField]UITweenExNum scoreTotal;
    [SerializeField]UITweenExNum addScoreByMin;
    [SerializeField]UIItemEx itemEx;
    public enum State{
        Win,Lose,Normal,Pre,
    }
    public State state{
        get{
            return (State)itemEx.m_curState;
        }
        protected set{
            itemEx.SetState((int)value,true,true);
        }
    }
    public void PlayAnim(int total,int min){
        // Passing -1 for either value skips that tween and leaves its number unchanged.
        if (total != -1){
            scoreTotal.from = guildData.score;
            scoreTotal.to = total;
            scoreTotal.tweenFactor = 0;
            scoreTotal.PlayForward();
        } 
        if (min != -1){
            addScoreByMin.from = guildData.scoreByMin;
            addScoreByMin.to = min;
            addScoreByMin.tweenFactor = 0;
            addScoreByMin.PlayForward();
        }
    }
    GW.GuildData guildData;
    public void UpdateData(GW.GWGuildBattleData data,GW.GuildData guild){
        guildData = guild;
        guildName.text = guild.name;
        PlayAnim(guildData.score,guildData.scoreByMin);
        // Map states other than Battled, Battling and Prepare leave the current look unchanged.
        switch(data.state){
            case GWBattleMap.State.Battled:
                state = guild.id == data.battled.winGuildid ? State.Win : State.Lose;
                break;
            case GWBattleMap.State.Battling:
                state = State.Normal;
                break;
            case GWBattleMap.State.Prepare:
                state = State.Pre;
                break;
        }
    }

}
