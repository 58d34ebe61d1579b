/*
 * Result panel that counts score, energy and strength stone up from zero with a tween sequence.
 * After the sequence duration, a tap closes the panel and runs the caller's onEnd. UpdatePanel
 * must receive a Cxt before the open animation ends, because OnOpenAniEnd reads m_cxt.
 */
using UnityEngine;
using System;

public class UIPaneCutEnergyReward : UIPanelBase
{
	public class Cxt
	{
		public int score;
		public int energy;
		public int strengthStone;
		public System.Action onEnd;
	}

	public static void Open(Cxt cxt)
	{
		MainThread.instance.nguiManager.ShowPanel("CutEnergyReward", cxt);
	}

	public static void Close()
	{
		var panel = MainThread.instance.nguiManager.GetPanel("CutEnergyReward");
		if (panel != null && panel.gameObject.activeInHierarchy)
			panel.ClosePanelImmediate();
	}

	public UIButton m_touch;
	public UITweenExSequence m_tween;

	public UILabel m_score;
	public UILabel m_energy;
    public UILabel m_strengthStone;

	#region 

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		EventDelegate.Add(m_touch.onClick, OnTouchClose);
	}

	protected override void OnDispose()
	{

	}

	public override void OnOpenAniEnd()
	{
		// Tween elements 4, 8 and 9 count from 0 to the score, the energy and the strength stone.
		// Their ranges are set before the replay.
		var ele = m_tween.FindElement(4);
		var ele2 = m_tween.FindElement(8);
        var ele3 = m_tween.FindElement(9);

		ele.m_iFrom = 0;
		ele.m_iTo = m_cxt.score;
		ele2.m_iFrom = 0;
		ele2.m_iTo = m_cxt.energy;
        ele3.m_iFrom = 0;
        ele3.m_iTo = m_cxt.strengthStone;

		m_tween.ResetPlay();
	}

    Cxt m_cxt;

	float m_beginTime;

	public override void UpdatePanel(object parms)
	{
		m_cxt = (Cxt)parms;
		// Records the open time in realtime, which Time.timeScale does not affect, so the tap
		// guard works even while the game is paused.
		m_beginTime = Time.realtimeSinceStartup;
		m_score.text = "0";
		m_energy.text = "+0";
        m_strengthStone.text = "+0";
		m_tween.ResetStop();
	}

	void OnTouchClose()
	{
		// Taps that come before one full sequence duration since UpdatePanel are ignored.
		if (Time.realtimeSinceStartup - m_beginTime < m_tween.onceDuration)
			return;

		ClosePanel();
        // onEnd is optional; it runs after the panel starts closing.
        if (m_cxt.onEnd != null)
        {
            m_cxt.onEnd();
        }
	}

	#endregion
}
