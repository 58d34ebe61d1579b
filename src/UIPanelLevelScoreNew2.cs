/*
 * Runs the end-of-level score panel: Open hands a ScoreCxt to the panel manager, UpdatePanel
 * stores it and resets state, and OnOpenAniEnd starts PlayAniCo, which fills the labels, picks
 * which tween elements play, runs the main tween and then reveals each dropped item through
 * GetNextItem. UpdatePanel must run before PlayAniCo, since every step reads m_cxt. A touch while
 * the animation plays, once skipping is allowed, stops the staged tweens and jumps to
 * tweenImmediately. After playback a touch closes the panel, and ClosePanel then invokes the
 * context's end callback. NeedDouble picks a 1x or 2x multiplier for gold and item counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelLevelScoreNew2 : UIPanelBase
{
    /// <summary>
    /// A dropped item id with its count before any doubling.
    /// </summary>
    public class ItemData
    {
        public string itemId;
        public int num;
        public ItemData(string id, int num)
        {
            this.itemId = id;
            this.num = num;
        }
    }

    /// <summary>
    /// Result data for one level; star defaults to 3 and oldlv to 1, and end runs when the panel
    /// closes.
    /// </summary>
    public class ScoreCxt
    {
        public int star = 3;
        public int deadCount;
        public int deadCountLimit;
        public int time;
        public int threeStarTime;
        public int oldlv = 1;
        public int gold;
        public int oldExp;
        public int exp;
        public bool needShare;
        public List<ItemData> dropItems = new List<ItemData>();
        public Action end;
    }
    public UITweenExSequence tween;
    public UITweenExSequence tweenStar;
    public UITweenExSequence tweenExp;
    public UITweenExSequence tweenImmediately;
    public UILabel m_passTime;
    public UILabel m_deadCount;
    public UILabel m_gold;
    public UIButton m_touchClose;
    public UIScrollView mScrollView;
    public UIGrid mGrid;
    public GameObject m_items;
    public UITweenExValue m_exValue;
    [PackTool.Pack]
    public GameObject m_shakePrefab;
    public UIButton m_btnShare;
    public bool m_isTestItems;

    public float m_itemTimeDelay = 0.5f;

    /// <summary>
    /// Set in UpdatePanel; ClosePanel and PlayAniCo dereference it without a null check.
    /// </summary>
    private ScoreCxt m_cxt;

    /// <summary>
    /// True only between the 0.5 s delay in PlayAniCo and the end of its item reveal, so touches
    /// outside that window cannot skip.
    /// </summary>
    private bool mCanTouchToEnd = false;
    /// <summary>
    /// Once set, PlayAniCo stops its 5 s wait and reveals the remaining items one frame apart.
    /// </summary>
    private bool mIsTouchToEnd = false;
    private float lastTouchToEnd = 0f;

    private bool mIsPlaying = true;

    /// <summary>
    /// Number of grid slots SetItemCount pre-builds; GetNextItem clones extra slots for positions
    /// at or past this.
    /// </summary>
    private int item_count = 6;
    public float speed = 1f;

    public bool IsPlaying { get { return this.mIsPlaying; } }

    public static void Open(ScoreCxt c)
    {
        // UpdatePanel casts the parameter back to ScoreCxt, so any other type would throw there.
        MainThread.instance.nguiManager.ShowPanel("xinTongGuanJieSuan2", c, false);
        return;
    }

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;

        EventDelegate.Add(m_touchClose.onClick, OnTouchClose);
        // The share button is wired only when sharing is available; UpdatePanel hides it again and
        // PlayAniCo re-shows it at the end.
        if (ShareSDKAdapter.HasShare())
        {
            EventDelegate.Add(m_btnShare.onClick, () =>
            {
                ShareSDKAdapter.ShareByType(4);
            });
        }
        else
        {
            m_btnShare.gameObject.SetActive(false);
        }
        this.shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
    }

    public void OnTouchClose()
    {
        if (this.mIsPlaying)
        {
            // Skip path: freeze the three staged tweens, play the all-at-once tween and push the
            // exp bar to its final value of 1.
            if (mCanTouchToEnd)
            {
                this.tween.enabled = false;
                this.tweenStar.enabled = false;
                this.tweenExp.enabled = false;
                this.tweenImmediately.ResetPlay();
                this.m_exValue.value = 1;

                mIsTouchToEnd = true;
                mCanTouchToEnd = false;
                lastTouchToEnd = Time.realtimeSinceStartup;
            }
        }
        else
        {
            // Closing needs more than one second since the skip, so the skip tap cannot also
            // close; lastTouchToEnd stays 0 if the player never skipped.
            if (Time.realtimeSinceStartup - lastTouchToEnd > 1)
            {
                ClosePanel();
            }
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        // The end callback fires after the base close, so it runs once the panel is already
        // closed.
        if (m_cxt.end != null)
        {
            m_cxt.end();
        }
    }

    public override void OnOpenAniEnd()
    {
        this.StartCoroutine(PlayAniCo());
    }


    public override void UpdatePanel(object parms)
    {
        m_cxt = (ScoreCxt)parms;
        m_btnShare.gameObject.SetActive(false);
        // In the main city or during a room change the panel is disposed at once and none of the
        // reset below runs.
        if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
        {
            MainThread.instance.nguiManager.DisposePanel(this);
            return;
        }
        SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);

        MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GAME_LEVEL));
        // Resets the state for reuse: main tween stopped, immediate tween off, items hidden and
        // the touch flags cleared.
        tween.ResetStop();
        tweenImmediately.enabled = false;
        m_items.gameObject.SetActive(false);
        mIsPlaying = true;

        mCanTouchToEnd = false;
        mIsTouchToEnd = false;
    }

    IEnumerator PlayAniCo()
    {
        var roleManager = MainThread.instance.roleManager;
        // Doubling applies to the gold label and item counts but not to exp.
        int times = NeedDouble() ? 2 : 1;
        // A limit of 0 shows only the count, which is then red whenever it is above 0: deadCount 2
        // gives "[ff0000]2".
        if (m_cxt.deadCountLimit == 0)
        {
            m_deadCount.text = string.Format("{0}{1}", m_cxt.deadCount > m_cxt.deadCountLimit ? "[ff0000]" : "[5ce459]", m_cxt.deadCount);
        }
        else
        {
            // With deadCount 4 and limit 3 this gives "[ff0000]4[5ce459]/3".
            m_deadCount.text = string.Format("{0}{1}[5ce459]/{2}", m_cxt.deadCount > m_cxt.deadCountLimit ? "[ff0000]" : "[5ce459]", m_cxt.deadCount, m_cxt.deadCountLimit);
        }

        // A threeStarTime of 0 means no target, so the time is always shown in green.
        if (m_cxt.threeStarTime == 0)
        {
            m_passTime.text = string.Format("[5ce459]{0}", StringUtils.SceIntToMinSceStr(m_cxt.time));
        }
        else
        {
            m_passTime.text = string.Format("{0}{1}[5ce459]/{2}", m_cxt.time > m_cxt.threeStarTime ? "[ff0000]" : "[5ce459]", StringUtils.SceIntToMinSceStr(m_cxt.time), StringUtils.SceIntToMinSceStr(m_cxt.threeStarTime));
        }

        m_gold.text = (m_cxt.gold * times).ToString();
        // The exp bar starts from the total exp needed for the old level plus the old exp and adds
        // m_cxt.exp; the stage thresholds come from roleManager.exps.
        this.m_exValue.mStages = roleManager.exps.ToArray();
        this.m_exValue.mScoreOld = roleManager.GetTotalNeedExp(m_cxt.oldlv) + m_cxt.oldExp;
        this.m_exValue.mScoreAdd = m_cxt.exp;
        this.m_exValue.value = 0;
        // The overlay callback ignores its (old, cur) arguments and only shows the level-up
        // effect.
        m_exValue.SetOverlay((old, cur) =>
        {
            UILevelUpEffect.instance.ShowLevelUpEffect();
        });
        // tweenStar elements 5–7 animate stars and 12–14 play their sounds, and tweenImmediately
        // elements 6–8 are their instant versions; only the first m_cxt.star are enabled, so star
        // 2 enables i = 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            var starSeq = this.tweenStar.FindElement(5 + i);
            var soundSeq = this.tweenStar.FindElement(12 + i);
            var starSeq2 = this.tweenImmediately.FindElement(6 + i);
            if (i < m_cxt.star)
            {
                starSeq.IsNeedPlay = true;
                soundSeq.IsNeedPlay = true;
                starSeq2.IsNeedPlay = true;
            }
            else
            {
                starSeq.IsNeedPlay = false;
                soundSeq.IsNeedPlay = false;
                starSeq2.IsNeedPlay = false;
            }
        }
        // tweenExp element 2 runs the exp numbers and element 3 the item reveal, which is skipped
        // when nothing dropped.
        var expSeq = this.tweenExp.FindElement(2);
        var itemSeq = this.tweenExp.FindElement(3);
        expSeq.m_iFrom = this.m_exValue.mScoreOld;
        expSeq.m_iTo = this.m_exValue.mScoreAdd;

        // The test flag appends three entries to the shared context list on every run.
        if (m_isTestItems)
        {
            m_cxt.dropItems.Add(new ItemData("30003", 998));
            m_cxt.dropItems.Add(new ItemData("30003", 998));
            m_cxt.dropItems.Add(new ItemData("30003", 998));
        }
        if (m_cxt.dropItems.Count == 0)
        {
            itemSeq.IsNeedPlay = false;
        }
        else
        {
            itemSeq.IsNeedPlay = true;
            // SetItemCount caps the slot count at item_count.
            SetItemCount(m_cxt.dropItems.Count);
        }
        tween.ResetPlay();

        yield return new WaitForSeconds(0.5f);

        float waitBeginTime = Time.realtimeSinceStartup;
        // Skipping becomes possible only after the 0.5 s delay; the wait below then ends on a skip
        // or after 5 s.
        mCanTouchToEnd = true;

        while (!mIsTouchToEnd && (Time.realtimeSinceStartup - waitBeginTime) < 5.0f)
        {
            yield return 0;
        }

        if (m_cxt.dropItems.Count == 0)
        {
            m_items.gameObject.SetActive(false);
        }
        else
        {
            m_items.gameObject.SetActive(true);
            for (int i = 0; i < m_cxt.dropItems.Count; ++i)
            {
                // Each item reveals in its own coroutine, so reveals overlap once the per-item
                // delay drops to one frame after a skip.
                this.StartCoroutine(GetNextItem(m_cxt.dropItems[i], i, times));
                if (mIsTouchToEnd)
                {
                    yield return 0;
                }
                else
                {
                    yield return new WaitForSeconds(m_itemTimeDelay);
                }
            }
            // Dragging is turned back on only after every reveal has started, because GetNextItem
            // switches it off per item.
            EnbleItemsDrag();
        }
        
        mCanTouchToEnd = false;

        if (!ShareSDKAdapter.HasShare())
        {
            m_btnShare.gameObject.SetActive(false);
        }
        else
        {
            m_btnShare.gameObject.SetActive(true);
        }

        // For this second mIsPlaying is still true and skipping is off, so touches are ignored.
        yield return new WaitForSeconds(1.0f);

        mIsPlaying = false;
    }

    //设置物体数量
    void SetItemCount(int count)
    {
        //隐藏pre item
        var list = mGrid.GetChildList();
        // Keeps the first grid child as the template and destroys the rest; the grid needs at
        // least one child.
        for (int i = 1; i < list.Count; ++i)
        {
            NGUITools.Destroy(list[i].gameObject);
        }
        list[0].gameObject.SetActive(false);
        list[0].gameObject.name = "item00";
        // count 9 becomes 6, and slots item00–item05 are built by cloning the last child.
        count = count < item_count ? count : item_count;
        for (int i = 1; i < count; ++i)
        {
            Transform prev = mGrid.GetChild(mGrid.GetChildList().Count - 1);
            GameObject tempObj = NGUITools.AddChild(mGrid.gameObject, prev.gameObject);
            tempObj.name = string.Format("item{0}", i.ToString().PadLeft(2, '0'));
            tempObj.SetActive(false);
        }
        mGrid.Reposition();
    }

    IEnumerator GetNextItem(ItemData d, int pos, int times = 1)
    {
        UIItemIcon item;
        // Positions past the pre-built slots clone the last child and place it one cellWidth to
        // its right.
        if (pos < item_count)
        {
            item = mGrid.GetChild(pos).Find("item").GetComponent<UIItemIcon>();
        }
        else
        {
            Transform prev = mGrid.GetChild(mGrid.GetChildList().Count - 1);
            GameObject tempObj = NGUITools.AddChild(mGrid.gameObject, prev.gameObject);
            tempObj.transform.localPosition = prev.localPosition + new Vector3(mGrid.cellWidth, 0f, 0f);
            tempObj.transform.localScale = Vector3.one;
            item = tempObj.transform.Find("item").GetComponent<UIItemIcon>();
            tempObj.name = string.Format("item{0}", pos.ToString().PadLeft(2, '0'));
        }

        mGrid.Reposition();
        var gold = item.transform.Find("vip/Label");
        if (d != null && gold != null)
        {
            var mapInfo = MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo;
            switch (mapInfo.levelId)
            {
                case "play_jinbi_1":
                case "play_jinbi_2":
                case "play_jinbi_3":
                    // The VIP badge shows only in the gold levels, for item 30001, when
                    // GoldActivityTimesLv is not -1 and VipLevel is at least that level: level 3
                    // with VipLevel 5 shows it.
                    gold.parent.gameObject.SetActive(d.itemId == "30001" && (VipConfig.GoldActivityTimesLv == -1 || GameData.instance.summoner.VipLevel < VipConfig.GoldActivityTimesLv) == false);
                    gold.GetComponent<UILabel>().text = StrUtil.GetStr("V{0}双倍", VipConfig.GoldActivityTimesLv);
                    break;
                default:
                    gold.parent.gameObject.SetActive(false);
                    break;
            }
        }
        item.transform.parent.gameObject.SetActive(true);

        Animator ani = item.GetComponent<Animator>();
        ani.enabled = true;
        // Rebind resets the animator, so the draw animation restarts from its first frame on
        // reused slots.
        ani.Rebind();
        ani.Play("drawAnim2");
        ani.speed = speed;
        // Dragging is off during the reveal and is turned back on by EnbleItemsDrag.
        item.btnTip.GetComponent<UIDragScrollView>().enabled = false;

        if (d != null)
        {
            // Null data, as in the test coroutine, leaves the icon uninitialised.
            item.Init(d.itemId, d.num * times, false, false, ItemTipsType.ItemSmallTips);
        }

        //自動滾動位置
        yield return new WaitForSeconds(0.2f);
        // The 0.2 s wait comes first so the reveal has started before the scroll brings the item
        // into view.
        UIHelper.ScrollVisible(mScrollView, item.itemIcon, true);
    }

    void EnbleItemsDrag()
    {
        var tempItems = mGrid.GetChildList();
        foreach (Transform tran in tempItems)
        {
            // Assumes every grid child has an "item" child with a UIItemIcon.
            tran.Find("item").GetComponent<UIItemIcon>().btnTip.GetComponent<UIDragScrollView>().enabled = true;
        }
    }

    /// <summary>
    /// A debug run that passes null data and the default multiplier of 1.
    /// </summary>
    IEnumerator CoTestItemNum(int num)
    {
        yield return 0;

        SetItemCount(num);
        for (int i = 0; i < num; ++i)
        {
            StartCoroutine(GetNextItem(null, i));
            yield return new WaitForSeconds(m_itemTimeDelay);
        }
    }
    /// <summary>
    /// Returning from an adventure checks the SEEK activity; otherwise FriendTeam levels check
    /// TEAM, gold levels check ROBGOLD, and all other levels return false.
    /// </summary>
    public bool NeedDouble()
    {
        if (NGUIManager.instance.adventureAgent.isAdventureBack)
        {
            if (ActivityDoubleReward.haveActivity(DoubleType.SEEK))
            {
                return true;
            }
            return false;
        }
        var mapInfo = MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo;
        switch (mapInfo.levelType)
        {
            case MapLevelInfo.LevelType.FriendTeam:
                if (ActivityDoubleReward.haveActivity(DoubleType.TEAM))
                {
                    return true;
                }
                return false;
            case MapLevelInfo.LevelType.Play_Jinbi:
                if (ActivityDoubleReward.haveActivity(DoubleType.ROBGOLD))
                {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    private void OnGUI()
    {
        // The debug buttons draw only when MainThread.instance is null.
        if (MainThread.instance != null)
        {
            return;
        }
        if (GUILayout.Button("添加3个物品"))
        {
            StartCoroutine(CoTestItemNum(3));
        }
        if (GUILayout.Button("添加6个物品"))
        {
            StartCoroutine(CoTestItemNum(6));
        }
        if (GUILayout.Button("添加9个物品"))
        {
            StartCoroutine(CoTestItemNum(9));
        }
        if (GUILayout.Button("物品允许修改"))
        {
            EnbleItemsDrag();
        }
    }
}
