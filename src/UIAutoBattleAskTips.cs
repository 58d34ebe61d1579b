/*
 * Popup asking whether a battle runs automatically or by hand. Show stores the UIGameFuj, turns
 * auto mode on by default and raises the panel depth. Either button, or TimeOutClose, then sets
 * the final choice and hides the popup, so Show must run before any of them.
 */
using UnityEngine;

public class UIAutoBattleAskTips : MonoBehaviour {
    /// <summary>
    /// 自动战斗或手动战斗
    /// </summary>
    public UIButton m_autoBattleBtn;
    public UIButton m_handBattleBtn;

    public UILabel m_tipsLabel;

    private UIGameFuj m_fujaing;
    private PanelDepth m_panelDepth;

    void Awake()
    {
        m_panelDepth = new PanelDepth();
        m_panelDepth.InitDefaultDepth(gameObject, false);
    }
    // Use this for initialization
	void Start () 
    {
        EventDelegate.Add(m_autoBattleBtn.onClick, OnAutoBattle);
        EventDelegate.Add(m_handBattleBtn.onClick, OnHandBattle);
	}
	
	void Update () 
    {
	
	}

    void OnAutoBattle()
    {
        m_fujaing.SetGuaji(true);
        Close();
    }

    void OnHandBattle()
    {
        m_fujaing.SetGuaji(false);
        Close();
    }

    public void Show(UIGameFuj fujiang)
    {
        m_fujaing = fujiang;
        gameObject.SetActive(true);
        m_fujaing.SetGuaji(true);

        m_panelDepth.SetPanelDepth(10001);
    }

    /// <summary>
    /// Does nothing once the popup is hidden, so a late timeout cannot override a choice the player
    /// already made.
    /// </summary>
    public void TimeOutClose()
    {
        if (!gameObject.activeSelf)
            return;
        
        m_fujaing.SetGuaji(true);
        Close();
    }

    void Close()
    {
        gameObject.SetActive(false);
    }
}
