/*
 * Final results panel of a tower run. It pauses the game and shows the battle heroes, the layers
 * cleared as a label and a bar, and the run's pickups in item order. Its close button clears the
 * agent's pickups, sets the level state to lost and returns to the main city.
 */
using UnityEngine;

public class SuoYaoTaEnd : UIPanelBase
{
	public UIButton m_closeBtn;
	public UISprite m_layerProgress;
	public UILabel m_progressLabel;
	public UIItemExGroup m_itemGroup;
	public SuoYaoTaHeroItem[] m_heros;

	public static void Open()
	{
		Show<SuoYaoTaEnd>();
	}

	private void OnBackToCity()
	{
		NGUIManager.instance.suoYaoTaAgent.ClearPickItems();
		LevelLogicManage.instance.SetState(LevelLogicManage.State.Lost);
		MainThread.instance.ChangeZhucheng(null);
	}

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		EventDelegate.Add(m_closeBtn.onClick, OnBackToCity);
	}

	public override void UpdatePanel(object parms)
	{
		var summoner = GameData.instance.summoner;
		var suoYaoTaAgent = NGUIManager.instance.suoYaoTaAgent;

		HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game);

		if (!MainTime.instance.IsGamePause())
			MainTime.instance.SetGameStop(true);

		var combatHeros = GameData.instance.summoner.GetBattleRoleData();
		for (int i = 0; i < m_heros.Length; ++ i)
		{
			if (i < combatHeros.Count)
				m_heros[i].SetData(combatHeros[i]);
			else
				m_heros[i].SetData(null);
		}

		// Shows one less than the current layer. Fatigue 0 on layer 1 shows 0; otherwise a result
		// below 1 wraps to MaxLayerNum, so layer 1 with fatigue 5 shows MaxLayerNum.
		int getLayerNum = suoYaoTaAgent.LayerNum;
		if (suoYaoTaAgent.TiredValue == 0 && getLayerNum == 1)
		{
			getLayerNum = 0;
		}
		else
		{
			getLayerNum--;
			if (getLayerNum < 1)
				getLayerNum = SuoYaoTaConfig.MaxLayerNum;
		}

		m_progressLabel.text = string.Format("{0}/{1}", getLayerNum, SuoYaoTaConfig.MaxLayerNum);
		
		// Both paths use the same fraction: 3 of 12 layers gives 0.25. The bar is tweened when the
		// sprite has the tween component and filled directly otherwise.
		UITweenExProgress progress = m_layerProgress.GetComponent<UITweenExProgress>();
		if (progress != null)
		{
			progress.to = getLayerNum / (float)SuoYaoTaConfig.MaxLayerNum;
			progress.ResetToBeginning();
			progress.PlayForward();
		}
		else
		{
			m_layerProgress.fillAmount = getLayerNum / (float)SuoYaoTaConfig.MaxLayerNum;
		}

		var resultItems = suoYaoTaAgent.GetResultPickItems();
		// The group is sized to the item count before icons are filled by index.
		m_itemGroup.SetGroupItemCount(resultItems.Count);
		int itemIndex = 0;
		foreach (var kv in resultItems)
		{
			var itemIcon = m_itemGroup.GetItem<UIItemIcon>(itemIndex);
			itemIcon.Init(kv.Key, kv.Value, false, false, ItemTipsType.ItemSmallTips);
			itemIndex ++;
		}
	}

	protected override void OnDispose()
	{
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
	}
}
