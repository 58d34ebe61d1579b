/*
 * Shows one row of the double-reward list. updateItem binds a DoubleRewardInfo and sets the icon,
 * scale, description and countdown, and the Go button sends the player to the matching game mode.
 * ActivityDoubleReward calls updateItem when filling and updateTime on each poll; both read its
 * static window and getTimeStr.
 */
using System;
using UnityEngine;

public class ActivityDoubleRewardItem : MonoBehaviour
{
	public UISprite m_sptIcon;
	public UILabel m_lbTime;
	public UIButton m_btnGo;
	public UILabel m_lbDesc;

	public DoubleRewardInfo m_rewardInfo;

	/// <summary>
	/// Guards init so the click handler is wired once, even though updateItem calls init on every
	/// refresh.
	/// </summary>
	bool bInit = false;
	public void init()
	{
		if (bInit)
		{
			return;
		}
		bInit = true;


		EventDelegate.Set(m_btnGo.onClick, onClickGo);
	}

	public void onClickGo()
	{
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		// The info id is cast to DoubleActivity, a separate enum from the DoubleType keys in
		// ActivityDoubleReward's map. Each locked mode shows a hint with the required level and
		// returns early, leaving the activity panel open; unknown ids also return.
		switch ((DoubleActivity)m_rewardInfo.id)
		{
		case DoubleActivity.ROBGOLD:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.goldLevel1))
			{
				ClientCodeMessage.DefaultHint("activity_doubleRewardModleClosedTips",SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.goldLevel1));
				return;
			}
			MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.GoldBoss);
			break;
		case DoubleActivity.TEAM:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.teamLevel))
			{
				ClientCodeMessage.DefaultHint("activity_doubleRewardModleClosedTips",SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.teamLevel));
				return;
			}
			MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.TeamWork);
			break;
		case DoubleActivity.FLAGON:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.smallDragon))
			{
				ClientCodeMessage.DefaultHint("activity_doubleRewardModleClosedTips",SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.smallDragon));
				return;
			}
			MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SmallDragonBoss);
			break;
		case DoubleActivity.SEEK:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.searchTreasure))
			{
				ClientCodeMessage.DefaultHint("activity_doubleRewardModleClosedTips",SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.searchTreasure));
				return;
			}
			MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.TreasureHunt);
			break;
                
		case DoubleActivity.ROBRUNE:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.runeRob))
			{
				ClientCodeMessage.DefaultHint("activity_doubleRewardModleClosedTips",SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.runeRob));
				return;
			}
            MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.RuneBoss);
			break;
		case DoubleActivity.GOLDROAL:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.chaoShenZhiLu))
			{
				ClientCodeMessage.DefaultHint("activity_doubleRewardModleClosedTips",SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.chaoShenZhiLu));
				return;
			}
			MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.ChaoShenZhiLu);
			break;
			
		// Both hard-level ids pass the elite-level unlock check and then open the map at the
		// furthest hard level fought.
		case DoubleActivity.HARDLEVELTIMES:
        case DoubleActivity.HARDLEVELDAYTIMES:
			if(!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.eliteLevel))
			{
				NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("通关第一章后解锁"), 0);
				return;
			}
            UIPanelMapNew.OpenByLevelId(GameData.instance.summoner.battleRecord.maxFightHardLevel);
            break;
        // The normal level entry has no unlock check and opens the map at the newest fight level.
        case DoubleActivity.NORMALLEVEL:

            UIPanelMapNew.OpenByLevelId(GameData.instance.summoner.battleRecord.newFightLevel);

            break;
		default:
			return;
		}
		// Reached only after a destination was opened, so the activity panel closes only on a
		// successful jump.
		MainThread.instance.nguiManager.ClosePanel("yunying");
	}

	public void updateItem(DoubleRewardInfo rewardInfo)
	{
		init();

		m_rewardInfo = rewardInfo;

		DateTime now = ServerTimeSynch.GetServerTime();
		// Strict bounds: exactly at startTime or endTime the label keeps whatever text it had
		// before.
		if (ActivityDoubleReward.startTime < now && ActivityDoubleReward.endTime > now)
		{
			TimeSpan offset = ActivityDoubleReward.endTime - now;
			m_lbTime.text = ActivityDoubleReward.getTimeStr();

		}
		// Scale is reset to 1 before multiplying, so repeated updates don't compound. With
		// iconScale 0.8 the icon always ends at 0.8, not 0.64 on the second call.
		m_sptIcon.transform.localScale = new Vector3(1, 1, 1);
		UIHelper.SetUISpriteTexture(m_sptIcon, rewardInfo.icon);
		m_sptIcon.transform.localScale *= rewardInfo.iconScale;
		m_lbDesc.text = rewardInfo.actDesc;
	}

	public void updateTime()
	{
		DateTime now = ServerTimeSynch.GetServerTime();
		if (ActivityDoubleReward.startTime < now && ActivityDoubleReward.endTime > now)
		{
			TimeSpan offset = ActivityDoubleReward.endTime - now;
			m_lbTime.text = ActivityDoubleReward.getTimeStr();
		}
		else
		{
			// Outside the window, including the exact endpoints, the label switches to the ended
			// text.
			m_lbTime.text = StrUtil.GetStr("活动结束");

		}

	}
}
