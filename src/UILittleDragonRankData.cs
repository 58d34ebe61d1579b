/*
 * Fills the rank list rows, the player's own rank summary, the lineup tip and the rule reward rows
 * from server JSON and from the tables loaded by UILittleDragonCfg. Each row looks up its reward
 * bracket by rank and difficulty and resolves the bracket's reward id through RewardData. It shows
 * the resulting items on a fixed set of icons and hides the icons left over. A rank row keeps the
 * name, buff rates and hero lineup it was given, so its button can open UILittleDragonRankTips
 * with them. The tip then parses the lineup text into hero icons and fight values.
 */
using System.Collections.Generic;
using UnityEngine;
public class LittleDragonRankNetMessage :Singleton<LittleDragonRankNetMessage>  {   

}
public class UILittleDragonMyselfRankData : MonoBehaviour {
    /// <summary>
    /// 排名
    /// </summary>
    public GameObject rankObj;
    /// <summary>
    /// 没有排名
    /// </summary>
    public GameObject noRankObj;
    /// <summary>
    /// 排名
    /// </summary>
    public UILabel rankDes_rank;
    /// <summary>
    /// 描述信息
    /// </summary>
    public UILabel rankDes_des;
    /// <summary>
    /// 奖励图标
    /// </summary>
    public UIItemIcon[] itemIcon;
    /// <summary>
    /// Shows the rank block only when the JSON has a rank and that rank falls in a configured
    /// bracket for its difficulty; otherwise the no-rank block is shown. The difficulty must be a
    /// key of diff_datas, because the level range is read through the indexer.
    /// </summary>
    public void Init(JSONObject json) {
        if (json.has("rank")) {
            int difficulty = json.getInt("difficulty");
            int rank = json.getInt("rank");
            LittleDragonRankRewardCfgData rankReward = UILittleDragonCfg.GetLittleDragonRank(rank, difficulty);
            if (rankReward != null) {
                noRankObj.SetActive(false);                
                rankObj.SetActive(true);
                rankDes_rank.text = StrUtil.GetStr("你目前的排名是[f8e9bb]{0}[ffffff]级段的第{1}名", UILittleDragonCfg.diff_datas[difficulty].section_lvl, rank);
                rankDes_des.text = StrUtil.GetStr("保持当前排名({0}),可获取的奖励为:", rankReward.rankDes);
                var list = RewardData.GetRewardAutoFillByID(rankReward.rewardId).itemsList;
                int i = 0;
                // Items beyond the icon count are skipped but still counted. With 5 items and 3
                // icons, all three icons are filled and none hidden; with 2 items and 3 icons, the
                // third icon is hidden.
                foreach (var reward in list) {
                    if (i < itemIcon.Length) {
                        itemIcon[i].Init(reward.itemId, reward.itemCnt, false, false, ItemTipsType.ItemSmallTips);
                        itemIcon[i].gameObject.SetActive(true);
                    }
                    i++;
                }
                for (int j = i; j < itemIcon.Length; j++) {
                    itemIcon[j].gameObject.SetActive(false);
                }
            } else {
                rankObj.SetActive(false);
                noRankObj.SetActive(true);
            }
        } else {
            rankObj.SetActive(false);
            noRankObj.SetActive(true);
        }
    }
}

public class UILittleDragonRankData : MonoBehaviour {
    /// <summary>
    /// 总排名
    /// </summary>
    public UIItemEx rankEx;
    /// <summary>
    /// 前三名
    /// </summary>
    public UIItemEx spriteRankEx;
    /// <summary>
    /// 排名数目
    /// </summary>
    public UILabel rankLabel;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public UILabel playerName;
    /// <summary>
    /// 排名所用的数据
    /// </summary>
    public UILabel costTime;
    /// <summary>
    /// 奖励图标
    /// </summary>
    public UIItemIcon[] itemIcon;
    /// <summary>
    /// 击杀的状态
    /// </summary>
    public UIItemEx gradeStateEx;
    /// <summary>
    /// 获取玩家信息
    /// </summary>
    public UIButton getPlayerDataTips;
    /// <summary>
    /// 获取玩家信息的TIps
    /// </summary>
    public UILittleDragonRankTips playerRankTips;
    /// <summary>
    /// 这个玩家名字
    /// </summary>
    private string nowPlayerName;
    /// <summary>
    /// 金币加成
    /// </summary>
    private float nowGoldRate;
    /// <summary>
    /// 钻石加成
    /// </summary>
    private float nowStoneRate;
    /// <summary>
    /// 英雄阵容信息
    /// </summary>
    private string nowHeroInfo;

