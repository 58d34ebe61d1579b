/*
 * Builds one screen that lists every reward of a range of CSZL waves, with the amounts of each
 * item added together. Open passes a Cxt to UpdatePanel, which fills the floor label and the item
 * icons, and keeps the Cxt for the two buttons. UpdatePanel reads each reward from the agent by
 * wave and small wave, so it needs that agent to be present. Each button handler reads its
 * callback from the kept Cxt, closes the panel, and then runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reward screen of the CSZL trial: the rewards of every small wave from beginWave to
/// endWave (small waves 1 to endSmallWave), added up by item, as the agent keeps them. "Fight"
/// goes on to the next wave, "leave" goes back; each closes the screen first.
/// </summary>
public class CSZLReward2 : UIPanelBase
{
    /// <summary>
    /// Holds the screen's parameters: an inclusive wave range, the highest small wave to read in
    /// each wave, and the two button callbacks.
    /// </summary>
    public class Cxt
    {
        public int beginWave;
        public int endWave;
        public int endSmallWave;
        public Action onFight;
        public Action onLeave;
    }

    public UILabel m_lblWave;
    public UIItemExGroup m_rewardGroup;
    public UIButton m_btnFight;
    public UIButton m_btnLeave;

    /// <summary>
    /// Written only by UpdatePanel. It stays null if the panel was shown with something other than
    /// a Cxt, and then both buttons only close the screen.
    /// </summary>
    private Cxt m_cxt;

    public static void Open(Cxt cxt)
    {
        UIPanelBase.Show<CSZLReward2>(cxt, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isLayerOne = false;
        // Set binds each handler once, so showing the panel again does not add a second call per
        // click.
        EventDelegate.Set(m_btnFight.onClick, OnFight);
        EventDelegate.Set(m_btnLeave.onClick, OnLeave);
    }

    public override void UpdatePanel(object parms)
    {
        m_cxt = parms as Cxt;
        if (m_cxt == null)
        {
            return;
        }
        // One wave uses the single-floor format; a range uses the two-number format, so waves 3 to
        // 5 show both 3 and 5.
        m_lblWave.text = m_cxt.beginWave == m_cxt.endWave
            ? StrUtil.GetStr("第{0}层", m_cxt.beginWave)
            : StrUtil.GetStr("第{0}-{1}层", m_cxt.beginWave, m_cxt.endWave);

        // ids keeps the order in which items are first met, and that order becomes the icon order;
        // nums holds each item's running total.
        List<string> ids = new List<string>();
        Dictionary<string, int> nums = new Dictionary<string, int>();
        CSZLAgentNew agent = NGUIManager.instance.cszlAgentNew;
        // Both loops are inclusive. With beginWave 2, endWave 3 and endSmallWave 2, four (wave,
        // small) pairs are read.
        for (int wave = m_cxt.beginWave; wave <= m_cxt.endWave; wave++)
        {
            for (int small = 1; small <= m_cxt.endSmallWave; small++)
            {
                CSZLSmallWaveRewardInfo info = agent.GetReward(wave, small);
                // A small wave that has no reward info adds nothing and does not stop the loop.
                if (info == null)
                    continue;
                foreach (CostMaterial item in info.reward)
                {
                    if (!nums.ContainsKey(item.itemId))
                    {
                        ids.Add(item.itemId);
                        nums[item.itemId] = 0;
                    }
                    // If item "A" gives 5 in wave 2 and 3 in wave 3, it ends as a single icon
                    // showing 8.
                    nums[item.itemId] += item.num;
                }
            }
        }
        // The group is resized to the number of distinct items before filling, so stale icons from
        // an earlier update are not left behind.
        m_rewardGroup.SetGroupItemCount(ids.Count);
        for (int i = 0; i < ids.Count; i++)
        {
            m_rewardGroup.GetItem<UIItemIcon>(i).Init(ids[i], nums[ids[i]], true);
        }
    }

    void OnFight()
    {
        // The callback is read before ClosePanel, so it runs after the screen is closed.
        Action fun = m_cxt != null ? m_cxt.onFight : null;
        ClosePanel();
        if (fun != null)
            fun();
    }

    void OnLeave()
    {
        // Same order as OnFight: read the callback, close the screen, then call it if there is
        // one.
        Action fun = m_cxt != null ? m_cxt.onLeave : null;
        ClosePanel();
        if (fun != null)
            fun();
    }
}
