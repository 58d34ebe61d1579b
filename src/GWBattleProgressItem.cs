/*
 * One round row of the timeline. UpdateData compares the row's index with data.current to pick one
 * of four visual states (end, starting, battling or future) and fills the matching serialized
 * label group. The starting and battling groups run a countdown coroutine on their lefttime label.
 * GetHeight reports the active layout's height so the parent panel can stack rows, and SetTimeData
 * also formats the parent's end-time labels.
 */
using UnityEngine;
using System.Collections;

public class GWBattleProgressItem : MonoBehaviour {
    [SerializeField]private UIItemEx itemex;
    [SerializeField]private UIWidget[] startRoots;
    [SerializeField]private UIWidget[] endRoots;
    [SerializeField]private UIWidget[] futureRoots;
    [SerializeField]private UIWidget[] battlingRoots;
    [SerializeField]private UIItemEx[] hasItemex;
    public enum State{ 
        starting,end,future,battling
    }
    public enum HasState{
        Has,No
    }
    public HasState hasState{
        get{
            // The getter reads only the first switch, while the setter applies the same state to
            // every element of hasItemex.
            return (HasState)hasItemex[0].m_curState;
        }
        protected set{
            for (int i = 0; i < hasItemex.Length; i++){
                hasItemex[i].SetState((int)value,true,true);
            }
        }
    }
    [System.Serializable]
    class Start{
        public UILabel pre_month;
        public UILabel pre_hour;
        public UILabel begin_month;
        public UILabel begin_hour;
        public UILabel[] titles;
        public UILabel enemy;
        public UILabel lefttime;
        /// <summary>
        /// Pre-labels take pretime and begin-labels take begintime.
        /// </summary>
        public void UpdateData(GW.GWProgressData.Result result,int index,bool isHaveFight = false){
            SetTimeData(result.pretime,pre_month,pre_hour);
            SetTimeData(result.begintime,begin_month,begin_hour);
            // Round numbers shown are 1-based: index 0 displays round 1.
            SetLabelText(titles,StrUtil.GetStr("第{0}轮",index + 1));
            enemy.text = result.name;
            // Any earlier countdown is stopped first so a reused row never runs two timers. A new
            // one starts only if the label is active in the hierarchy, because Unity cannot start
            // a coroutine on an inactive object.
            lefttime.StopAllCoroutines();
            if (lefttime.cachedGameObject.activeInHierarchy){
                lefttime.StartCoroutine(OnTimerUpdate(UIHelper.JavaTicks2DateTime(result.pretime)));
            }
        }
        System.Collections.IEnumerator OnTimerUpdate(System.DateTime dt){
            while (true){
                // The loop has no exit and keeps showing the remaining time even after it turns
                // negative. It stops only through StopAllCoroutines or when the label's object is
                // deactivated.
                System.TimeSpan lt = dt - ServerTimeSynch.GetServerTime();
                lefttime.text = StrUtil.GetStr("剩余时间{0}",UIHelper.GetTimeInfo(lt));
                yield return new WaitForSeconds(1);
            }
        }
    }
    [System.Serializable]
    class End{
        public UILabel month;
        public UILabel hour;
        public UILabel[] titles;
        public UIItemEx itemEx;
        public enum State{ 
            current,front
        }
        public State state{
            get{
                return (State)itemEx.m_curState;
            }
            set{
                itemEx.SetState((int)value,true,true);
            }
        }
        public void UpdateData(GW.GWProgressData.Result result,int index,bool hasJion){
            SetTimeData(result.begintime,month,hour);
            switch(result.winType){
                case GW.GWProgressData.Result.RT.Win:
                    SetLabelText(titles,StrUtil.GetStr("第{0}轮 胜利",index + 1));
                    break;
                case GW.GWProgressData.Result.RT.Lost:
                    SetLabelText(titles,StrUtil.GetStr("第{0}轮 失败",index + 1));
                    break;
                // Covers RT.Null: a joined guild sees only the round number, and one that has not
                // joined sees the round marked as ended.
                default:
                    //都没赢
                    if (hasJion){
                        SetLabelText(titles,StrUtil.GetStr("第{0}轮",index + 1));
                    }else{
                        SetLabelText(titles,StrUtil.GetStr("第{0}轮 结束",index + 1));
                    }
                    break;
            }
        }
    }
    [System.Serializable]
    class Future{
        public UILabel month;
        public UILabel hour;
        public UILabel[] titles;        
        public void UpdateData(GW.GWProgressData.Result result,int index){
            SetTimeData(result.begintime,month,hour);
            SetLabelText(titles,StrUtil.GetStr("第{0}轮",index + 1));
        }
    }
    public static void SetTimeData(long time,UILabel month,UILabel hour){
        System.DateTime dt = UIHelper.JavaTicks2DateTime(time);
        month.text = StrUtil.GetStr("{0}月{1}日",dt.Month,dt.Day);
        // Minutes are padded to two digits, so 9 h 5 min shows as 9:05.
        hour.text = string.Format("{0}:{1:00}",dt.Hour,dt.Minute);
    }
    static void SetLabelText(UILabel[] titles,string text){
        for (int i = 0; i < titles.Length; i++){
            titles[i].text = text;
        }
    }    
    [System.Serializable]
    class Battle : Start{}
    public State state{
        get{
            return (State)itemex.m_curState;
        }
        protected set{
            itemex.SetState((int)value,true,true);
        }
    }
    [SerializeField]private Start startData;
    [SerializeField]private End endData;
    [SerializeField]private Future futureData;
    [SerializeField]private Battle battleData;
    /// <summary>
    /// Returns the height of the first widget whose object is active, or 0 if none is active.
    /// </summary>
    static int GetHeight(UIWidget[] widgets){
        for (int i = 0; i < widgets.Length; i++){
            if (widgets[i].cachedGameObject.activeSelf){
                return widgets[i].height;
            }
        }
        return 0;
    }
    public int GetHeight(){
        switch(state){
            case State.starting:
                return GetHeight(startRoots);
            case State.end:
                return GetHeight(endRoots);
            case State.future:
                return GetHeight(futureRoots);
            case State.battling:
                return GetHeight(battlingRoots);
        }
        return 0;
    }
    /// <summary>
    /// index 表示当前的轮数
    /// </summary>
    /// <param name="data"></param>
    /// <param name="index"></param>
    public void UpdateData(GW.GWProgressData data,int index){
        hasState = data.hasJoin ? HasState.Has : HasState.No;
        gameObject.SetActive(true);
        // Rounds before the current one are drawn as finished, in the front style.
        if (data.current > index){
            state = State.end;
            endData.UpdateData(data.Results[index],index,data.hasJoin);
            endData.state = End.State.front;
        } else if (data.current == index){
            //生死对决还没有结束
            if (data.Results[index].winType == GW.GWProgressData.Result.RT.Null){
                if (data.hasJoin || data.isEnd()){
                    if (data.Results[index].pretime == 0){
                        state = State.battling;
                        data.Results[index].pretime = Singleton<GuildWarMgr>.Instance.GetBattleData().battling.endtime;
                        battleData.UpdateData(data.Results[index],index,data.hasJoin);
                    } else {
                        state = State.starting;
                        startData.UpdateData(data.Results[index],index,data.hasJoin);
                    }
                } else {
                    // Not joined and isEnd() false: the round is shown as finished, using the
                    // front style only when it is the last round and the current style otherwise.
                    state = State.end;
                    endData.UpdateData(data.Results[index],index,data.hasJoin);
                    if (data.Results.Count - 1 == index){
                        endData.state = End.State.front;
                    } else {
                        endData.state = End.State.current;
                    }
                }
            } else {
                // A decided current round uses the same finished layout and the same last-round
                // rule.
                state = State.end;
                endData.UpdateData(data.Results[index],index,data.hasJoin);
                if (data.Results.Count - 1 == index){
                    endData.state = End.State.front;
                } else {
                    endData.state = End.State.current;
                }
            }
        } else {
            // Rounds after the current one only show their start time and number.
            state = State.future;
            futureData.UpdateData(data.Results[index],index);
        }
        hasState = data.hasJoin ? HasState.Has : HasState.No;
    }
}