    /// <summary>
    /// Reads rank, name, bossDead, difficulty, goldRate, stoneRate and heroInfo from the JSON, plus
    /// costTime or damage depending on bossDead.
    /// </summary>
    public void Init(JSONObject json) {
        //排名
        SetRankState(json.getInt("rank"));
        //名字
        nowPlayerName = json.getString("name");
        playerName.text = nowPlayerName;
        //击杀
        bool isBossDeas = json.getBoolean("bossDead");
        // A cleared boss shows the time taken in seconds with state 0; otherwise the damage dealt
        // is shown with state 1.
        if (isBossDeas) {
            //击杀了boss
            gradeStateEx.SetState(0, true, true);
            costTime.text = json.getInt("costTime") + StrUtil.GetStr("秒");
        } else {
            //没有击杀
            gradeStateEx.SetState(1, true, true);
            costTime.text = json.getInt("damage").ToString();
        }
        //奖励
        //有奖励的时候才有
        int difficulty = json.getInt("difficulty");
        LittleDragonRankRewardCfgData cfg = UILittleDragonCfg.GetLittleDragonRank(json.getInt("rank"), difficulty);
        // Icons are set only when a bracket matches, so with no match they keep whatever this row
        // showed before.
        if (cfg != null) {
            SetRewardShow(UILittleDragonCfg.GetLittleDragonRank(json.getInt("rank"), difficulty).rewardId);
        }
        //玩家信息
        nowGoldRate = (float)json.getDouble("goldRate");
        nowStoneRate = (float)json.getDouble("stoneRate");
        nowHeroInfo = json.getString("heroInfo");
    }
    /// <summary>
    /// 设置排名信息
    /// </summary>
    /// <param name="rank"></param>
    private void SetRankState(int rank) {
        // Ranks 1 to 3 use a sprite, with rank - 1 choosing among states 0 to 2; larger ranks show
        // the number as text.
        if (rank < 4) {
            rankEx.SetState(0, true, true);
            spriteRankEx.SetState(rank - 1, true, true);
        } else {
            rankEx.SetState(1, true, true);
            rankLabel.text = rank.ToString();
        }
    }
    /// <summary>
    /// 设置奖励信息
    /// </summary>
    /// <param name="rewardId"></param>
    private void SetRewardShow(string rewardId) {
        var list = RewardData.GetRewardAutoFillByID(rewardId).itemsList;
        int i = 0;
        foreach (var reward in list) {
            if (i < itemIcon.Length) {
                itemIcon[i].Init(reward.itemId, reward.itemCnt, false, false, ItemTipsType.ItemSmallTips);
                itemIcon[i].gameObject.SetActive(true);
            }
            i++;
        }
        for (int j = i; j < itemIcon.Length; j++) {
            itemIcon[j].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 得到玩家信息的TIps
    /// </summary>
    private void GetPlayerDataTips() {
        // An empty lineup shows a hint instead of the tip.
        if (nowHeroInfo != string.Empty) {
            playerRankTips.Init(nowPlayerName, nowGoldRate, nowStoneRate, nowHeroInfo);
            playerRankTips.gameObject.SetActive(true);
        } else {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("服务器没有记录改玩家当时的阵容信息"));
        }
    }

    /// <summary>
    /// EventDelegate.Set replaces the button's handler list, so this is its only click handler.
    /// </summary>
    void Awake() {
        EventDelegate.Set(getPlayerDataTips.onClick, GetPlayerDataTips);
    }
}

public class UILittleDragonRankTips : MonoBehaviour {
    /// <summary>
    /// 名字
    /// </summary>
    public UILabel lineupName;
    /// <summary>
    /// 英雄图片
    /// </summary>
    public UISprite[] heroImage;
    /// <summary>
    /// buff加成
    /// </summary>
    public UILabel FightBuffNum;
    /// <summary>
    /// 英雄战斗力
    /// </summary>
    public UILabel[] heroFightNum;
    /// <summary>
    /// 没有给头像的时候的UI
    /// </summary>
    public string weizhiHeadText;
    /// <summary>
    /// 关闭tips
    /// </summary>
    public UIButton button_close;

