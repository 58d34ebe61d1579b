/*
 * Marker for one stronghold on the battle map. It shows posted teams against capacity and, while
 * protection is active, a countdown that switches the marker back to Normal when it ends. The show
 * and hide methods play the same tweener forward from its start or backward from its end.
 */
using UnityEngine;
using System.Collections;

public class GWOgreLocal : MonoBehaviour {
    [SerializeField]UILabel teamNum;
    [SerializeField]UILabel countDown;
    [SerializeField]UITweener tweener;
    [SerializeField]GameObject[] showEffects;
    [SerializeField]UIButton button;
    [SerializeField]UIItemEx itemState;
    private bool isClick;
    public enum State{ 
        Normal ,CountDown
    }
    public State state{
        get{
            return (State)itemState.m_curState;
        }
        protected set{
            itemState.SetState((int)value,true,true);
        }
    }
    public void PlayEffect_Show(){
        tweener.Sample(0,false);
        tweener.tweenFactor = 0;
        tweener.PlayForward();
        for (int i = 0; i < showEffects.Length; i++){
            // Turning each effect off and on again makes it restart even if it was already active.
            showEffects[i].SetActive(false);
            showEffects[i].SetActive(true);
        }
    }
    public void PlayEffect_Hide(){
        tweener.Sample(1,false);
        tweener.tweenFactor = 1;
        tweener.PlayReverse();
    }
    private void OnClickBtn(){
    }
    private void Awake(){
        EventDelegate.Set(button.onClick,OnClickBtn);
    }
    GW.Local LocalData;
    public void UpdateData(GW.GWGuildBattleData data,GW.Local local){
        LocalData = local;
        StopAllCoroutines();
        // Shows posted teams against config capacity, for example "3/5".
        teamNum.text = string.Format("{0}/{1}",local.currentTotal,local.config.teamTotal);
        // A protectTime of -1 means no protection, so no countdown runs.
        if (LocalData.protectTime != -1){
            System.DateTime dt = UIHelper.JavaTicks2DateTime(LocalData.protectTime);
            state = State.CountDown;
            StartCoroutine(UpdateTime(dt));
        } else {
            state = State.Normal;
        }
    }
    private IEnumerator UpdateTime(System.DateTime edt){
        while (true){
            System.TimeSpan ts = edt - ServerTimeSynch.GetServerTime();
            countDown.text = UIHelper.GetTimeInfo(ts);
            // At zero the marker returns to Normal, and StopAllCoroutines ends this loop after its
            // final yield. The label keeps the last value it showed, which may be negative.
            if (ts.Ticks <= 0){
                state = State.Normal;
                StopAllCoroutines();
            }
            yield return new WaitForSeconds(1);
        }
    }
}
