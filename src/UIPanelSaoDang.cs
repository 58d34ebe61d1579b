/*
 * Shows the sweep results. UpdatePanel sums exp and gold and works out the start and end levels.
 * It points the reward tween's elements at those totals, keeps one grid cell as a template and
 * plays mTween. When mTween ends, PlayReward reveals items one by one through GetNextItem and
 * splits stacks larger than the prototype's forlder. A touch during the reveal skips the waits.
 * After every piece has been started, a touch closes the panel, but only once more than a second
 * has passed since the skip touch.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
public class UIPanelSaoDang : UIPanelBase
{
    public UIScrollView mScrollView;
    public UIGrid mGrid;
    public UITweenExSequence mTween;
    public UITweenExSequence mTweenReward;
    public UILabel mLv;
    public UILabel mExp;
    public UILabel mGold;
    public UITweenExProgress mExpProgress;
    public UIButton mTouchClose;
    public float delay2 = 0.5f;
    string count = "5";
    public float delay = 1f;
    public GameObject mTip;
    public GameObject mDragg;
    /// <summary>
    /// These flags are shared by the coroutines and OnTouchClose, and UpdatePanel resets them for
    /// each showing.
    /// </summary>
    private bool mCanTouchClose = false;
    private bool mCanTouchToEnd = false;
    private bool mIsTouchToEnd = false;
    private bool mIsInitGrids = false;
    private float lastTouchToEnd;

    public static void Open(List<LevelRewardInfo> list)
    {
        MainThread.instance.nguiManager.ShowPanel("SaoDangPage", list, false);
    }

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
    }

    public override void UpdatePanel(System.Object parms)
    {
        List<LevelRewardInfo> list = (List<LevelRewardInfo>)parms;

        EventDelegate.Set(mTouchClose.onClick, OnTouchClose);
        mDragg.gameObject.SetActive(false);
        int totalExp = 0;
        int totalGold = 0;
        foreach (LevelRewardInfo info in list)
        {
            totalExp += info.exp;
            totalGold += info.gold;
        }
        var roleManager = MainThread.instance.roleManager;
        SummonerData summon = GameData.instance.summoner;
        int oldLv = summon.lvBeforeReward;
        // For example, with 80 exp before and 150 gained, the total is 230. If GetLevel returns
        // one level higher and GetLevelNeedExp for the old level is 200, 30 is left in the new
        // level.
        int totalCurExp = summon.expBeforeReward + totalExp;
        int newLv = roleManager.GetLevel(oldLv, totalCurExp);
        for (int i = oldLv; i < newLv; i++)
        {
            totalCurExp -= roleManager.GetLevelNeedExp(i);
        }
        float proOld = roleManager.GetRate(oldLv, summon.expBeforeReward);
        float proNew = roleManager.GetRate(newLv, totalCurExp);

        gameObject.SetActive(true);
        mExp.text = "0";
        mGold.text = "0";
        string lvStr = "Lv";
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            lvStr = " lvl.";
        }
        
        mLv.text = summon.name + lvStr + oldLv;
        mExpProgress.value = proOld;
        mExpProgress.enabled = false;
        mExpProgress.AddOverlay((p) =>
        {
            oldLv++;
            mLv.text = summon.name + lvStr + oldLv;
        });
        List<Transform> ltList = mGrid.GetChildList();
        // Child 0 stays as the template that GetNextItem reuses and clones.
        for (int i = 1; i < ltList.Count; i++)
            AssetsUnLoadLite.DestroyImmediate(ltList[i].gameObject);

        UISeqElement ele1 = mTweenReward.FindElement(4);
        UISeqElement ele2 = mTweenReward.FindElement(5);
        UISeqElement ele3 = mTweenReward.FindElement(6);
        ele3.m_iFrom = 0;
        ele3.m_iTo = totalExp;
        ele1.m_fFrom = proOld;
        // Levels gained plus the new fraction; from level 5 to 7 with a new fraction of 0.3, the
        // target is 2.3.
        ele1.m_fTo = (newLv - oldLv) + proNew;
        ele2.m_iFrom = 0;
        ele2.m_iTo = totalGold;
        mTween.m_endCb = (tween) =>
        {
            StartCoroutine(PlayReward(list));
        };

        mCanTouchClose = false;
        mCanTouchToEnd = false;
        mIsTouchToEnd = false;
        mIsInitGrids = false;
        mScrollView.gameObject.SetActive(false);
        mTip.gameObject.SetActive(false);
        mTween.ResetPlay();
    }

    IEnumerator PlayReward(List<LevelRewardInfo> list)
    {
        // From here a touch switches to skip mode instead of being ignored.
        mCanTouchToEnd = true;
        yield return 0;
        foreach (var info in list)
        {
            foreach (var item in info.items)
            {
                if (!mIsInitGrids)
                {
                    mScrollView.gameObject.SetActive(true);
                }
                var prototype = AllConfigLoad.instance.itemManager.GetItemPrototype(item.itemId);
                // A forlder of 0 or less means no splitting. Otherwise a num of 250 with forlder
                // 99 yields pieces of 99, 99 and 52.
                if (prototype.forlder <= 0)
                {
                    StartCoroutine(GetNextItem(item.itemId, item.num));
                    if (!mIsTouchToEnd)
                    {
                        // Once skipped, each piece waits one frame instead of the delay.
                        yield return new WaitForSeconds(delay);
                    }
                    else
                    {
                        yield return 0;
                    }
                }
                else
                {
                    int leftNum = item.num;
                    while (true)
                    {
                        if (leftNum > prototype.forlder)
                        {
                            StartCoroutine(GetNextItem(item.itemId, prototype.forlder));
                            if (!mIsTouchToEnd)
                            {
                                yield return new WaitForSeconds(delay);
                            }
                            else
                            {
                                yield return 0;
                            }
                            leftNum -= prototype.forlder;
                        }
                        else
                        {
                            StartCoroutine(GetNextItem(item.itemId, leftNum));
                            if (!mIsTouchToEnd)
                            {
                                yield return new WaitForSeconds(delay);
                            }
                            else
                            {
                                yield return 0;
                            }
                            break;
                        }
                    }
                }
            }
        }
        // Closing becomes possible once all pieces are started, even if their GetNextItem reveals
        // are still running.
        mCanTouchClose = true;
        mCanTouchToEnd = false;
        mDragg.gameObject.SetActive(true);
        foreach (Transform trans in mGrid.GetChildList())
        {
            // Dragging on tip buttons is turned back on for every cell; GetNextItem turned it off
            // during each reveal.
            trans.Find("item").GetComponent<UIItemIcon>().btnTip.GetComponent<UIDragScrollView>().enabled = true;
        }
        mTip.gameObject.SetActive(true);
    }

    public void OnTouchClose()
    {
        // Touches before PlayReward starts do nothing; the first touch during the reveal sets skip
        // mode and records the time.
        if (!mCanTouchClose)
        {
            if (mCanTouchToEnd)
            {
                mIsTouchToEnd = true;
                mCanTouchToEnd = false;
                lastTouchToEnd = Time.realtimeSinceStartup;
            }
            return;
        }
        // The one-second gap keeps a skip touch from also closing the panel.
        if (Time.realtimeSinceStartup - lastTouchToEnd > 1.0f)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
            gameObject.SetActive(false);
            MainThread.instance.nguiManager.qiyuAgent.ShowMaincityWnd(() => { });
        }
    }

    IEnumerator GetNextItem(string itemId, int num)
    {
        UIItemIcon item = null;
        // The first call reuses child 0 and removes the rest; later calls clone the last cell one
        // cellWidth to its right.
        if (!mIsInitGrids)
        {
            //第一次初始化的情况
            List<Transform> ltList = mGrid.GetChildList();
            if (ltList.Count == 0)
            {
                Debug.LogError("Grid 连一个item也没有");
                yield break;
            }
            item = ltList[0].Find("item").GetComponent<UIItemIcon>();
            for (int i = 1; i < ltList.Count; i++)
            {
                NGUITools.Destroy(ltList[i].gameObject);
            }
            mIsInitGrids = true;
        }
        else
        {
            Transform prev = mGrid.GetChild(mGrid.GetChildList().Count - 1);
            GameObject tempObj = NGUITools.AddChild(mGrid.gameObject, prev.gameObject);
            tempObj.transform.localPosition = prev.localPosition + new Vector3(mGrid.cellWidth, 0, 0);
            tempObj.transform.localScale = Vector3.one;
            item = tempObj.transform.Find("item").GetComponent<UIItemIcon>();
        }
        int idx = mGrid.GetChildList().Count;
        // Indexes below 10 get a leading zero, so 3 becomes item03 and 12 stays item12.
        item.transform.parent.gameObject.name = string.Format("item{0}", idx < 10 ? "0" + idx.ToString() : idx.ToString());
        mGrid.Reposition();
        Animator ani = item.GetComponent<Animator>();
        ani.enabled = false;
        UISprite sp = item.GetComponent<UISprite>();
        // The cell is nearly invisible until the icon is set, then it is shown and its animation
        // replays from the start.
        sp.alpha = 0.01f;
        yield return new WaitForSeconds(delay2);
        UIHelper.ScrollVisible(mScrollView, item.itemIcon, true);

        item.btnTip.GetComponent<UIDragScrollView>().enabled = false;

        // A null or empty id skips Init, so only the cell and its animation run.
        if (!string.IsNullOrEmpty(itemId))
            item.Init(itemId, num, false, false, ItemTipsType.ItemSmallTips);
        yield return new WaitForSeconds(delay2);
        sp.alpha = 1f;
        ani.enabled = true;
        ani.Rebind();
        ani.Play("drawAnim3");

        
    }

    /// <summary>
    /// Adds n empty cells spaced by delay, then turns tip dragging on and shows the tip, as
    /// PlayReward does at its end.
    /// </summary>
    IEnumerator TestPlayReward(int n)
    {
        yield return 0;
        for (int i = 0; i < n; i++)
        {
            StartCoroutine(GetNextItem(null, 0));
            yield return new WaitForSeconds(delay);
        }

        foreach (Transform trans in mGrid.GetChildList())
        {
            trans.Find("item").GetComponent<UIItemIcon>().btnTip.GetComponent<UIDragScrollView>().enabled = true;
        }
        mTip.gameObject.SetActive(true);
    }

    void OnGUI()
    {
        // These controls are drawn only when no MainThread instance exists.
        if (MainThread.instance != null)
            return;

        if (GUILayout.Button("添加一个物品"))
        {
            StartCoroutine(GetNextItem(null, 0));
        }

        GUILayout.BeginHorizontal();
        count = GUILayout.TextField(count, GUILayout.Width(30));
        int n;
        // Text that does not parse as an int makes the button do nothing.
        if (GUILayout.Button("添加多个物品") && int.TryParse(count, out n))
        {
            StartCoroutine(TestPlayReward(n));
        }
        GUILayout.EndHorizontal();
    }
}
