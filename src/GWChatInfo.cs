/*
 * Chat box of the guild-war screen. It has two tabs, war messages from GuildWarMgr.dataList (0)
 * and guild chat from the chat agent (1), plus a size toggle and a fire button with a cooldown. A
 * static instance is set in Awake and cleared in OnDestroy so other code can push text, and each
 * push method appends only while its own tab is selected. The cooldown end is kept in last_endtime
 * so OnEnable can resume the countdown after the box is hidden and shown again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GWChatInfo : MonoBehaviour {
    public UIButton sendBtn;
    public UIItemExGroup itemGroup;
    public JALVIVO.NGUISymbolText textLabel;
    public UIItemEx fireItem;
    public UILabel firecdtime;
    public UIItemEx sizeItemEx;
    public UIPanel[] sizesRoots;
    public UIWidget showInfo;
    public UIDragScrollView dragScrollView;

    public static GWChatInfo instance{get;protected set;}
    private void OnDestroy(){
        instance = null;
    }
    public enum SizeState {
        Normal,
        Max,
    }
    private long last_endtime = 0;
    public SizeState sizeState{
        get {
            return (SizeState)sizeItemEx.m_curState;
        }
        protected set {
            // sizesRoots is indexed by SizeState and needs two entries. Switching shows the
            // matching root, hides the other, moves showInfo under it and points the drag scroll
            // view at that root's UIScrollView.
            sizeItemEx.SetState((int)value,true,true);
            if ((int)value == 0){
                sizesRoots[1].cachedGameObject.SetActive(false);
            } else {
                sizesRoots[0].cachedGameObject.SetActive(false);
            }
            sizesRoots[(int)value].cachedGameObject.SetActive(true);
            showInfo.cachedTransform.parent = sizesRoots[(int)value].cachedTransform;
            dragScrollView.scrollView = sizesRoots[(int)value].GetComponent<UIScrollView>();
        }
    }
    public void SetOpenFire(bool isopen){
        fireItem.gameObject.SetActive(isopen);
    }
    public enum FireState {
        Normal,
        CD,
        Ing,
    }
    public FireState fireState{
        get{
            return (FireState)fireItem.m_curState;
        }
        set{
            fireItem.SetState((int)value,true,true);
        }
    }
    public void SetFireState(FireState state,long endtime){
        last_endtime = endtime;
        fireState = state;
        // Stopping earlier coroutines first keeps at most one cooldown countdown running.
        StopAllCoroutines();
        if (state == FireState.CD){
            // endtime is read as .NET DateTime ticks here, not converted with JavaTicks2DateTime
            // as the other timers are.
            StartCoroutine(UpdateCollDown(new System.DateTime(last_endtime)));
        }
    }
    public void OnBtnClick(){
        sizeState = sizeState == SizeState.Max ? SizeState.Normal : SizeState.Max;
    }
    void OnEnable(){
        // A last_endtime of 0 means no cooldown is pending.
        if (last_endtime == 0){
            SetFireState(FireState.Normal,0);
        } else {
            SetFireState(FireState.CD,last_endtime);
        }
    }
    IEnumerator UpdateCollDown(System.DateTime dt){
        while (true){
            System.DateTime ct = ServerTimeSynch.GetServerTime();
            System.TimeSpan ts = dt - ct;
            // Once the end time is reached, the button returns to Normal and last_endtime is
            // cleared, so re-enabling the box does not restart the countdown.
            if (ts.Ticks <= 0){
                fireState = FireState.Normal;
                last_endtime = 0;
                yield break;
            }
            // Shows whole seconds, truncated, and refreshes every frame rather than every second.
            firecdtime.text = ((int)ts.TotalSeconds).ToString();
            yield return 0;
        }
    }
    void Awake(){
        instance = this;
    }	
	// Use this for initialization
	void Start () {
        Init();
	}
    private void Init(){
        EventDelegate.Add(sendBtn.onClick,SendClick);
        itemGroup.AddSel(OnSelectItem,false);
        textLabel.Text = string.Empty;
        SetFireState(FireState.Normal,0);

        itemGroup.SetSel(0,true);
    }
    public void UpdateByInfo(string text){
        if (itemGroup.GetSel() == 0){
            textLabel.Append(text);
        }
    }
    public void AddGuildChat(string text){
        if (itemGroup.GetSel() == 1){
            textLabel.Append(text);
        }
    }
    private void OnSelectItem(UIItemEx itemex, int index){
        Debug.Log("OnSelectItem:" + index);
        // The label is emptied before the selected tab's stored history is appended line by line.
        textLabel.Clear();
        textLabel.Release();
        List<string> l = null;
        if (index == 0){
            l = Singleton<GuildWarMgr>.Instance.dataList;
        } else {
            // Guild chat is loaded only when MainThread exists; otherwise l stays null and the
            // text is set to empty.
            if (MainThread.instance != null){
                l = MainThread.instance.nguiManager.chatAgent.GetGuildChatContent();
            }
        }
        if (l != null){
            for (int i = 0; i < l.Count; i++){
                textLabel.Append(l[i]);
            }
        } else {
            textLabel.Text = string.Empty;
        }
    }
    public void SendClick(){
        UIChatPanel.Open(2);
    }
}
