/*
 * Shows the pause between battles. UpdateData picks the can-battle or cannot-battle look from
 * data.stop and starts a per-second countdown to stop.endTime. The text combines the label's
 * original format with a season number and the remaining time.
 */
using UnityEngine;
using System.Collections;

public class GWStopState : MonoBehaviour {
    [SerializeField]UIItemEx itemEx;
    [SerializeField]UILabel endTime;
    string textTime;
    public enum State{ 
        Has,No
    }
    public State state{
        get{
            return (State)itemEx.m_curState;
        }
        protected set{
            itemEx.SetState((int)value,true,true);
        }
    }
    void Awake(){
        // The label's design-time text is kept as a format string with {0} for the season and {1}
        // for the remaining time.
        textTime = endTime.text;
    }
    GW.GWGuildBattleData battleData;
    public void UpdateData(GW.GWGuildBattleData data){
        battleData = data;
        state =  data.stop.isCanBattle ? State.Has : State.No;
        StopAllCoroutines();
        StartCoroutine(UpdateTime(data.stop.endTime));
    }
    IEnumerator UpdateTime(long endtime){
        System.DateTime edt = UIHelper.JavaTicks2DateTime(endtime);
        int season = battleData.season;
        if (battleData.stop.isEnd){
            // When the stop period marks the end of a season, the next season's number is shown.
            season += 1;
        } 
        while (true){
            endTime.text = string.Format(textTime,season,UIHelper.GetTimeInfo(edt - ServerTimeSynch.GetServerTime()));
            yield return new WaitForSeconds(1);
        }
    }
}
