/*
 * Shows a popup of earned rewards. UpdatePanel accepts a reward id, several ids, a list of
 * "itemId|count" strings or a gift description, and turns it into a row of reward slots. It then
 * plays a header animation, followed by a staggered reveal of each slot. Slots are pooled in
 * rewardOneDataList and cloned from the rewardOneData template when more are needed. nowIndex
 * records how many slots belong to the current display and bounds both the reveal and the hide.
 * Closing, from the shade button or the robot-test timer, hides the slots, closes the panel and
 * runs the static fun callback once, then starts a module-open sequence or a guide check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGetRewardTip : UIPanelBase
{
    /// <summary>
    /// Set in InitImp to the most recently initialized panel.
    /// </summary>
    public static UIGetRewardTip instance;
    /// <summary>
    /// Template slot: clones copy it and take its parent, and each SetData call moves it to the
    /// row's start point, so new clones begin there before they are placed.
    /// </summary>
    public UIRewardTipOneData rewardOneData;
    public float aniSpeed;
    public UIButton shade;
    private int forward = 1;
    /// <summary>
    /// OfirstPosition is the start point when the reward count fits within hangNum; TfirstPosition
    /// is used when the count exceeds hangNum.
    /// </summary>
    public UnityEngine.Vector3 OfirstPosition;
    public UnityEngine.Vector3 TfirstPosition;
    /// <summary>
    /// Slots per row: slot i is on row i / hangNum, so this value is a divisor and must be nonzero.
    /// </summary>
    public int hangNum;
    /// <summary>
    /// Vertical distance between rows.
    /// </summary>
    public float VvetY;
    /// <summary>
    /// Leftward shift of the row start per extra item: the first x is start.x minus (count - 1)
    /// times this. With it at half of vertical_x, the row is centered on the start point.
    /// </summary>
    public float firstVertival_x;
    /// <summary>
    /// Horizontal spacing between consecutive slots.
    /// </summary>
    public float vertical_x;

    /// <summary>
    /// Last single reward id displayed; list and gift inputs leave it unchanged.
    /// </summary>
    private string nowTaskId;
    /// <summary>
    /// Slot pool reused across displays; it only grows, and unused entries are hidden rather than
    /// destroyed.
    /// </summary>
    private List<UIRewardTipOneData> rewardOneDataList = new List<UIRewardTipOneData>();

    /// <summary>
    /// Two-state switch. UpdatePanel sets 0 for reward ids and plain item lists, and 1 for purchase
    /// and gift displays. State 0 also triggers the gear sound.
    /// </summary>
    public UIItemEx ex;
    public Animator animator;
    /// <summary>
    /// Activated when a reveal starts and hidden by RewardAppearAni after the last slot has
    /// appeared.
    /// </summary>
    public UIPanel zedPanel;
    /// <summary>
    /// Static one-shot callback that ClosePanel invokes and then clears, so it fires on the next
    /// close only.
    /// </summary>
    public static System.Action fun;

    /// <summary>
    /// Number of slots in the current display; it bounds RewardAppearAni and HideAni, not the pool
    /// size.
    /// </summary>
    private int nowIndex;
    /// <summary>
    /// Layer handed to each slot's Init by SetDataA; SetDataB passes an empty string instead.
    /// </summary>
    private string tipsLayerName = string.Empty;

    /// <summary>
    /// Registers the panel with the mission agent, which OnDispose undoes by passing null.
    /// EventDelegate.Set replaces any earlier shade handlers, so one click runs hidePanel once.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        isLayerOne = false;
        mainThread = thread;
        instance = this;

        mainThread.nguiManager.missionAgent.InitRewardPanel(this);

        EventDelegate.Set(shade.onClick, hidePanel);
    }

    /// <summary>
    /// Dispatches on the runtime type of parms. Reward-id inputs go through FormRewardList and
    /// SetDataA, string lists and one-item gifts through SetDataB, and full gifts through SetDataC.
    /// The sound, shade, guide and robot steps after the branches run for every input.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        List<string> rewardList = new List<string>();//passita单个物品的加到这里
        List<string[]> nowRewardList = new List<string[]>();

        if (parms is RewardIdShowData)
        {
            RewardIdShowData showData = (RewardIdShowData)parms;
            // Moves the whole hierarchy onto the caller's layer and records the name, so SetDataA
            // passes the same layer to each slot.
            ComLayer.SetLayerInHierarchy(gameObject, ComLayer.GetLayer(showData.layerName));
            tipsLayerName = showData.layerName;

            nowTaskId = showData.rewardId;
            nowRewardList = FormRewardList(nowTaskId);
            SetDataA(nowRewardList);

            ex.SetState(0);
        }
        else
        {
            tipsLayerName = "NGUI";
            if (gameObject.layer != ComLayer.GetLayer("NGUI"))
            {
                ComLayer.SetLayerInHierarchy(gameObject, ComLayer.GetLayer("NGUI"));
            }

            if (parms is string)
            {
                nowTaskId = (string)parms;
                nowRewardList = FormRewardList(nowTaskId);
                SetDataA(nowRewardList);
                ex.SetState(0);
            }
            else if (parms is string[])
            {
                // Several reward ids are merged into one row in id order: ids with 2 and 3 items
                // give five slots.
                string[] rewards = (string[])parms;
                foreach (string id in rewards)
                {
                    nowRewardList.AddRange(FormRewardList(id));
                }
                SetDataA(nowRewardList);
                ex.SetState(0);
            }
            else if (parms is List<string>)
            {
                List<string> passitaRewardList = (List<string>)parms;
                int showState = 0;
                // A leading "showBuySeccess" entry is a flag, not an item. It switches ex to state
                // 1 and is removed from the caller's own list before layout, so the caller's list
                // changes too.
                if (passitaRewardList.Count > 0 && passitaRewardList[0] == "showBuySeccess")
                {
                    showState = 1;
                    passitaRewardList.RemoveAt(0);
                }
                rewardList.AddRange(passitaRewardList);
                SetDataB(rewardList);
                ex.SetState(showState);
            }
            else if (parms is GiftShowData)
            {
                GiftShowData showData = (GiftShowData)parms;
                // Gift mode shows a single slot built from the gift data; OneItem shows its
                // rewardList as a row. Either way ex goes to state 1, so no gear sound plays.
                if (showData.giftType == GiftShowData.GiftType.Gift)
                {
                    SetDataC(showData);
                }
                else if (showData.giftType == GiftShowData.GiftType.OneItem)
                {
                    SetDataB(showData.rewardList);
                }
                ex.SetState(1);
            }
        }

        // The gear sound follows ex's state, so it plays for reward-id input and for item lists
        // without the buy flag.
        if (ex.m_curState == 0)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
        }

        // Hides the mission panel's shade while the popup is up; HideAni turns it back on.
        if (UIMissionPanelNew.instance != null)
        {
            UIMissionPanelNew.instance.shade.SetActive(false);
        }

        UIGuideMgr.StopGuide();

        //机器人测试
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // In robot test mode the popup closes itself after two seconds. Stopping by name first
            // keeps a repeated call from leaving two timers running.
            StopCoroutine("AutoClosePanel");
            StartCoroutine("AutoClosePanel");
        }
    }

    IEnumerator AutoClosePanel()
    {
        yield return new WaitForSeconds(2f);
        hidePanel();
    }

    /// <summary>
    /// Lays out [itemId, count] pairs as slots, reusing pooled slots and cloning the template when
    /// the pool runs short. It then starts the reveal and hides leftover pooled slots. Example: 3
    /// rewards, hangNum 4, start x 0, firstVertival_x 50 and vertical_x 100 give x = -100, 0, 100,
    /// all on the first row.
    /// </summary>
    private void SetDataA(List<string[]> rewardData)
    {
        UnityEngine.Vector3 nowFirstPosition;
        if (rewardData.Count > hangNum)
        {
            nowFirstPosition = TfirstPosition;
        }
        else
        {
            nowFirstPosition = OfirstPosition;
        }
        rewardOneData.transform.localPosition = nowFirstPosition;

        float showX = nowFirstPosition.x - (rewardData.Count - 1) * firstVertival_x;
        int ix = 0;
        for (int i = 0; i < rewardData.Count; i++)
        {
            string[] nowReward = rewardData[i];
            if (i < rewardOneDataList.Count)
            {
                rewardOneDataList[i].Init(nowReward[0], int.Parse(nowReward[1]), tipsLayerName, UIGuideMgr.IsGuidePlaying ? false : true);
                // y drops by VvetY per full row through integer division: with hangNum 4, slot 5
                // is on row 1. x is not reset per row. A count that is not an integer makes
                // int.Parse throw. The last argument is false while a guide is playing.
                rewardOneDataList[i].transform.localPosition = new UnityEngine.Vector3(showX + i * vertical_x, nowFirstPosition.y - (i / hangNum) * VvetY, nowFirstPosition.z);
            }
            else
            {
                GameObject curReward = Object.Instantiate(rewardOneData.gameObject) as GameObject;
                // Clones start inactive, so they stay hidden until RewardAppearAni reveals them in
                // turn.
                curReward.SetActive(false);
                // Parented beside the template, so they share its local coordinate space and the
                // positions computed here.
                curReward.transform.parent = rewardOneData.transform.parent;
                curReward.transform.localScale = UnityEngine.Vector3.one;
                curReward.transform.localPosition = rewardOneData.transform.localPosition;
                UIRewardTipOneData rewardItem = curReward.GetComponent<UIRewardTipOneData>();
                rewardItem.Init(nowReward[0], int.Parse(nowReward[1]), tipsLayerName, UIGuideMgr.IsGuidePlaying ? false : true);
                curReward.transform.localPosition = new UnityEngine.Vector3(showX + i * vertical_x, nowFirstPosition.y - (i / hangNum) * VvetY, nowFirstPosition.z);
                rewardOneDataList.Add(rewardItem);
            }
            ix++;
        }
        nowIndex = ix;

        zedPanel.gameObject.SetActive(true);
        StartCoroutine(StartHeadAni());

        // Pooled slots beyond this display are hidden but kept for reuse by later calls.
        for (int i = ix; i < rewardOneDataList.Count; i++)
        {
            if (rewardOneDataList[i].gameObject.activeSelf)
            {
                rewardOneDataList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same layout and pooling as SetDataA, but each entry is an "itemId|count" string split on
    /// '|', as FormRewardListS builds them. For example, "1001|5" gives id "1001" and count 5.
    /// Slots also get an empty layer name instead of tipsLayerName.
    /// </summary>
    private void SetDataB(List<string> rewardData)
    {
        UnityEngine.Vector3 nowFirstPosition;
        if (rewardData.Count > hangNum)
        {
            nowFirstPosition = TfirstPosition;
        }
        else
        {
            nowFirstPosition = OfirstPosition;
        }
        rewardOneData.transform.localPosition = nowFirstPosition;
        float showX = nowFirstPosition.x - (rewardData.Count - 1) * firstVertival_x;
        int ix = 0;
        for (int i = 0; i < rewardData.Count; i++)
        {
            string[] nowReward = rewardData[i].Split('|');
            if (i < rewardOneDataList.Count)
            {
                rewardOneDataList[i].Init(nowReward[0], int.Parse(nowReward[1]), string.Empty, UIGuideMgr.IsGuidePlaying ? false : true);
                rewardOneDataList[i].transform.localPosition = new UnityEngine.Vector3(showX + i * vertical_x, nowFirstPosition.y - (i / hangNum) * VvetY, nowFirstPosition.z);
            }
            else
            {
                GameObject curReward = Object.Instantiate(rewardOneData.gameObject) as GameObject;
                curReward.SetActive(false);
                curReward.transform.parent = rewardOneData.transform.parent;
                curReward.transform.localScale = UnityEngine.Vector3.one;
                curReward.transform.localPosition = rewardOneData.transform.localPosition;
                UIRewardTipOneData rewardItem = curReward.GetComponent<UIRewardTipOneData>();
                rewardItem.Init(nowReward[0], int.Parse(nowReward[1]), string.Empty, UIGuideMgr.IsGuidePlaying ? false : true);
                curReward.transform.localPosition = new UnityEngine.Vector3(showX + i * vertical_x, nowFirstPosition.y - (i / hangNum) * VvetY, nowFirstPosition.z);
                rewardOneDataList.Add(rewardItem);
            }
            ix++;
        }
        nowIndex = ix;
        zedPanel.gameObject.SetActive(true);
        StartCoroutine(StartHeadAni());

        for (int i = ix; i < rewardOneDataList.Count; i++)
        {
            if (rewardOneDataList[i].gameObject.activeSelf)
            {
                rewardOneDataList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows a gift as one slot. It reuses the first pooled slot, or clones the template when the
    /// pool is empty, places it at OfirstPosition and sets nowIndex to 1 so only that slot is
    /// revealed.
    /// </summary>
    private void SetDataC(GiftShowData showData)
    {
        UIRewardTipOneData rewardData = null;
        if (rewardOneDataList.Count == 0)
        {
            GameObject curReward = Object.Instantiate(rewardOneData.gameObject) as GameObject;
            curReward.SetActive(false);
            curReward.transform.parent = rewardOneData.transform.parent;
            curReward.transform.localScale = UnityEngine.Vector3.one;
            curReward.transform.localPosition = rewardOneData.transform.localPosition;
            rewardData = curReward.GetComponent<UIRewardTipOneData>();
            rewardOneDataList.Add(rewardData);
        }
        else
        {
            rewardData = rewardOneDataList[0];
        }

        // Null only when the cloned template has no UIRewardTipOneData component; in that case an
        // error is logged and no animation starts.
        if (rewardData != null)
        {
            rewardData.transform.localPosition = OfirstPosition;
            rewardData.Init(showData, UIGuideMgr.IsGuidePlaying ? false : true);
            zedPanel.gameObject.SetActive(true);
            nowIndex = 1;
            StartCoroutine(StartHeadAni());
        }
        else
        {
            Debuger.LogError("错误：获取对应的奖励框失败");
        }
    }

    /// <summary>
    /// After 0.1 s this plays the completion sound, rebinds the header animator to reset it to its
    /// default state, plays its clip and then chains RewardAppearAni.
    /// </summary>
    IEnumerator StartHeadAni()
    {
        yield return new WaitForSeconds(0.1f);
        SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
        animator.enabled = true;
        animator.Rebind();
        animator.gameObject.SetActive(true);
        animator.Play("jiangli");
        StartCoroutine(RewardAppearAni());
    }

    /// <summary>
    /// Reveals the first nowIndex slots one by one, restarting each slot's rewardIcon child
    /// animator at double speed. Timing for three rewards, measured from SetData: header at 0.1 s,
    /// slots at 0.3, 0.5 and 0.7 s, zedPanel hidden at 0.9 s.
    /// </summary>
    IEnumerator RewardAppearAni()
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < nowIndex; i++)
        {
            UIRewardTipOneData data = rewardOneDataList[i];
            Animator ani = data.gameObject.transform.Find("rewardIcon").GetComponent<Animator>();
            ani.enabled = true;
            ani.Rebind();
            data.gameObject.SetActive(true);
            ani.speed = 2f;
            ani.Play("drawAnim2");
            yield return new WaitForSeconds(0.2f);
        }
        zedPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Expands a reward id into [itemId, count] pairs for SetDataA. An unknown id yields an empty
    /// list, which SetDataA lays out as no slots.
    /// </summary>
    public static List<string[]> FormRewardList(string rewardId)
    {
        RewardData.Reward rewardData = RewardData.GetRewardAutoFillByID(rewardId);
        if (rewardData == null)
        {
            return new List<string[]>();
        }

        List<string[]> nowList = new List<string[]>();
        for (int i = 0; i < rewardData.itemsList.Count; i++)
        {
            nowList.Add(new string[] { rewardData.itemsList[i].itemId, rewardData.itemsList[i].itemCnt.ToString() });
        }
        return nowList;
    }

    /// <summary>
    /// Builds "itemId|count" strings in the format SetDataB expects, scaling each count by times: a
    /// count of 5 with times 3 gives "itemId|15".
    /// </summary>
    public static List<string> FormRewardListS(string rewardId, int times = 1)
    {
        RewardData.Reward rewardData = RewardData.GetRewardAutoFillByID(rewardId);
        if (rewardData == null)
        {
            return new List<string>();
        }

        List<string> nowList = new List<string>();
        for (int i = 0; i < rewardData.itemsList.Count; i++)
        {
            nowList.Add(rewardData.itemsList[i].itemId + "|" + rewardData.itemsList[i].itemCnt * times);
        }
        return nowList;
    }

    /// <summary>
    /// Counterpart of the registration in InitImp.
    /// </summary>
    protected override void OnDispose()
    {
        mainThread.nguiManager.missionAgent.InitRewardPanel(null);
    }

    /// <summary>
    /// After the base close, runs the pending static callback once and clears it, then asks the
    /// rune agent to check its own display.
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();

        if (fun != null)
        {
            fun();
            fun = null;
        }

        MainThread.instance.nguiManager.runeAgent.CheckShow();
    }

    void Awake()
    {
    }
    /// <summary>
    /// Pop-in effect: scales up to 1.2 over 0.2 s, then AppearAni2 settles the scale back to 1 over
    /// 0.1 s.
    /// </summary>
    void AppearAni1()
    {
        TweenScale a = TweenScale.Begin(gameObject, 0.2f, new UnityEngine.Vector3(1.2f, 1.2f, 1.2f));
        a.SetOnFinished(AppearAni2);
    }
    public void AppearAni2()
    {
        TweenScale a = TweenScale.Begin(gameObject, 0.1f, new UnityEngine.Vector3(1, 1, 1));
    }

    /// <summary>
    /// Shade click handler. It closes the popup, then starts any queued module-open sequence,
    /// falling back to a guide check only when none is queued.
    /// </summary>
    void hidePanel()
    {
        HideAni();

        //模块开启
        if (GameModuleMgr.IsHasModuleOpen())
        {
            GameModuleMgr.StartModuleOpen();
        }
        else
        {
            UIGuideMgr.CheckGuideStart();
        }
    }

    /// <summary>
    /// Hides only the slots of the current display and the header animator, closes the panel (which
    /// runs the fun callback) and gives the mission panel its shade back.
    /// </summary>
    private void HideAni()
    {
        for (int i = 0; i < nowIndex; i++)
        {
            UIRewardTipOneData data = rewardOneDataList[i];
            data.gameObject.SetActive(false);
        }

        animator.gameObject.SetActive(false);
        ClosePanel();

        if (UIMissionPanelNew.instance != null)
        {
            UIMissionPanelNew.instance.shade.SetActive(true);
        }
    }
}

/// <summary>
/// A reward id plus the name of the layer the popup should render on, for callers that need a layer
/// other than NGUI.
/// </summary>
public class RewardIdShowData
{
    public string rewardId;
    public string layerName;
    public RewardIdShowData(string rewardId, string layerName)
    {
        this.rewardId = rewardId;
        this.layerName = layerName;
    }
}

/// <summary>
/// Input for the popup's gift path. OneItem carries "itemId|count" strings shown as a row; Gift
/// carries a display item, a name and [itemId, count] pairs for a single gift slot.
/// </summary>
public class GiftShowData
{
    public enum GiftType
    {
        OneItem,
        Gift,
    }
    public string showItemId;
    public string showName;
    public GiftType giftType;
    public List<string[]> shopItemList = new List<string[]>();
    public List<string> rewardList = new List<string>();

    public GiftShowData(List<string> rewardList)
    {
        this.giftType = GiftType.OneItem;
        this.rewardList = rewardList;
    }

    /// <summary>
    /// Copies each of the reward's items into shopItemList as an [itemId, count] pair.
    /// </summary>
    public GiftShowData(string showItemId, string showName, RewardData.Reward reward)
    {
        this.giftType = GiftType.Gift;
        this.showItemId = showItemId;
        this.showName = showName;
        for (int i = 0; i < reward.itemsList.Count; i++)
        {
            string[] item = new string[2];
            item[0] = reward.itemsList[i].itemId;
            item[1] = reward.itemsList[i].itemCnt.ToString();
            shopItemList.Add(item);
        }
    }

    /// <summary>
    /// Parses text such as "101*2|205*5" into [["101","2"],["205","5"]]; an entry without '*'
    /// becomes a one-element array.
    /// </summary>
    public GiftShowData(string showItemId, string showName, string itemContentText)
    {
        this.giftType = GiftType.Gift;
        this.showItemId = showItemId;
        this.showName = showName;
        string[] contentItem = itemContentText.Split('|');
        for (int i = 0; i < contentItem.Length; i++)
        {
            string[] item = contentItem[i].Split('*');
            shopItemList.Add(item);
        }
    }
}
