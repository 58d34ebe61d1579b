/*
 * Shows the old and new arena rank sprites with an animation. ShowPanel stores the game panel and
 * opens the panel. UpdatePanel reads the last and current rank ids from the arena agent, sets the
 * sprites, resets the tween and records the time. When the open animation ends, the tween plays.
 * The close button is ignored until one tween duration has passed; then it closes the panel and
 * asks the stored game panel to update its rank.
 */
using UnityEngine;

public class UIArenaRankUpgradePanel : UIPanelBase
{
    public UIButton close_panel_button;
    public UISprite left_low_rank_sprite;
    public UISprite right_high_rank_sprite;

    public UITweenExSequence tween;               // 动画

    UIArenaAgentNew arenaAgentNew;
    /// <summary>
    /// Static so ShowPanel can set it before an instance exists; each ShowPanel call overwrites it,
    /// and a call without arguments clears it.
    /// </summary>
    static UIArenaGamePanel m_gamePanel;

    float beginTime;

    /// <summary>
    /// 显示
    /// </summary>
    public static void ShowPanel(UIArenaGamePanel gamePanel = null)
    {
        m_gamePanel = gamePanel;
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_RANK_UPDATE_PANEL, null, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        arenaAgentNew = MainThread.instance.nguiManager.arenAgentNew;

        EventDelegate.Set(close_panel_button.onClick, CloseAndShowUpdate);
    }

    void CloseAndShowUpdate()
    {
        // With beginTime 10 and onceDuration 2, clicks before 12 seconds are ignored.
        if (beginTime + tween.onceDuration > Time.time)
            return;

        ClosePanel();
        if (m_gamePanel != null)
        {
            m_gamePanel.CallBackUpdateRank();
        }
    }
    public override void UpdatePanel(object parms)
    {
        UIArenaGameInfo.DanReward lowRankReward = UIArenaGameInfo.GetInfoById(arenaAgentNew.lastRankId.ToString());
        UIArenaGameInfo.DanReward highRankReward = UIArenaGameInfo.GetInfoById(arenaAgentNew.nowRankId.ToString());

        // If either rank id has no config entry, the sprites, tween and beginTime are left
        // unchanged.
        if (lowRankReward == null || highRankReward == null) return;
        
        UIHelper.SetUISpriteAtlas(left_low_rank_sprite, lowRankReward.sprId);
        UIHelper.SetUISpriteAtlas(right_high_rank_sprite, highRankReward.sprId);

        tween.ResetStop();
        beginTime = Time.time;
    }

    public override void OnOpenAniEnd()
    {
        tween.ResetPlay();
    }
}
