/*
 * Holds the run state of the LittleDragon screens in a lazily created singleton. It also offers
 * static helpers that turn configured rewards and the current battle team into display data.
 * Reward lists start from UILittleDragonCfg: GetRewardData fetches the reward ids of one stage,
 * and GetRewardDataWithRewardIdList expands and merges them into per-item totals.
 * UILittleDragonPanel drives the sub-panels. UpdatePanel hides them all, shows the entry panel and
 * then passes itself to each sub-panel, and OptPanel switches from one sub-panel to another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UILittleDragonManager {
    private static UILittleDragonManager instance;

    public bool is_gold_add_buff = false;
    public bool is_gem_add_buff = false;
    public bool is_adding_buff_state = false;

    public int gem_add_buff_value = 0;
    public int gold_add_buff_value = 0;
    // 总的战斗次数
    public int max_fight_count;
    // 当前已经战斗次数
    public int current_fight_count;
    // 当前战斗难度
    public int current_difficulty = 0;
    public int current_fight_num_index;
    // 当前阶段
    public int current_stage_index = 1;
    // 阶段最大值 
    public int max_stage_count = 8;
    // 玩家战斗力
    public int my_dps;
    public float my_dps_rate;
    public int my_cost_time;
    public List<LittleDragonFightNum> fight_num_displays = new List<LittleDragonFightNum>();
    public List<LittleDragonRewardItemData> reward_item_datas = new List<LittleDragonRewardItemData>();
    // 玩家领主信息
    public LittleDragonOverSlaveInfosData[] my_battle_slaves = new LittleDragonOverSlaveInfosData[0];
    // 结算信息
    public LittleDragonOverStatusData[] status_datas = new LittleDragonOverStatusData[0];
    public bool m_IsAdd = false;
    public bool m_IsAddGem = false;
    public bool m_IsFight;
    public bool m_IsActivityTime;
    public int m_toFightTime;
    public int m_toFightMaxTime;
    public TimeStruck m_CronTimeBegin;
    public TimeStruck m_CronTimeEnd;

    /// <summary>
    /// Created on first access and reused afterwards; no locking is done.
    /// </summary>
    public static UILittleDragonManager Instance {
        get {
            if (instance == null) {
                instance = new UILittleDragonManager();
            }
            return instance;
        }
    }
    /// <summary>
    /// Returns the buff flags, difficulty, stage, scores and result arrays to their starting values
    /// with fresh collections. Fight counts, fight_num_displays, max_stage_count and the m_ fields
    /// keep their values.
    /// </summary>
    public void Reset() {
        this.is_gold_add_buff = false;
        this.is_gem_add_buff = false;
        this.is_adding_buff_state = false;
        this.gem_add_buff_value = 0;
        this.gold_add_buff_value = 0;
        this.current_difficulty = 0;
        this.current_stage_index = 1;
        this.my_dps = 0;
        this.my_cost_time = 0;
        this.reward_item_datas = new List<LittleDragonRewardItemData>();
        this.my_battle_slaves = new LittleDragonOverSlaveInfosData[0];
        this.status_datas = new LittleDragonOverStatusData[0];
    }

    /// <summary>
    /// Picks the first slot index for reward_item_count items laid out around the slot nearest the
    /// drag offset. The nearest slot is start_x - origin_x divided by the gap, rounded up only when
    /// the remainder exceeds half a gap. The range then grows one slot at a time, alternating front
    /// and back, and grows on the other side once it reaches 0 or max_pos_index.
    /// </summary>
    public static int RewardItemMoveToTargetPosIndex(int start_x, int origin_x, int reward_item_gap, int reward_item_count, int max_pos_index = 12) {
        LittleDragonRewardItemMoveTargetPosIndex pos_index = new LittleDragonRewardItemMoveTargetPosIndex();
        int temp_move_x = start_x - origin_x;
        float half_reward_item_gap = reward_item_gap * 0.5f;
        // Integer division truncates, so 250 over a gap of 100 gives 2 with a remainder of 50.
        // Since 50 is not above half the gap, the middle slot stays 2.
        int integer = temp_move_x / reward_item_gap;
        float decimal_pos = temp_move_x - integer * reward_item_gap;
        pos_index.middle_pos_index = decimal_pos > half_reward_item_gap ? integer + 1 : integer;
        int direction = 0; // % direction 0=middle,1=forward,2,behind;
        // Trace for middle slot 2 and three items: step 1 sets forward and behind to 2, step 2
        // moves forward to 1, and step 3 moves behind to 3, so the method returns 1. A count of
        // zero or less skips the loop and returns int.MinValue.
        for (int i = 0; i < reward_item_count; i++) {
            if (direction == 0) {
                pos_index.forward_pos_index = pos_index.middle_pos_index;
                pos_index.behind_pos_index = pos_index.middle_pos_index;
                direction = 1;
            } else if (direction == 1) {
                direction = 2;
                if (pos_index.forward_pos_index == 0) {
                    pos_index.behind_pos_index++;
                    // Clamped to max_pos_index, with an error log, when the items do not fit
                    // behind.
                    if (pos_index.behind_pos_index > max_pos_index) {
                        pos_index.behind_pos_index = max_pos_index;
                        Debuger.LogError("奖励项不要超过:" + pos_index.behind_pos_index);
                    }
                } else {
                    pos_index.forward_pos_index--;
                }
            } else if (direction == 2) {
                direction = 1;
                if (pos_index.behind_pos_index == max_pos_index) {
                    pos_index.forward_pos_index--;
                    // Clamped at 0, so once both ends are full the range stops growing.
                    if (pos_index.forward_pos_index < 0) {
                        pos_index.forward_pos_index = 0;
                    }
                } else {
                    pos_index.behind_pos_index++;
                }
            }
        }
        return pos_index.forward_pos_index;
    }

    /// <summary>
    /// Rewards of exactly one stage, merged by item.
    /// </summary>
    public static List<LittleDragonRewardItemData> GetRewardData(int diff, int stage) {
        var item_list = UILittleDragonCfg.GetReward(diff, stage);
        return UILittleDragonManager.GetRewardDataWithRewardIdList(item_list);
    }
    /// <summary>
    /// Expands every reward id through RewardData and merges entries that share an itemId by
    /// summing their counts. For example, one reward with item A x2 and another with A x3 yield a
    /// single A x5. A null list returns null, and an empty list returns an empty list.
    /// </summary>
    public static List<LittleDragonRewardItemData> GetRewardDataWithRewardIdList(List<string> reward_list) {
        if (reward_list == null) { return null; }
        List<LittleDragonRewardItemData> reward_item_list = null;
        LittleDragonRewardItemData temp_reward = null;
        string reward_id;
        RewardData.Reward item_reward_s;
        RewardData.ItemData reward_item;
        Dictionary<string, LittleDragonRewardItemData> temp_list = new Dictionary<string, LittleDragonRewardItemData>();
        for (int i = 0, len = reward_list.Count; i < len; i++) {
            reward_id = reward_list[i];
            item_reward_s = RewardData.GetRewardAutoFillByID(reward_id);
            for (int j = 0, len_2 = item_reward_s.itemsList.Count; j < len_2; j++) {
                reward_item = item_reward_s.itemsList[j];
                if (reward_item == null) { Debuger.LogError("RewardData.ItemData reward_item = null;"); }
                if (temp_list.ContainsKey(reward_item.itemId)) {
                    LittleDragonRewardItemData find_temp_reward = null;
                    temp_list.TryGetValue(reward_item.itemId, out find_temp_reward);
                    if (find_temp_reward != null) {
                        find_temp_reward.item_num += reward_item.itemCnt;
                    } else { Debuger.LogError("LittleDragonRewardItemData temp_reward = null;"); }
                } else {
                    temp_reward = new LittleDragonRewardItemData(reward_item.itemId, reward_item.itemCnt);
                    temp_list.Add(temp_reward.item_id, temp_reward);
                }
            }
        }
        reward_item_list = new List<LittleDragonRewardItemData>(temp_list.Values);
        return reward_item_list;
    }

    /// <summary>
    /// Builds one entry per role in the battle player's team, holding its icon and recorded attack
    /// value. It then sets each hero_fight_rate to that value divided by the team's highest value.
    /// The strongest hero gets 1, and a hero with 100 beside a best of 200 gets 0.5.
    /// </summary>
    public static LittleDragonOverSlaveInfosData[] GetCurrentMyHeroFightData() {
        // 当前英雄信息
        Role role = MainThread.instance.roleManager.battlePlayer;
        RoleBattleTeam team = role.m_battleTeam;
        var roles = team.battleLogic.GetRoles();
        BaseRole baseRole = null;
        int len = roles.Count;
        LittleDragonOverSlaveInfosData[] slaveInfos = new LittleDragonOverSlaveInfosData[len];
        LittleDragonOverSlaveInfosData slaveInfo = null;
        int max_num = int.MinValue;
        for (int i = 0; i < len; i++) {
            baseRole = roles[i];
            slaveInfo = new LittleDragonOverSlaveInfosData();
            slaveInfo.hero_icon_name = baseRole.prototype.icon;
            slaveInfo.hero_fight_value = baseRole.m_battleRecord.GetValue(RoleBattlerRecord.Record.AttackValue);
            if (max_num < slaveInfo.hero_fight_value) {
                max_num = slaveInfo.hero_fight_value;
            }
            slaveInfos[i] = slaveInfo;
        }
        for (int i = 0; i < len; i++) {
            slaveInfo = slaveInfos[i];
            slaveInfo.hero_fight_rate = (float)slaveInfo.hero_fight_value / max_num;
        }
        return slaveInfos;
    }

}
public class LittleDragonFightNum {
    public bool is_actived;
    public float min_value;
    public float max_value;
    public string dps_text;
}
public class LittleDragonRewardItemMoveTargetPosIndex {
    /// <summary>
    /// Starting values only; RewardItemMoveToTargetPosIndex overwrites forward and behind on its
    /// first loop step.
    /// </summary>
    public int forward_pos_index = int.MinValue;
    public int middle_pos_index = -1;
    public int behind_pos_index = int.MaxValue;
}
public class UILittleDragonPanel : UIPanelBase {
    public LittleDragonEntryPanel entry_panel;
    public LittleDragonRankPanel rank_panel;
    public LittleDragonRulePanel rule_panel;
    public LittleDragonAddBuffPanel add_buff_panel;
    public LittleDragonAddGemPanel add_gem_panel;
    public UIDrugBuffHit m_buff_hit;
    public UILittleDragonAgent littleDragonAgent;
    /// <summary>
    /// Hides every sub-panel and the buff hint, so only the panel shown next is visible.
    /// </summary>
    private void InitDefault() {
        entry_panel.gameObject.SetActive(false);
        add_buff_panel.gameObject.SetActive(false);
        add_gem_panel.gameObject.SetActive(false);
        rank_panel.gameObject.SetActive(false);
        rule_panel.gameObject.SetActive(false);
        m_buff_hit.gameObject.SetActive(false);
    }
    private void StartMainPanel() {
        entry_panel.gameObject.SetActive(true);
        // Refreshes the entry panel's buff display, heroes and button state before StartPanelDeal
        // passes this panel to the sub-panels.
        entry_panel.RefreshAddBuff();
        entry_panel.SetUpMyHeros();
        entry_panel.SetBtnState();
        StartPanelDeal();
    }
    protected override void InitImp(MainThread thread, object parms) {
        isCanActiveLast = false;
        mainThread = thread;
    }
    /// <summary>
    /// Runs on each update. It binds the agent from the NGUI manager and gives it this panel before
    /// the sub-panels are hidden and the entry panel is shown.
    /// </summary>
    public override void UpdatePanel(object parms) {
        this.littleDragonAgent = mainThread.nguiManager.littleDragonAgent;
        this.littleDragonAgent.InitPanel(this);
        InitDefault();
        StartMainPanel();
    }

    protected override void OnDispose() {
        mainThread = null;
    }

    /// <summary>
    /// Hides the panel being left, except the entry panel, which stays active, then shows the
    /// target. Only the entry, rank and add-gem targets are refreshed before being shown.
    /// </summary>
    public void OptPanel(LittleDragonOptPanelType from_panel, LittleDragonOptPanelType to_panel = LittleDragonOptPanelType.EntryPanel) {
        switch (from_panel) {
            case LittleDragonOptPanelType.EntryPanel:
                break;
            case LittleDragonOptPanelType.RankPanel:
                rank_panel.gameObject.SetActive(false);
                break;
            case LittleDragonOptPanelType.RulePanel:
                rule_panel.gameObject.SetActive(false);
                break;
            case LittleDragonOptPanelType.AddBuffPanel:
                add_buff_panel.gameObject.SetActive(false);
                break;
            case LittleDragonOptPanelType.AddGemPanel:
                add_gem_panel.gameObject.SetActive(false);
                break;
        }
        switch (to_panel) {
            case LittleDragonOptPanelType.EntryPanel:
                entry_panel.RefreshAddBuff();
                entry_panel.SetBtnState();
                entry_panel.gameObject.SetActive(true);
                break;
            case LittleDragonOptPanelType.RankPanel:
                rank_panel.Init();
                rank_panel.gameObject.SetActive(true);
                break;
            case LittleDragonOptPanelType.RulePanel:
                rule_panel.gameObject.SetActive(true);
                break;
            case LittleDragonOptPanelType.AddBuffPanel:
                add_buff_panel.gameObject.SetActive(true);
                break;
            case LittleDragonOptPanelType.AddGemPanel:
                add_gem_panel.UpdateLable();
                add_gem_panel.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Coroutine that hides the buff panel at once. After 2 seconds of scaled game time it hides
    /// the buff hint, passes this panel to the sub-panels again, hides the entry panel and shows
    /// the buff panel.
    /// </summary>
    IEnumerator ShowPanelAddBuff() {
        add_buff_panel.gameObject.SetActive(false);
        yield return new WaitForSeconds(2);
        m_buff_hit.gameObject.SetActive(false);
        StartPanelDeal();
        entry_panel.gameObject.SetActive(false);
        add_buff_panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Passes this panel to every sub-panel and to the buff hint through SetUp. It runs after the
    /// entry refresh when opening, and again from ShowPanelAddBuff.
    /// </summary>
    private void StartPanelDeal() {
        add_buff_panel.SetUp(this);
        entry_panel.SetUp(this);
        rank_panel.SetUp(this);
        rule_panel.SetUp(this);
        m_buff_hit.SetUp(this);
        add_gem_panel.SetUp(this);
    }
}
