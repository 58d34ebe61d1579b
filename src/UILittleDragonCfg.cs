/*
 * Loads the FlyDragon CSV tables into static dictionaries and answers lookups on them. Init must
 * run before any getter. It clears every dictionary, then fills difficulties, stage rewards,
 * stages, rank rewards and key/value settings in that order, reading each row's columns from left
 * to right. While loading stages it also writes the stage count and the percent-damage display
 * entries into UILittleDragonManager.Instance. The getters filter the loaded rows by difficulty,
 * stage and rank. The stage lookup marks each entry it returns, so a stage is reported only once
 * per load.
 */
using System.Collections.Generic;
public class UILittleDragonCfg {
    public static string kgold_buff_cost = "FlyDragon:buffCostGold";
    public static string kgem_buff_cost = "FlyDragon:buffCostStone";
    public static string kgold_buff_max_add = "FlyDragon:buffEffectGold";
    public static string kgem_buff_max_add = "FlyDragon:buffEffectStone";
    public static Dictionary<int, LittleDragonDiffCfgData> diff_datas = new Dictionary<int, LittleDragonDiffCfgData>();
    public static Dictionary<int, LittleDragonRewardCfgData> reward_datas = new Dictionary<int, LittleDragonRewardCfgData>();
    public static Dictionary<int, LittleDragonStageCfgData> stage_datas = new Dictionary<int, LittleDragonStageCfgData>();
    public static Dictionary<int, LittleDragonRankRewardCfgData> rankReward_datas = new Dictionary<int, LittleDragonRankRewardCfgData>();
    public static Dictionary<string, string> add_buffs = new Dictionary<string, string>();
    /// <summary>
    /// Each table is read with a column cursor y that is incremented after every read, so the field
    /// order here must match the CSV column order. Clearing first lets Init be called again to
    /// rebuild. A duplicate id in any file makes Dictionary.Add throw, and the tables after it stay
    /// unloaded.
    /// </summary>
    public static void Init() {
        diff_datas.Clear();
        reward_datas.Clear();
        stage_datas.Clear();
        rankReward_datas.Clear();
        add_buffs.Clear();
        Csv.CsvReader csvreader = new Csv.CsvReader();
        csvreader.LoadURL("Data/Config/FlyDragonDiff.csv", ',', false, true);
        LittleDragonDiffCfgData temp = null;
        int y_count_diff = csvreader.getYCount();
        for (int i = 0; i < y_count_diff; ++i) {
            int y = 0;
            int diff_id = csvreader.getInt(i, y++, -1);
            // Rows whose first column yields the -1 default are skipped, so only rows with a
            // usable id enter diff_datas.
            if (diff_id == -1) {
                continue;
            }
            temp = new LittleDragonDiffCfgData();
            temp.diff_id = diff_id;
            temp.min_lvl = csvreader.getInt(i, y++, 0);
            temp.max_lvl = csvreader.getInt(i, y++, 0);
            temp.scene_id = csvreader.getStr(i, y++);

            // Range label for display, e.g. min_lvl 10 and max_lvl 20 give "10-20".
            temp.section_lvl = temp.min_lvl + "-" + temp.max_lvl;
            diff_datas.Add(temp.diff_id, temp);
        }
        Csv.CsvReader csvreader_reward = new Csv.CsvReader();
        csvreader_reward.LoadURL("Data/Config/FlyDragonReward.csv", ',', false, true);
        LittleDragonRewardCfgData temp_reward = null;
        y_count_diff = csvreader_reward.getYCount();
        for (int i = 0; i < y_count_diff; ++i) {
            temp_reward = new LittleDragonRewardCfgData();
            int y = 0;
            temp_reward.id = csvreader_reward.getInt(i, y++, 0);
            temp_reward.diff_id = csvreader_reward.getInt(i, y++, 0);
            temp_reward.stage_id = csvreader_reward.getInt(i, y++, 0);
            temp_reward.reward_id = csvreader_reward.getStr(i, y++);
            reward_datas.Add(temp_reward.id, temp_reward);
        }
        Csv.CsvReader csvreader_stage = new Csv.CsvReader();
        csvreader_stage.LoadURL("Data/Config/FlyDragonStage.csv", ',', false, true);
        LittleDragonStageCfgData temp_stage = null;
        y_count_diff = csvreader_stage.getYCount();
        // Every stage row counts, so the manager's stage limit equals the stage file's row count.
        UILittleDragonManager.Instance.max_stage_count = y_count_diff;
        for (int i = 0; i < y_count_diff; ++i) {
            temp_stage = new LittleDragonStageCfgData();
            int y = 0;
            temp_stage.stage_id = csvreader_stage.getInt(i, y++, 0);
            int type = csvreader_stage.getInt(i, y++, -1);
            // A missing type column reads as -1, which matches neither enum member, so such a
            // stage gets no statusDes.
            temp_stage.type = (LittleDragonStageCfgData.Type)type;
            temp_stage.min_status = csvreader_stage.getFloat(i, y++, 0f);
            temp_stage.max_status = csvreader_stage.getFloat(i, y++, 0f);
            stage_datas.Add(temp_stage.stage_id, temp_stage);
            if (temp_stage.type == LittleDragonStageCfgData.Type.Percent) {
                // Describes the stage by 1 minus its upper bound, e.g. max_status 0.5 gives
                // (1-0.5)*100, shown as "50%".
                temp_stage.statusDes = (1f - temp_stage.max_status) * 100f + "%";
                LittleDragonFightNum temp_num = new LittleDragonFightNum();
                temp_num.min_value = temp_stage.min_status;
                temp_num.max_value = temp_stage.max_status;
                // The cast truncates: min_value 0.25 gives (1-0.25)*100 = 75, shown as "75%". When
                // min_value equals float.Epsilon, the upper bound is used instead.
                int percent = (int)((1f - temp_num.min_value) * 100);
                if (temp_num.min_value == float.Epsilon) {
                    percent = (int)((1f - temp_num.max_value) * 100);
                }
                temp_num.dps_text = string.Format("{0}%", percent);
                UILittleDragonManager.Instance.fight_num_displays.Add(temp_num);
            } else if (temp_stage.type == LittleDragonStageCfgData.Type.Second) {
                // Only stages that start at zero get a time label, built from max_status; all
                // others get an empty one.
                if (temp_stage.min_status == 0) {
                    temp_stage.statusDes = StrUtil.GetStr("{0}s内", temp_stage.max_status);
                } else {
                    temp_stage.statusDes = string.Empty;
                }
            }

        }
        Csv.CsvReader csvreader_rank_reward = new Csv.CsvReader();
        csvreader_rank_reward.LoadURL("Data/Config/FlyDragonRankReward.csv", ',', false, true);
        LittleDragonRankRewardCfgData temp_rank_reward = null;
        y_count_diff = csvreader_rank_reward.getYCount();
        for (int i = 0; i < y_count_diff; ++i) {
            int y = 0;
            temp_rank_reward = new LittleDragonRankRewardCfgData();
            temp_rank_reward.id = csvreader_rank_reward.getInt(i, y++, 0);
            temp_rank_reward.difficulty = csvreader_rank_reward.getInt(i, y++, 0);
            temp_rank_reward.rank_min = csvreader_rank_reward.getInt(i, y++, 0);
            temp_rank_reward.rank_max = csvreader_rank_reward.getInt(i, y++, 0);
            temp_rank_reward.rewardId = csvreader_rank_reward.getStr(i, y++);
            // A single-rank bracket shows one number, e.g. "3", while ranks 4 to 10 show "4-10".
            if (temp_rank_reward.rank_max != temp_rank_reward.rank_min) {
                temp_rank_reward.rankDes = temp_rank_reward.rank_min + "-" + temp_rank_reward.rank_max;
            } else {
                temp_rank_reward.rankDes = temp_rank_reward.rank_max.ToString();
            }
            rankReward_datas.Add(temp_rank_reward.id, temp_rank_reward);
        }
        Csv.CsvReader csvreader_add_buff = new Csv.CsvReader();
        csvreader_add_buff.LoadURL("Data/Config/FlyDragonConfig.csv", ',', false, true);
        int y_count_add_buff = csvreader_add_buff.getYCount();
        for (int i = 0; i < y_count_add_buff; ++i) {
            // Columns 0 and 1 are skipped. Column 2 is the key and column 3 the value, and both
            // stay text until GetAddBuffValue parses them.
            int y = 2;
            var key = csvreader_add_buff.getStr(i, y++);
            var value = csvreader_add_buff.getStr(i, y++);
            add_buffs.Add(key, value);
        }
    }
    /// <summary>
    /// Returns null and logs an error when the id was not loaded.
    /// </summary>
    public static LittleDragonDiffCfgData GetDiff(int diffId) {
        LittleDragonDiffCfgData cfg = null;
        if (!diff_datas.TryGetValue(diffId, out cfg)) {
            Debuger.LogError("没有难度ID：" + diffId + "的小龙排行榜数据");
        }
        return cfg;
    }
    /// <summary>
    /// Yields 0 when the key is absent or its text does not parse as a float.
    /// </summary>
    public static float GetAddBuffValue(string key) {
        string str = null;
        float f = 0;
        if (add_buffs.TryGetValue(key, out str)) {
            float.TryParse(str, out f);
        }
        return f;
    }
    /// <summary>
    /// Collects the reward ids of the given difficulty for every stage up to and including stage.
    /// For example, stage 3 returns those of stages 1, 2 and 3; GetReward below matches one stage
    /// only.
    /// </summary>
    public static List<string> GetRewardItmeWithStage(int diff, int stage) {
        List<string> reward_item_list = new List<string>();
        foreach (var item in reward_datas.Values) {
            if (item.diff_id == diff && item.stage_id <= stage) {
                reward_item_list.Add(item.reward_id);
            }
        }
        return reward_item_list;
    }