    /// <summary>
    /// heroInfo holds entries separated by '|', each a hero id and a fight value separated by a
    /// comma, and every entry needs both parts. Entry i fills slot i while slots remain. Slots past
    /// the last entry get the weizhiHeadText sprite and a fight value of "0".
    /// </summary>
    public void Init(string name, float goldRate, float stoneRate, string heroInfo) {
        //详情
        lineupName.text = name + StrUtil.GetStr("的通关配置");
        // Combined buff as a rounded percent, e.g. goldRate 0.2 and stoneRate 0.15 give "X35%".
        FightBuffNum.text = "X" + Mathf.Round((goldRate + stoneRate) * 100f) + "%";
        //领主
        string[] baseInfos = heroInfo.Split('|');
        int i;
        // i is kept after the loop, so the fill loops below start at the first slot without an
        // entry.
        for (i = 0; i < baseInfos.Length; i++) {
            string[] infos = baseInfos[i].Split(',');
            string heroID = infos[0];
            string heroFight = infos[1];
            if (i < heroImage.Length) {
                RoleData data = GameData.instance.summoner.GetRoleDataByRoleID(heroID);
                if (data != null) {
                    UIHelper.SetUISpriteTexture(heroImage[i], data.m_rolePrototype.icon, false);
                } else {
                    Debuger.LogError("找不到对应的英雄ID:" + heroID);
                }
            }
            if (i < heroFightNum.Length) {
                heroFightNum[i].text = heroFight;
            }
        }
        //其他无英雄的
        for (int k = i; k < heroImage.Length; k++) {
            UIHelper.SetUISpriteTexture(heroImage[k], weizhiHeadText, false);
        }
        for (int k = i; k < heroFightNum.Length; k++) {
            heroFightNum[k].text = "0";
        }
    }

    void Awake() {
        // The close button only deactivates this tip object.
        EventDelegate.Set(button_close.onClick, delegate () {
            this.gameObject.SetActive(false);
        });
    }
}
public class UILittleDragonRuleRewardData : MonoBehaviour {
    /// <summary>
    /// 奖励描述
    /// </summary>
    public UILabel textLabel;
    /// <summary>
    /// 奖励信息
    /// </summary>
    public Transform rewardArea;
    /// <summary>
    /// 去顶偏移看信息
    /// </summary>
    public float vertical;
    /// <summary>
    /// 奖励列表
    /// </summary>
    public List<UIItemIcon> itemIconList = new List<UIItemIcon>();

    /// <summary>
    /// Clears the label, then, when content parses as an integer id, builds the text and rewards
    /// from a stage reward row or a rank bracket, depending on textType. NormalText or non-numeric
    /// content leaves the label empty and the icons unchanged.
    /// </summary>
    public void Init(UILittleDragonRuleConfig data) {
        textLabel.text = string.Empty;
        int id = 0;
        //章节
        if (int.TryParse(data.content, out id)) {
            if (data.textType == UILittleDragonRuleConfig.TextType.FinishGuanQiaText) {
                // The id is a reward_datas key, and its stage_id selects the stage whose statusDes
                // forms the text.
                LittleDragonStageCfgData stage_data = UILittleDragonCfg.stage_datas[UILittleDragonCfg.reward_datas[id].stage_id];
                if (stage_data.type == LittleDragonStageCfgData.Type.Percent) {
                    textLabel.text += StrUtil.GetStr("造成{0}伤害:", stage_data.statusDes);
                } else if (stage_data.type == LittleDragonStageCfgData.Type.Second) {
                    // English puts the kill phrase before the time text; other languages put it
                    // after.
                    if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN) {
                        textLabel.text += StrUtil.GetStr("击杀小龙") + " " + stage_data.statusDes;
                    } else {
                        textLabel.text += stage_data.statusDes + StrUtil.GetStr("击杀小龙");
                    }
                }

                if (UILittleDragonCfg.reward_datas.ContainsKey(id)) {
                    InitRewardData(UILittleDragonCfg.reward_datas[id].reward_id);
                }
            } else if (data.textType == UILittleDragonRuleConfig.TextType.RankText) {
                LittleDragonRankRewardCfgData rank_reward_data = UILittleDragonCfg.rankReward_datas[id];
                textLabel.text += StrUtil.GetStr("第{0}名:", rank_reward_data.rankDes);
                if (UILittleDragonCfg.rankReward_datas.ContainsKey(id)) {
                    InitRewardData(UILittleDragonCfg.rankReward_datas[id].rewardId);
                }
            }
        }
    }
    /// <summary>
    /// 奖励的物品初始化
    /// </summary>
    /// <param name="rewardId"></param>
    private void InitRewardData(string rewardId) {
        var list = RewardData.GetRewardAutoFillByID(rewardId).itemsList;
        int i = 0;
        foreach (var reward in list) {
            if (i < itemIconList.Count) {
                // Fills icons in item order and hides the unused rest; items past the icon count
                // are not shown.
                itemIconList[i].Init(reward.itemId, reward.itemCnt, true, false, ItemTipsType.ItemSmallTips);
                itemIconList[i].gameObject.SetActive(true);
            }
            i++;
        }
        for (int j = i; j < itemIconList.Count; j++) {
            itemIconList[j].gameObject.SetActive(false);
        }
    }
}
