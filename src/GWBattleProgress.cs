/*
 * Shows the guild-war round timeline. UpdatePanel fills one GWBattleProgressItem per Result
 * through UIHelper.SetItemDataList, stacks the items from the template position downward by each
 * item's state-dependent height, and places the end-of-battle block below them. The header, win
 * count and joined state come from GWProgressData and the season from GuildWarMgr. InitImp must
 * run first to capture the template position and title format.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWBattleProgress : UIPanelBase {
    Vector3 StartPosition;
    [SerializeField]private GWBattleProgressItem StencilItem;
    [SerializeField]private UILabel winNum;
    [SerializeField]private UIItemEx hasItemEx;
    [SerializeField]private UIWidget battleEndRoot;
    [SerializeField]private UILabel battleEnd_month;
    [SerializeField]private UILabel battleEnd_hour;
    [SerializeField]private UILabel titleLabel;
    [SerializeField]private UIScrollView scrollView;
    enum State{ 
        has,no,has_nobegin
    }    
    GameObject ItemRoot;
    int minHeight;
    State state{
        get{
            return (State)hasItemEx.m_curState;
        }
        set{
            hasItemEx.SetState((int)value,true,true);
        }
    }
    List<GWBattleProgressItem> ProgressItems = new List<GWBattleProgressItem>();
    protected override void InitImp(MainThread thread, object parms)
    {
        ItemRoot = StencilItem.transform.parent.gameObject;
        StencilItem.gameObject.SetActive(false);
        StartPosition = StencilItem.transform.localPosition;
        // The title label's design-time text is kept as a format string whose {0} is replaced by
        // the season number on each update.
        titleText = titleLabel.text;
    }
    long GetTime(int month,int day,int hour,int min){
        // Builds ticks for the given date and time in the current local year, with seconds set to
        // zero.
        return new System.DateTime(System.DateTime.Now.Year,month,day,hour,min,0).Ticks;
    }
    public void OnRuleBtn(){
        UIPanelDescEx.Open(RuleState.GuildWar);
    }
    string titleText;
    public override void UpdatePanel(object parms)
    {
        GW.GWProgressData prdata = parms as GW.GWProgressData;
        titleLabel.text = string.Format(titleText,Singleton<GuildWarMgr>.Instance.GetBattleData().season);
        UIHelper.SetItemDataList<GWBattleProgressItem,GW.GWProgressData.Result>(ItemRoot,null,StencilItem,ProgressItems,prdata.Results,(GWBattleProgressItem item,GW.GWProgressData.Result result,int index)=>{
            item.UpdateData(prdata,index);
        });
        // Each item is placed at the running y, which then drops by that item's height. Heights
        // 120 and 80 from a start of y 0 put the items at 0 and -120 and the end block at -200.
        Vector3 pos = StartPosition;
        int height = 0;
        for (int i = 0; i < ProgressItems.Count; i++){
            ProgressItems[i].transform.localPosition = pos;
            height += ProgressItems[i].GetHeight();
            pos.y -= ProgressItems[i].GetHeight();
        }
        battleEndRoot.cachedTransform.localPosition = pos;
        height += battleEndRoot.height;
        pos.y -= battleEndRoot.height;
        winNum.text = prdata.winNum.ToString();

        // Not joined gives no; joined with current -1 gives has_nobegin; otherwise has.
        state = prdata.hasJoin ? (prdata.current == -1 ? State.has_nobegin : State.has) : State.no;
        // The end block, dated from endtime, appears only when at least one round exists.
        if (prdata.Results.Count != 0){
            battleEndRoot.cachedGameObject.SetActive(true);
            GWBattleProgressItem.SetTimeData(prdata.endtime,battleEnd_month,battleEnd_hour);
        } else {
            battleEndRoot.cachedGameObject.SetActive(false);
        }
        scrollView.ResetPosition();
    }
}
