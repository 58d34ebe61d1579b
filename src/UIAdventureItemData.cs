/*
 * Drives one task row of the adventure panel. Init looks up the level by barrierId to fill the
 * name, the description, the stars and the rewards, and it picks button states from the task
 * state. Go and Sweep are blocked while the owning panel's isAchieve is set. Go enters the level
 * with the seek flag raised, GetReward asks the server for the task's reward, and a successful
 * sweep asks the adventure agent to refresh its data.
 */
using System;
using UnityEngine;
public class UIAdventureItemData : MonoBehaviour
{
    public UIAdventurePanel adventurePanel;
    public UILabel guanQiaName;
    public UILabel guanQiaDes;
    public UIStarManager star;
    public UIItemIcon[] rewardItemIconList;
    public UIButton button_go;
    public UIButton button_getReward;
    public UIButton button_sweep;
    public UIItemEx buttonStateEx;
    public UIAdventureGoToEnter goToEnterPanel;
    public UIItemEx stateEx;

    /// <summary>
    /// Kept from Init so the click handlers know which barrierId to act on.
    /// </summary>
    private AdventureData.SeekTask nowSeekTask;
    public void Init(AdventureData.SeekTask seekTask)
    {
        
        nowSeekTask = seekTask;
        MapLevelInfo data = MapLevelInfo.Get(seekTask.barrierId);

        if (data != null)
        {
            guanQiaName.text = data.levelName;
            if (data.levelType == MapLevelInfo.LevelType.Normal)
            {
                guanQiaDes.text = StrUtil.GetStr("通关副本{0}", data.levelName);
            }
            else if (data.levelType == MapLevelInfo.LevelType.SeekAdventure)
            {
                guanQiaDes.text = data.describe;
            }
            

            // Both lookups index the reward config by task id, so the id must exist there.
            // InitRewardData also reads the first drop item.
            star.Init(SeekTreasureRewardConfigLoad.seekTreasureRewardDic[seekTask.id].starLevel);
            InitRewardData(SeekTreasureRewardConfigLoad.seekTreasureRewardDic[seekTask.id].rewardId, seekTask.dropItemList[0]);

            // A DoneAward task matches neither branch, so the button keeps whatever state it
            // already had.
            if (seekTask.taskState == AdventureData.SeekTask.TaskState.NoDoGuanQia)
            {
                buttonStateEx.SetState(0, true, true);
            }
            else if (seekTask.taskState == AdventureData.SeekTask.TaskState.DoneGuanQia)
            {
                buttonStateEx.SetState(2, true, true);
            }

        }
        else 
        {
            Debuger.LogError("找不到关卡ID:" + seekTask.barrierId+"的关卡");
        }

        // This check runs even when the level lookup failed; sweeping is offered only for levels
        // that have not been cleared.
        if (VipConfig.Get(GameData.instance.summoner.VipLevel).GetValue(VipConfig.Type.SeekIsSweep) == 1
            && seekTask.taskState == AdventureData.SeekTask.TaskState.NoDoGuanQia)
        {
            stateEx.SetState(1, true, true);
        }
        else
        {
            stateEx.SetState(0, true, true);            
        }
    }

    /// <summary>
    /// Fills icons in order: config reward items first, then the task's own drop item, and hides
    /// the rest. cnt counts every config item even past the number of icons. With 4 icons and 2
    /// config items, icons 0 and 1 get the config items, icon 2 gets the drop and icon 3 is hidden.
    /// With 4 icons and 5 config items, the drop is not shown.
    /// </summary>
    void InitRewardData(string rewardId, AdventureData.SeekTask.dropItemStruct dropId)
    {
        RewardData.Reward reward = RewardData.GetRewardAutoFillByID(rewardId);

        int cnt = 0;

        //配置表奖励
        foreach (RewardData.ItemData item in reward.itemsList)
        {
            if (cnt < rewardItemIconList.Length)
            {
                rewardItemIconList[cnt].Init(item.itemId, item.itemCnt, false, 
                    false, ItemTipsType.ItemSmallTips);
                rewardItemIconList[cnt].gameObject.SetActive(true);
            }
            
            cnt++;
        }
        
        //探宝框中项
        if (cnt < rewardItemIconList.Length)
        {
            string dropItemId = dropId.itemId;
            int dropItemNum = dropId.itemNum;
            rewardItemIconList[cnt].Init(dropItemId, dropItemNum, false, false, ItemTipsType.ItemSmallTips);
            rewardItemIconList[cnt].gameObject.SetActive(true);
            cnt++;
        }

        //设置不需要显示的奖励为不显示
        for (int i = cnt; i < rewardItemIconList.Length; i++)
        {
            rewardItemIconList[i].gameObject.SetActive(false);
        }
    }

    void Go()
    {
        if (adventurePanel.isAchieve == false)
        {
            SceneChange.isSeek = 1;
            MainThread.instance.ChangeLevel(nowSeekTask.barrierId, null);
            // The seek flag is raised only while ChangeLevel runs. The agent flags then let
            // BackAdventurePanel reopen the treasure-hunt panel once.
            SceneChange.isSeek = 0;
            MainThread.instance.nguiManager.adventureAgent.isAdventureBack = true;
            MainThread.instance.nguiManager.adventureAgent.isFighting = true;
        }
        else 
        {
            ClientCodeMessage.DefaultHint("warstudio_gold_timeout");
        }
        
    }
    
    void GetReward()
    {
        Singleton<AdventureNetMessage>.Instance.SendGetAdventureRewardRequest(nowSeekTask.barrierId);
    }

    #region 扫荡
    void Sweep()
    {
         if (adventurePanel.isAchieve == false)
        {
            // Checks the same LevelConfig.seekCostZuanShi cost that the enter popup displays.
            if (GameData.instance.summoner.money.GetById((int)CurrencyType.ZUANSHI) >= LevelConfig.seekCostZuanShi)
            {
                MainThread.instance.nguiManager.levelAgent.SaoDang(nowSeekTask.barrierId, false, SweepFunc);
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("身上钻石不足"), 0);

            }
        }
         else
         {
             ClientCodeMessage.DefaultHint("warstudio_gold_timeout");
         }
    }

    void SweepFunc()
    {
        // Sends the same refresh request as the popup's SweepFunc, but the row has no popup to
        // close first.
        MainThread.instance.nguiManager.adventureAgent.IsRefresh = true;
        MainThread.instance.nguiManager.adventureAgent.SendAdventureDataRequest(false);
    }
    #endregion

    private void Awake()
    {
        EventDelegate.Set(button_go.onClick, Go);
        EventDelegate.Set(button_getReward.onClick, GetReward);
        EventDelegate.Set(button_sweep.onClick, Sweep);
    }
}
