/*
 * Entry panel of the tower mode, opened or refreshed when the server sends run state. It shows the
 * battle heroes, the layer, the fatigue percent and a button state taken from HasFinished, and it
 * records the server time on each refresh. The start button uses that time to choose between
 * refetching the run state and starting a battle from the cached state.
 */
using UnityEngine;
using System;

public class SuoYaoTaMain : UIPanelBase
{
	public UIButton m_ruleBtn;
	public UIButton m_startBtn;
	public UIItemEx m_btnState;

	public UILabel m_levelNum;
	public UILabel m_tiredNum;
	public SuoYaoTaHeroItem[] m_heros;
	private DateTime m_openTime;

	public static void Open()
	{
		// If the panel is already visible, it is refreshed in place rather than shown again.
		var ui = UIPanelBase.Get<SuoYaoTaMain>();
		if (ui != null && ui.gameObject.activeSelf)
		{
			ui.UpdatePanel(null);
		}
		else
		{
			Show<SuoYaoTaMain>();
		}
	}

	private void OnOpenRule()
	{
		UIPanelDescEx.Open(RuleState.SuoYaoTa);
	}

	private void OnStartBtn()
	{
		DateTime serverTime = ServerTimeSynch.GetServerTime();
		// Refetches after 24 hours or once the server clock has passed 04:00 since the refresh;
		// opening at 03:30 and pressing at 04:10 the same day triggers a refetch.
		if ((serverTime - m_openTime).TotalHours >= 24 ||
			(m_openTime.Day == serverTime.Day && m_openTime.Hour < 4 && serverTime.Hour >= 4) ||
			(m_openTime.Day != serverTime.Day && serverTime.Hour >= 4))
		{
			NGUIManager.instance.suoYaoTaAgent.SendGetSYTInfo();
		}
		else
		{
			NGUIManager.instance.suoYaoTaAgent.StartBattle();
			// Pickups are cleared only on this path, after the battle starts.
			NGUIManager.instance.suoYaoTaAgent.ClearPickItems();
		}
	}

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		isCanActiveLast = false;
		EventDelegate.Add(m_ruleBtn.onClick, OnOpenRule);
		EventDelegate.Add(m_startBtn.onClick, OnStartBtn);
	}

	public override void UpdatePanel(object parms)
	{
		var summoner = GameData.instance.summoner;
		var suoYaoTaAgent = NGUIManager.instance.suoYaoTaAgent;

		var combatHeros = GameData.instance.summoner.GetBattleRoleData();
		for (int i = 0; i < m_heros.Length; ++i)
		{
			if (i < combatHeros.Count)
				m_heros[i].SetData(combatHeros[i]);
			else
				m_heros[i].SetData(null);
		}

		if (suoYaoTaAgent.HasFinished())
		{
			m_btnState.SetState(0);
		}
		else
		{
			m_btnState.SetState(1);
		}
		

		m_levelNum.text = suoYaoTaAgent.LayerNum.ToString();
		m_tiredNum.text = suoYaoTaAgent.TiredPercentText;

		// OnStartBtn compares against this time.
		m_openTime = ServerTimeSynch.GetServerTime();
	}

	protected override void OnDispose()
	{ 
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
	}
}
