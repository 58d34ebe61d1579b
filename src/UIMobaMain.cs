/*
 * Drives the main arena panel. It reads the player's state from the shared mobaAgent and GameData,
 * fills labels, hero icons and the opponent list, and wires buttons that either send requests
 * through the agent or open other panels. Open shows the panel, and Fresh re-runs UpdatePanel only
 * while the panel is active. InitImp binds the fixed buttons once, and UpdatePanel rebuilds every
 * displayed value each time it runs. After the opening animation, OnOpenAniEnd may start a
 * coroutine that plays one reward sequence per stage crossed, with m_mask shown until it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMobaMain : UIPanelBase
{
    public UIButton m_btnDese;
    public UIButton m_btnRecord;
    public GameObject m_tipNewRecord;
    public UIButton m_btnShop;
    public UIButton m_btnRank;

    public UIItemIcon m_itemIcon;
    public UILabel m_rank;
    public UILabel m_fight;
    public UILabel m_stage;
    public UILabel m_score;
    public UILabel m_winCount;
    public UILabel m_winCountRate;
    public UILabel m_fightCount;
    public UIItemEx m_countState;
    public UIButton m_btnBuyCount;
    public GameObject m_fxStageUp;
    public GameObject m_mask;
    /// <summary>
    /// When set, the stage-up sequence plays without a real stage change. It starts from stage 7
    /// and repeats until it has passed stage 5.
    /// </summary>
    public bool m_testStageUp;

    public List<UISprite> m_heros = new List<UISprite>();

    public UIItemExGroup m_fighters;
    public UIScrollView m_scrollView;

    /// <summary>
    /// Seconds waited before the stage-up effect appears; m_stageUpWaitReward is the further wait
    /// before that stage's reward panel opens.
    /// </summary>
    public float m_stageUpWaitFx = 0.3f;
    public float m_stageUpWaitReward = 1f;

    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.UIMobaMain, true);
    }

    public static void Fresh()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.UIMobaMain);
        // A panel that was never created or is inactive in the hierarchy is skipped, so hidden
        // panels are not rebuilt.
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(m_btnDese.onClick, OnRule);
        EventDelegate.Add(m_btnRecord.onClick, () =>
        {
            NGUIManager.instance.mobaAgent.SendGetRecord();
        });
        EventDelegate.Add(m_btnShop.onClick, () =>
        {
            // The callback re-reads the item count, so the icon shows the count as it stands when
            // the exchange panel calls back.
            UIDuiHuanPanel.Open(ShopCode.Moba, () =>
            {
                m_itemIcon.Init(MobaConfig.Item_Id, UIGetItemNum.GetitemNum(MobaConfig.Item_Id));
            });
        });
        EventDelegate.Add(m_btnRank.onClick, () =>
        {
            UIRankingPanel.OpenRankingPanel(ArenaRankingAgent.RankingType.Moba);
        });
        EventDelegate.Add(m_btnBuyCount.onClick, () =>
        {
            MobaAgent agent = NGUIManager.instance.mobaAgent;
            string content = string.Empty;
            // Purchases are capped by the VIP limit. At or above the cap only an OK notice appears
            // and nothing is sent; for example, a limit of 3 with m_buyCount 3 shows the notice.
            if (agent.m_buyCount >= VipConfig.GetMyVipType(VipConfig.Type.MobaBuyCount))
            {
                content = ClientCodeMessage.GetText("arena_1_10");
                mainThread.nguiManager.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OK);
                return;
            }

            // With fights still left, the confirm text gets the price for the next purchase (from
            // the current m_buyCount), the purchases made and the VIP limit. The request is sent
            // only on OK.
            if (agent.m_fightCount > 0)
            {
                content = ClientCodeMessage.GetText("ring_buyChallengeTimeTips",
                    MobaConfig.GetSpend(agent.m_buyCount),
                    agent.m_buyCount,
                    VipConfig.GetMyVipType(VipConfig.Type.MobaBuyCount)
                    );
                NGUIManager.instance.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel, delegate
                {
                    NGUIManager.instance.mobaAgent.SendBuyCount();
                });
                return;
            }
            // With no fights left a different text is used, and it also takes a fixed "1" as its
            // second argument.
            content = ClientCodeMessage.GetText("arena_1_9",
                MobaConfig.GetSpend(agent.m_buyCount), "1",
                agent.m_buyCount,
                VipConfig.GetMyVipType(VipConfig.Type.MobaBuyCount)
            );
            NGUIManager.instance.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel, delegate
            {
                NGUIManager.instance.mobaAgent.SendBuyCount();
            });
        });
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void OnOpenAniEnd()
    {
        MobaAgent agent = NGUIManager.instance.mobaAgent;
        if (agent.m_isStageUp || m_testStageUp)
        {
            //进阶动画
            StartCoroutine(CoPlayStageUp());
        }
    }

    /// <summary>
    /// For each stage from oldStage down to m_curStage, this waits, shows the effect, opens the
    /// reward panel with that stage's stageUpRewardId, plays a cheer and a hint, and then waits
    /// until the reward panel is hidden again.
    /// </summary>
    IEnumerator CoPlayStageUp()
    {
        MobaAgent agent = NGUIManager.instance.mobaAgent;
        m_mask.SetActive(true);
        int oldStage = agent.m_oldStage;
        // Example: m_oldStage 5 and m_curStage 3 start at 4, so stages 4 and 3 play. m_oldStage -1
        // starts at m_curStage and plays it once. Without a real stage-up (test mode) it starts at
        // 7.
        if (agent.m_isStageUp)
            oldStage = (oldStage == -1) ? agent.m_curStage : (oldStage - 1);
        else oldStage = 7;
        UIPanelBase getRewardPanel = null;
        bool noConfig = false;
        // The outer loop repeats only in test mode, re-running the inner pass while oldStage is
        // still 5 or higher. With m_curStage 7, stages 7, 6 and 5 each play once before it stops.
        do
        {
            do
            {
                MobaStageConfig cfg = MobaConfig.GetStageCfg(oldStage);
                // A missing stage config ends the inner loop, and through noConfig it also stops
                // the outer test repeat.
                if (cfg == null)
                {
                    noConfig = true;
                    break;
                }
                yield return new WaitForSeconds(m_stageUpWaitFx);
                m_fxStageUp.SetActive(true);
                yield return new WaitForSeconds(m_stageUpWaitReward);
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), cfg.stageUpRewardId);
                SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
                yield return new WaitForSeconds(0.5f);
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("进阶到[FFF88C]{0}", cfg.name), 0);
                // The reward panel may not exist in the same frame ShowPanel is called, so it is
                // polled each frame. The reference is then kept, so later stages skip the lookup
                // and only wait on activeSelf.
                while (getRewardPanel == null)
                {
                    getRewardPanel = MainThread.instance.nguiManager.GetPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW));
                    yield return 0;
                }
                // The next stage waits until the player closes the reward panel.
                while (getRewardPanel.gameObject.activeSelf)
                {
                    yield return 0;
                }
                oldStage--;
            }
            while (oldStage >= agent.m_curStage);
        }
        while (!noConfig && m_testStageUp && oldStage >= 5);
        // The mask is hidden only here, after the last stage has played.
        m_mask.SetActive(false);
    }

    public override void UpdatePanel(object parms)
    {
        SummonerDataMe me = GameData.instance.summoner;
        MobaAgent agent = NGUIManager.instance.mobaAgent;
        MobaStageConfig stage = MobaConfig.GetStageCfg(agent.m_curStage);
        MobaWinCountConfig winCfg = MobaConfig.GetWinCfg(agent.m_winCount);
        // Role names of the player's battle team, used to fill m_heros in order.
        List<string> smry = me.GetBattleList();

        m_tipNewRecord.SetActive(agent.m_isNewRecord);
        // Both are hidden on every refresh; only the stage-up coroutine turns them on.
        m_fxStageUp.SetActive(false);
        m_mask.SetActive(false);
        m_itemIcon.Init(MobaConfig.Item_Id, UIGetItemNum.GetitemNum(MobaConfig.Item_Id));
        // A rank of 0 or below, or at or above mobaMaxRank, shows the unranked label instead of
        // the number.
        m_rank.text = (agent.m_rank >= ConfigQitaLoad.mobaMaxRank || agent.m_rank <= 0) ? StrUtil.GetStr("未上榜") : agent.m_rank.ToString();
        m_fight.text = me.GetTeamCapacity().ToString();
        m_stage.text = stage.name;
        m_score.text = agent.m_score.ToString();
        m_fightCount.text = string.Format("[ffffff]{0}", agent.m_fightCount);
        m_winCount.text = StrUtil.GetStr("{0}次", agent.m_winCount);
        // A multiplier of exactly 1 leaves the label empty. Otherwise it shows the multiplier with
        // at most one decimal (1.5 prints 1.5, 2.0 prints 2), plus a (Max) suffix once m_winCount
        // reaches maxWinCount.
        m_winCountRate.text = winCfg.winCountRate == 1 ? string.Empty : StrUtil.GetStr("胜利分数增加{0:0.#}倍{1}", winCfg.winCountRate, (agent.m_winCount >= MobaWinCountConfig.maxWinCount) ? "(Max)" : string.Empty);
        // State 0 appears only with no wins; any win count selects state 1.
        m_countState.SetState(agent.m_winCount == 0 ? 0 : 1, true);

        int i;
        // Hero slots are filled from the battle list in order, and slots beyond its length are
        // cleared. Names beyond m_heros.Count are not shown.
        for (i = 0; i < m_heros.Count; i++)
        {
            if (i < smry.Count)
            {
                UIHelper.SetUISpriteTexture(m_heros[i], RolePrototype.Get(smry[i]).icon);
            }
            else
            {
                m_heros[i].spriteName = null;
            }
        }

        // Sorting first fixes the order of m_fights, and the item indices below follow that order.
        agent.SortFighters();

        // The group is sized to the fighter count so that item i matches m_fights[i].
        m_fighters.SetGroupItemCount(agent.m_fights.Count);
        for (i = 0; i < agent.m_fights.Count; i++)
        {
            MobaAgent.FighterInfo info = agent.m_fights[i];
            UIMobaMainItem item = m_fighters.GetItem<UIMobaMainItem>(i);
            item.fight.text = info.fight.ToString();
            item.name.text = info.name.ToString();
            item.rank.text = info.rank.ToString();
            // Ranks 1 to 3 get states 0 to 2. Any other rank, including 0 or negatives, uses state
            // 3.
            switch (info.rank)
            {
                case 1:
                    item.itemEx.SetState(0, false);
                    break;
                case 2:
                    item.itemEx.SetState(1, false);
                    break;
                case 3:
                    item.itemEx.SetState(2, false);
                    break;
                default:
                    item.itemEx.SetState(3, false);
                    break;
            }
            // As with the player's slots, opponent hero slots past info.heros are cleared.
            for (int j = 0; j < item.heros.Count; j++)
            {
                if (j < info.heros.Count)
                {
                    UIHelper.SetUISpriteTexture(item.heros[j], RolePrototype.Get(info.heros[j]).icon);
                }
                else
                {
                    item.heros[j].spriteName = null;
                }
            }

            m_scrollView.ResetPosition();

            // Set replaces earlier handlers on the reused item instead of adding more. Because
            // info is declared inside the loop, each closure keeps its own fighter.
            EventDelegate.Set(item.btnShow.onClick, delegate
            {
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
                NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(info);
            });

            EventDelegate.Set(item.btnFight.onClick, delegate
            {
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
                NGUIManager.instance.mobaAgent.SendEnterFight(info.id);
            });
        }
    }

    /// <summary>
    /// Fills rule 9's format string with seven values in order: rank, current stage name, current
    /// weekly and daily rewards, the full daily list, the weekly list and the streak bonus lines.
    /// </summary>
    void OnRule()
    {

        RulesDesData ruleData = RulesDesData.GetRuleInfo("9");

        MobaAgent agent = NGUIManager.instance.mobaAgent;
        MobaStageConfig curStageCfg = MobaConfig.GetStageCfg(agent.m_curStage);
        MobaWeekConfig curWeekCfg = MobaConfig.GetWeekCfg(agent.m_rank);

        // A missing weekly or stage config shows a fixed "none" label instead of reward text.
        string curWeekReward = (curWeekCfg == null) ? StrUtil.GetStr("无") : UIHelper.GetSymbolTextByRewardId(curWeekCfg.rewardId);
        string curStageReward = (curStageCfg == null) ? StrUtil.GetStr("无") : UIHelper.GetSymbolTextByRewardId(curStageCfg.dailyRewardId);

        string ptScore = string.Empty;
        float lastScore = MobaWinCountConfig.baseScore;
        for (int i = 0; i < MobaConfig.winMultiCfgs.Count; i++)
        {
            MobaWinCountConfig cfg = MobaConfig.winMultiCfgs[i];
            // A line is written only when a config's score differs from the previous one, starting
            // from baseScore. Consecutive configs with equal scores therefore collapse into one
            // line.
            if (lastScore != cfg.score)
            {
                // Win counts 0 and 1 print as 0, and others print one higher; for example,
                // winCount 2 prints 3.
                ptScore += StrUtil.GetStr("#r    {0}连胜胜利分数增加{1:#.#}倍\n",
                    (cfg.winCount == 0 || cfg.winCount == 1) ? 0 : cfg.winCount + 1,
                    cfg.winCountRate
                    );
                lastScore = cfg.score;
            }
        }

        // Stages run from 0 to maxStage inclusive, hence maxStage + 1 slots.
        string[] lst = new string[MobaStageConfig.maxStage + 1];
        for (int i = 0; i <= MobaStageConfig.maxStage; i++)
        {
            MobaStageConfig cfg = MobaConfig.GetStageCfg(i);
            lst[i] = string.Format("#r    {0}  {1}\n",
                UIHelper.LimitLength(cfg.name, 120),
                UIHelper.GetSymbolTextByRewardId(cfg.dailyRewardId)
                );
        }
        string dailyRewards = string.Join(string.Empty, lst);
        lst = new string[MobaConfig.weekCfgs.Count];
        for (int i = 0; i < MobaConfig.weekCfgs.Count; i++)
        {
            MobaWeekConfig cfg = MobaConfig.weekCfgs[i];
            // Each weekly entry shows its rank range, cut to 120, followed by its reward text.
            lst[i] = string.Format("#r    {0} {1}\n",
                UIHelper.LimitLength(GetRankRange(cfg.left, cfg.right), 120),
                UIHelper.GetSymbolTextByRewardId(cfg.rewardId)
                );
        }
        string weekRewards = string.Join(string.Empty, lst);

        // Uses the same unranked rule as UpdatePanel.
        string curRank = (agent.m_rank >= ConfigQitaLoad.mobaMaxRank || agent.m_rank <= 0) ? StrUtil.GetStr("未上榜") : agent.m_rank.ToString();
        UIPanelDescEx.Open(string.Empty,
            string.Format(ruleData.m_des,
                curRank, curStageCfg.name, curWeekReward, curStageReward, dailyRewards, weekRewards, ptScore
                ));
    }

    /// <summary>
    /// Appends three spaces for each character s is short of lenght, and returns a string that is
    /// already long enough unchanged. Example: s of length 2 with lenght 5 gives s plus nine
    /// spaces.
    /// </summary>
    string PadDouble(string s, int lenght)
    {
        int left = lenght - s.Length;
        if (left <= 0) return s;
        string[] lst = new string[left + 1];
        // Slot 0 is kept for s, so the spaces fill slots 1 to left.
        for (int i = 1; i < left + 1; i++)
            lst[i] = "   ";
        lst[0] = s;
        return string.Join(string.Empty, lst);
    }

    /// <summary>
    /// Returns a single-rank label when both ends match, and a range label otherwise.
    /// </summary>
    string GetRankRange(int left, int right)
    {
        if (left == right)
        {
            return StrUtil.GetStr("第{0}名", left);
        }
        else
        {
            return StrUtil.GetStr("第{0}-{1}名", left, right);
        }
    }

    /// <summary>
    /// Draws a labelled IMGUI text field for num on one row and returns the typed value, or 0 if
    /// the text does not parse as an int. GUILayout calls like these only work during OnGUI.
    /// </summary>
    private int DrawInt(string title, int num)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(title);
        string str = GUILayout.TextField(num.ToString());
        GUILayout.EndHorizontal();
        if (!int.TryParse(str, out num)) return 0;
        return num;
    }
}
