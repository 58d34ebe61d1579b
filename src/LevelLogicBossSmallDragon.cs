/*
 * Runs a timed boss damage challenge that records damage and elapsed time and reports them after a
 * delay. OnFinishLoad resets each stage display flag, hides some panel parts, opens the total hit
 * counter, and applies a multiplier built from the gold and gem buff values. OnUpdate feeds the
 * boss hp ratio into the stage display and ends the fight on timeout. Timeout, death and any
 * outside OnWinLost call all go through OnWinLost, where has_send_socket_msg lets only the first
 * one build and send the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 啄木鸟第4个技能大招
/// </summary>
public class LevelLogicBossSmallDragon : LevelLogicBossBase
{
    private bool isLoadDone = false;
    /// <summary>
    /// Set by OnPlayerDead before it calls OnWinLost, so the reported state is 0 after death and 1
    /// otherwise.
    /// </summary>
    private bool is_player_deaded = false;
    private bool is_display_time_over = false;
    private bool has_send_socket_msg = false;
    private UIGameLevelPanel levelPanel;

    public LevelLogicBossSmallDragon()
        : base()
    {
    }

    /// <summary>
    /// 加载关卡信息
    /// </summary>
    /// <returns></returns>
    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty);

        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }
        isLoadDone = true;
    }

    public override void OnWinLost(bool win)
    {
        if (!has_send_socket_msg)
        {
            has_send_socket_msg = true;

            BattleTotalHP battle_total_hp = BossTotalHP();
            // Damage is maximum minus current boss hp, summed over the boss roles. When the boss
            // hp total is zero, the remaining rate is taken as 1.
            int damage = battle_total_hp.total_max_hp - battle_total_hp.total_current_hp;
            float bloodRate = 0f;
            if (battle_total_hp.total_max_hp == 0)
                bloodRate = 1.0f;
            else
                bloodRate = (float)battle_total_hp.total_current_hp / (float)battle_total_hp.total_max_hp;

            if (win)
            {
                // A win always reports 0 remaining blood, whatever the hp sums say.
                bloodRate = 0f;
                MainThread.instance.nguiManager.battleAgent.SetXiaoLongBattleTip(UILittleDragonBattleTips.TipsType.Win);
            }
			
			int costTime = (int)mRoom.mSceneLogic.timePass;
            UILittleDragonManager.Instance.my_dps = damage;
            UILittleDragonManager.Instance.my_cost_time = costTime; 

            string heros = string.Empty;

            List<RoleData> lists = new List<RoleData>();
            for (int i = 0; i < GameData.instance.summoner.GetBattleRoleCnt(); ++i)
            {
                lists.Add(GameData.instance.summoner.GetBattleRoleDataByID(i));//卡牌信息
            }

            int count = 0;
            // Builds "id,capacity" pairs joined by "|", so two roles give a string like
            // "r1,1200|r2,950" with their own ids.
            foreach (RoleData data in lists)
            {
                if (count == 0)
                    heros += data.m_rolePrototype.id + "," + data.m_attriAgent.GetRoleCapacity();
                else
                    heros += "|" + data.m_rolePrototype.id + "," + data.m_attriAgent.GetRoleCapacity();
                count++;
            }

            int state = 0;
            if (is_player_deaded)
            {
                state = 0;
            }
            else
            {
                state = 1;
            }
            RoomRoot.instance.StartCoroutine(CoSendOver(damage,bloodRate,costTime,heros,state));
        }
    }
   
    private System.Collections.IEnumerator CoSendOver(int damage, float bloodRate, int costTime, string heroInfo, int State)
    {
        // The send is delayed 3 seconds on RoomRoot's coroutine runner.
        yield return new WaitForSeconds(3f);
		
        MainThread.instance.nguiManager.littleDragonAgent.OnSendOverStatus(damage, bloodRate, costTime, heroInfo, State);
    }

    /// <summary>
    /// 判断初始化是否完毕
    /// </summary>
    /// <returns></returns>
    public override bool IsLoadFinish()
    {
        //Has load all
        return isLoadDone;
    }

    /// <summary>
    /// 初始化关卡信息完毕,此时场景中的英雄己经创建完成
    /// </summary>
    /// <returns></returns>
    public override void OnFinishLoad()
    {
        //设置关卡
        base.OnFinishLoad();
        SetTimeData();
        // Init time

        foreach(KeyValuePair<int, LittleDragonStageCfgData> kv in UILittleDragonCfg.stage_datas)
        {
            kv.Value.is_display = false;
 
        }

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        levelPanel = MainThread.instance.nguiManager.GetPanel("game_level") as UIGameLevelPanel;
        levelPanel.jindu.gameObject.SetActive(false);
        levelPanel.fujiang.comboParent.SetActive(false);
        MainThread.instance.nguiManager.battleAgent.OpenBossTotalHitNum();
     
        Role me = MainThread.instance.roleManager.battlePlayer;
        int add_buff_value = UILittleDragonManager.Instance.gold_add_buff_value + UILittleDragonManager.Instance.gem_add_buff_value;
        // The gold and gem buff values are added together and applied as one multiplier to the
        // player's team.
        me.m_battleTeam.AddBattleAttributeMul(add_buff_value);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        BattleTotalHP battle_total_hp = BossTotalHP();
        float cur_status = battle_total_hp.total_current_hp / (battle_total_hp.total_max_hp * 1f);

        LittleDragonStageCfgData show_data = UILittleDragonCfg.InLittleDragonBattleDisplayDamage(cur_status);
        if (show_data != null)
        {
            // show_rate is the damage share for the matched stage, and the values 0 and 1 are not
            // shown. Example: max_status 0.7 gives 0.3.
            float show_rate = 1 - show_data.max_status;
            if (show_rate != 1 && show_rate != 0)
            {
                MainThread.instance.nguiManager.battleAgent.SetBossHitRateData(show_rate);
            }
        }

        // is_display_time_over lets the timeout branch run only once, and it reports a loss
        // through OnWinLost.
        if (GetTimeLeft() <= float.Epsilon && !is_display_time_over)
        {
            is_display_time_over = true;

            SndManage.PlayGameEventSnd(SndManage.GameEventSndType.battle_win);
            OnWinLost(false);
            MainThread.instance.nguiManager.battleAgent.SetXiaoLongBattleTip(UILittleDragonBattleTips.TipsType.TimeOut);        
        }

    }

    public override void OnPlayerDead()
    {
        is_player_deaded = true;
        SndManage.PlayGameEventSnd(SndManage.GameEventSndType.battle_lose);
        OnWinLost(false);
        MainThread.instance.nguiManager.battleAgent.SetXiaoLongBattleTip(UILittleDragonBattleTips.TipsType.Die);

    }
}
