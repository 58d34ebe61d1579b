/*
 * Loads the rule-text rows from a CSV into a dictionary keyed by row number. Before each run of
 * stage-reward or rank rows that belongs to a new difficulty, it inserts a level-range heading
 * row. It reads UILittleDragonCfg's reward, rank and difficulty tables, so UILittleDragonCfg.Init
 * has to run first.
 */
using System.Collections.Generic;
public class UILittleDragonRuleConfigLoad {
    public static Dictionary<int, UILittleDragonRuleConfig> littleDragonRuleConfigDic = new Dictionary<int, UILittleDragonRuleConfig>();
    public static void Init() {
        littleDragonRuleConfigDic.Clear();
        Csv.CsvReader csvreader = new Csv.CsvReader();
        csvreader.LoadURL("Data/Config/FlyDragonRule.csv", ',', false, true);
        int y_count = csvreader.getYCount();
        // Tracks the difficulty of the last typed row. NormalText rows leave it unchanged, so a
        // heading is added only when the difficulty differs from the previous typed row.
        int difficult = -1;
        for (int i = 0; i < y_count; ++i) {
            int y = 0;
            UILittleDragonRuleConfig temp = new UILittleDragonRuleConfig();
            temp.row = csvreader.getInt(i, y++, 0);
            temp.textType = (UILittleDragonRuleConfig.TextType)csvreader.getInt(i, y++, 0);
            temp.content = csvreader.getStr(i, y++);
            //插入章节数据
            if (temp.textType != UILittleDragonRuleConfig.TextType.NormalText) {


                int id = -1;
                if (int.TryParse(temp.content, out id)) {
                    int section = -1;
                    if (temp.textType == UILittleDragonRuleConfig.TextType.FinishGuanQiaText) {
                        section = UILittleDragonCfg.reward_datas[id].diff_id;
                    } else if (temp.textType == UILittleDragonRuleConfig.TextType.RankText) {
                        section = UILittleDragonCfg.rankReward_datas[id].difficulty;
                    }
                    if (difficult != section) {
                        difficult = section;
                        UILittleDragonRuleConfig sectionConfig = new UILittleDragonRuleConfig();
                        // The heading is keyed by the negated row number, e.g. row 5 gets -5, so
                        // it does not collide with the positive row keys.
                        sectionConfig.row = -1 * temp.row;
                        sectionConfig.textType = UILittleDragonRuleConfig.TextType.NormalText;
                        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN) {
                            sectionConfig.content = "[ffffff]" + StrUtil.GetStr("级:") + UILittleDragonCfg.diff_datas[difficult].section_lvl;
                        } else {
                            sectionConfig.content = "[ffffff]" + UILittleDragonCfg.diff_datas[difficult].section_lvl + StrUtil.GetStr("级:");
                        }
                        sectionConfig.remarks = string.Empty;
                        littleDragonRuleConfigDic.Add(sectionConfig.row, sectionConfig);
                    }
                }
            }
            // Column 3 is read after the heading step, which does not move y.
            temp.remarks = csvreader.getStr(i, y++);
            littleDragonRuleConfigDic.Add(temp.row, temp);
        }
    }
}
public class UILittleDragonRuleConfig {
    public enum TextType {
        NormalText = 1,
        FinishGuanQiaText = 2,
        RankText = 3,
    }
    public int row;
    public TextType textType;
    public string content;
    public string remarks;
}
