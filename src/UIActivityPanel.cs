/*
 * The root activity panel: it holds the stamina, level, online and seven-day sub-panels and their
 * indicator sprites. Init stores the data, hides every indicator, registers this panel with the
 * activity agent and builds each sub-panel. updateData refreshes them in place. The indicator
 * methods read counts from UIActivityManager's shared data rather than from mPanelData. The
 * per-item state setters hand off to the matching sub-panel.
 */
using UnityEngine;

public class UIActivityPanel : MonoBehaviour
{
	public UISprite staminaIndictorSprite;
	public UISprite levelIndictorSprite;
	public UISprite onlineTimeIndictorSprite;
	public UISprite days7IndictorSprite;

	public UILabel staminaIndictorLabel;
	public UILabel levelIndictorLabel;
	public UILabel onlineTimeIndictorLabel;
	public UILabel days7IndictorLabel;

    public UIActivityStaminaPanel staminaPanel;
    public UIActivityLevelPanel levelPanel;
    public UIActivityOnlinePanel onlinePanel;
	public UIActivity7DaysPanel days7Panel;

    /// <summary>
    /// The data last passed to Init or updateData; the stamina sub-panel is redrawn from its
    /// staminaData.
    /// </summary>
    private UIActivityPanelData mPanelData;

    void InitIndictors()
	{
		if(staminaIndictorSprite != null)
		{
			staminaIndictorSprite.gameObject.SetActive(false);
		}
		if(levelIndictorSprite != null)
		{
			levelIndictorSprite.gameObject.SetActive(false);
		}
		if(onlineTimeIndictorSprite != null)
		{
			onlineTimeIndictorSprite.gameObject.SetActive(false);
		}
		if(days7IndictorSprite != null)
		{
			days7IndictorSprite.gameObject.SetActive(false);
		}
	}

    public void Init(UIActivityPanelData data)
    {
        mPanelData = data;

		InitIndictors ();

        // After this call, the agent's Set* forwarders reach this panel.
        NGUIManager.instance.activityAgent.SetActivityPanel(this);

        if (staminaPanel != null)
        {
            staminaPanel.InitData(mPanelData.staminaData);
        }

        if (onlinePanel != null)
        {
            // This must run before any SetOnlineTimeState or SetData call, because those index the
            // bars it creates.
            onlinePanel.CreateItemBars(mPanelData.onlineData);
        }

        if (levelPanel != null)
        {
            levelPanel.CreateItemBars(mPanelData.levelData);
        }

		if(days7Panel != null)
		{
			days7Panel.CreateItems(mPanelData.days7Data);
		}
    }

    public void updateData(UIActivityPanelData data)
    {
		mPanelData = data;

        // The manager refreshes its panel data before each sub-panel reads its part.
        UIActivityManager.Instance.RefeshPanelData();
		if(staminaPanel != null)
        {
            staminaPanel.SetData(mPanelData.staminaData);
        }

        if (onlinePanel != null)
        {
            onlinePanel.SetData(mPanelData.onlineData);
        }

        if (levelPanel != null)
        {
            levelPanel.SetData(mPanelData.levelData);
        }

		if(days7Panel != null)
		{
			days7Panel.SetData(mPanelData.days7Data);
		}
    }

	public void SetStaminaIndictor(bool isShow)
	{
		if(staminaIndictorSprite != null)
		{
			staminaIndictorSprite.gameObject.SetActive (isShow);
		}

		if(staminaIndictorLabel != null)
		{
            // The label is always set to "1", whether the sprite is shown or hidden.
            staminaIndictorLabel.text = "1";
		}
	}

	public void SetStaminaState(UIActivityGetState getState)
	{
		if(staminaPanel != null)
		{
			// The stamina sub-panel's SetData takes its value and state from the manager's shared
			// data, so the state must already be stored there.
			staminaPanel.SetData(mPanelData.staminaData);
		}
	}
	
	public void SetLevelIndictor()
	{
		// Only zero versus non-zero matters; the label text is cleared in both cases.
		if(UIActivityManager.Instance.activityPanelData.levelIndictorInfo.count == 0)
		{
			levelIndictorSprite.gameObject.SetActive(false);
		}
		else
		{
			levelIndictorSprite.gameObject.SetActive(true);
		}
		
		levelIndictorLabel.text = string.Empty;
	}
	
	public void SetLevelState(int index, UIActivityGetState getState)
	{
		levelPanel.SetBarState(index, getState);
	}
	
	public void SetOnlineTimeIndictor()
	{
		if(UIActivityManager.Instance.activityPanelData.onlineIndictorInfo.count == 0)
		{
			onlineTimeIndictorSprite.gameObject.SetActive(false);
		}
		else
		{
			onlineTimeIndictorSprite.gameObject.SetActive(true);
		}
		
		onlineTimeIndictorLabel.text = string.Empty;
	}
	
	public void SetOnlineTimeState(int index, UIActivityGetState getState)
	{
		onlinePanel.SetBarState(index, getState);
	}
	
	public void Set7DaysIndictor()
	{
		if(UIActivityManager.Instance.activityPanelData.days7IndictorInfo.count == 0)
		{
			days7IndictorSprite.gameObject.SetActive(false);
		}
		else
		{
			days7IndictorSprite.gameObject.SetActive(true);
		}
		
		days7IndictorLabel.text = string.Empty;
	}

	public void Set7DaysState(int index, UIActivity7DaysItemBarData itemBarData)
	{
		days7Panel.SetBarState(index, itemBarData);
	}

	public void Set7DaysProgress()
	{
		days7Panel.SetProgress ();
	}

	public void SetLevelProgress()
	{
        levelPanel.SetProgress();
	}
}
