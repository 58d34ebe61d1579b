/*
 * Runs a battle level in which each defeated NPC can drop souls into the tower agent's counter,
 * and a boss refresh point is activated when that counter allows it. The flow is a chain of
 * callbacks. The scene's NPC-death hook calls OnNpcDead, AddSoul may call PlayActiveBoss, and the
 * boss UI effect then calls ActiveBossRefresh. OnFinishLoad must run first, because it fetches the
 * UI and installs the NPC-death hook. A player death or a win/loss verdict sends the result once,
 * after a 3-second delay.
 */
using UnityEngine;
using System.Collections;

public class LevelLogicSuoYaoTa : LevelLogicBattle
{
    public const string BossRefreshId = "jingling";

    private SceneLogic.Refresh m_bossRefresh;

    private UISuoYaoTaBattle m_battleUI;

    private bool m_hasSendResult;
    private bool isLoadDone;

    /// <summary>
    /// The refresh is looked up through LevelLogicManage's current logic rather than this object's
    /// own mRoom, and the hook replaces any earlier onNpcDead handler.
    /// </summary>
    private void InitBossRefresh()
    {
        m_bossRefresh = null;

        if (mRoom != null && mRoom.mSceneLogic != null)
        {
            m_bossRefresh = LevelLogicManage.instance.m_curlogic.mRoom.mSceneLogic.GetRefreshByID(BossRefreshId);
            mRoom.mSceneLogic.onNpcDead = OnNpcDead;
        }
    }

    private void OnNpcDead(BaseRole br, SceneLogic.Refresh r2)
    {
        // An NPC with a drop count of 0 gives no souls and shows no fly animation.
        int soulNum = SuoYaoTaConfig.GetRoleDropSoulNum(br.m_initPrototypeId);

        if (soulNum > 0)
        {
            // AddSoul receives PlayActiveBoss as a callback. realNum is the count it reports back,
            // which is what the animation shows, rather than the configured count.
            int realNum = NGUIManager.instance.suoYaoTaAgent.AddSoul(soulNum, PlayActiveBoss);

            if (m_battleUI == null)
            {
                m_battleUI = UIPanelBase.Get<UISuoYaoTaBattle>();
            }

            if (m_battleUI != null && br.transform != null)
            {
                // The last two arguments are random values in 0 to 360 and 0 to 0.5, so each
                // soul's fly animation varies.
                m_battleUI.PlaySoulFly(realNum, br.transform.position, Random.Range(0.0f, 360.0f), Random.Range(0.0f, 0.5f));
            }
        }
    }

    public void PlayActiveBoss()
    {
        // The battle state is checked because souls can arrive after a win or loss has already
        // changed the manager's state.
        if (LevelLogicManage.instance.IsBattleState())
        {
            if (m_battleUI == null)
            {
                m_battleUI = UIPanelBase.Get<UISuoYaoTaBattle>();
            }

            if (m_battleUI != null)
            {
                m_battleUI.PlayBossFx(ActiveBossRefresh);
            }
        }
    }

    private void ActiveBossRefresh()
    {
        // The state is checked again because the boss effect finishes later and the level may have
        // ended in the meantime. The boss only spawns when AddBossNum returns true.
        if (LevelLogicManage.instance.IsBattleState())
        {
            if (NGUIManager.instance.suoYaoTaAgent.AddBossNum())
            {
                if (mRoom != null && mRoom.mSceneLogic != null)
                {
                    m_bossRefresh = LevelLogicManage.instance.m_curlogic.mRoom.mSceneLogic.GetRefreshByID(BossRefreshId);

                    if (m_bossRefresh != null)
                    {
                        m_bossRefresh.Active(false);
                    }
                }
            }
        }
    }

    public override IEnumerator Load()
    {
        isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty, false);

        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        UISuoYaoTaBattle.Open();

        isLoadDone = true;
    }

    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    /// <summary>
    /// Returning false tells the caller not to preload resources for this level.
    /// </summary>
    public override bool IsNeedPreLoadResource()
    {
        return false;
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();
        // The flag is cleared here so that a new run of the level can send its result.
        m_hasSendResult = false;
        m_battleUI = UIPanelBase.Get<UISuoYaoTaBattle>();
        InitBossRefresh();

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);
        MainThread.instance.nguiManager.battleAgent.GLPanel.fujiang.SetGuaji(true);
    }

    /// <summary>
    /// This empty override means the base class update logic never runs in this level.
    /// </summary>
    public override void OnUpdate()
    {
        
    }

    public override void OnPlayerDead()
    {
        if (m_hasSendResult)
        {
            return;
        }

        m_hasSendResult = true;

        RoomRoot.instance.StartCoroutine(SendResult(false));
    }

    public override void OnWinLost(bool win)
    {
        if (m_hasSendResult)
        {
            return;
        }

        m_hasSendResult = true;

        RoomRoot.instance.StartCoroutine(SendResult(win));
    }

    /// <summary>
    /// The screen is masked and the game paused during the 3-second delay. A win sends the battle
    /// result, while a loss only marks the battle as ended.
    /// </summary>
    private IEnumerator SendResult(bool win)
    {
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        yield return new WaitForSeconds(3.0f);

        if (win)
        {
            NGUIManager.instance.suoYaoTaAgent.SendBattleResult();
        }
        else
        {
            NGUIManager.instance.suoYaoTaAgent.SetBattleEnd();
        }
    }
}