    public static List<string> GetReward(int diff, int stage) {
        List<string> reward_item_list = new List<string>();
        foreach (var item in UILittleDragonCfg.reward_datas.Values) {
            if (item.diff_id == diff && item.stage_id == stage) {
                reward_item_list.Add(item.reward_id);
            }
        }
        return reward_item_list;
    }
    /// <summary>
    /// Returns the first percent-type stage, in dictionary iteration order, whose [min_status,
    /// max_status] range contains current_hp_rate and which has not been returned before. It sets
    /// is_display, so a later call with a rate in the same range returns null. Init builds new
    /// stage objects, which clears these flags.
    /// </summary>
    public static LittleDragonStageCfgData InLittleDragonBattleDisplayDamage(float current_hp_rate) {
        LittleDragonStageCfgData stage_cfg_data = null;
        foreach (var data in stage_datas.Values) {
            if (data.type == LittleDragonStageCfgData.Type.Percent && !data.is_display && data.min_status <= current_hp_rate && data.max_status >= current_hp_rate) {
                data.is_display = true;
                stage_cfg_data = data;
                break;
            }
        }
        return stage_cfg_data;
    }
    /// <summary>
    /// Linear scan for the bracket whose inclusive rank range holds rank at the given difficulty;
    /// e.g. rank 5 matches a 4-10 row. Returns null when no bracket matches.
    /// </summary>
    public static LittleDragonRankRewardCfgData GetLittleDragonRank(int rank, int difficult) {
        foreach (var item in UILittleDragonCfg.rankReward_datas) {
            if (rank >= item.Value.rank_min && rank <= item.Value.rank_max && difficult == item.Value.difficulty) {
                return item.Value;
            }
        }
        return null;
    }
}
public class LittleDragonDiffCfgData {
    public int diff_id;
    public int min_lvl;
    public int max_lvl;
    public string scene_id;
    public string section_lvl;
}
public class LittleDragonRewardCfgData {
    public int id;
    public int diff_id;
    public int stage_id;
    public string reward_id;
}
public class LittleDragonStageCfgData {
    public enum Type {
        Second = 0,
        Percent = 1,
    }
    public int stage_id;
    public Type type;
    public float min_status;
    public float max_status;
    public int damage_info;
    public bool is_display;
    public string statusDes;
}
public class LittleDragonRankRewardCfgData {
    public int id;
    public int difficulty;
    public int rank_min;
    public int rank_max;
    public string rewardId;
    public string rankDes;
}
