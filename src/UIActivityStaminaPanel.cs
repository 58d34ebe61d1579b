/*
 * Shows the current stamina, the amount that can be claimed and two time segments, along with a
 * claim button whose look follows the claim state. InitData fills the fixed texts and wires both
 * buttons to RequestReward. SetData then shows the manager's current value and state.
 * RequestReward sends the claim only when the last stored state is canGet; otherwise it shows a
 * hint.
 */
using UnityEngine;

public class UIActivityStaminaPanel : MonoBehaviour
{
    public UILabel currentStamina;
    public UILabel requestStamina;
    public UILabel timeSegmentOne;
    public UILabel timeSegmentTwo;

    public UIButton requestRewardButton;
    public UIButton disableRequestButton;

    public UILabel requestRewardLabel;
    public UISprite requestRewardButtonSprite;
    public UILabel hasRequstRewardLabel;

    /// <summary>
    /// These sprite names are used by SetButtonState to set all three button sprites to one look.
    /// </summary>
    private string uiButtonEnableSpriteName = "ui_button_anniu01";
    private string uiButtonDisableSpriteName = "ui_button_anniu03";

    /// <summary>
    /// The last state given to SetRequestState; RequestReward checks it before sending.
    /// </summary>
    private UIActivityGetState mGetState;

    public void InitData(UIActivityStaminaPanelData panelData)
    {
        if (panelData == null)
        {
            Debuger.LogError("UIActivityStaminaPanelData panelData");
        }

        requestStamina.text = panelData.getStaminaValue.ToString();
        timeSegmentOne.text = panelData.partTimeNoOne;
        timeSegmentTwo.text = panelData.partTimeNoTwo;
        currentStamina.text = UIActivityManager.Instance.activityPanelData.currentStaminaValue.ToString();

        // Clearing before adding keeps repeated InitData calls from stacking duplicate click
        // callbacks.
        requestRewardButton.onClick.Clear();
        requestRewardButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(RequestReward)));

        disableRequestButton.onClick.Clear();
        // The greyed button also goes to RequestReward, so tapping it shows the hint instead of
        // sending a request.
        disableRequestButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(RequestReward)));
    }

    public void SetData(UIActivityStaminaPanelData panelData)
    {
        if (panelData == null)
        {
            Debuger.LogError("UIActivityStaminaPanelData panelData");
        }
        
        // Reads the manager's shared data; the panelData argument is checked only for null.
        currentStamina.text = UIActivityManager.Instance.activityPanelData.currentStaminaValue.ToString();
        SetRequestState(UIActivityManager.Instance.activityPanelData.currentStaminaState);
    }

    private void RequestReward()
    {
        // Any state other than canGet shows a localized hint and sends nothing.
        if (mGetState != UIActivityGetState.canGet)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("领取时间没到！"));
            return;
        }

        MainThread.instance.nguiManager.activityAgent.RequestStaminaReward();
    }

	public void SetRequestState(UIActivityGetState getState)
    {
        mGetState = getState;

        // noneGet shows only the greyed button. canGet shows the live button with its label and
        // sprite. hasGet keeps the live button but hides its label and sprite and shows the
        // claimed label; a tap then hits the check in RequestReward. Any other value changes no
        // visibility, though it is still stored.
        switch (getState)
        {
            case UIActivityGetState.noneGet:
                requestRewardButton.gameObject.SetActive(false);
                disableRequestButton.gameObject.SetActive(true);
                break;

            case UIActivityGetState.canGet:
                disableRequestButton.gameObject.SetActive(false);
                requestRewardButton.gameObject.SetActive(true);
				requestRewardLabel.gameObject.SetActive(true);
				hasRequstRewardLabel.gameObject.SetActive(false);
				requestRewardButtonSprite.enabled = true;
                break;
            case UIActivityGetState.hasGet:
				requestRewardButton.gameObject.SetActive(true);
				requestRewardLabel.gameObject.SetActive(false);
				requestRewardButtonSprite.enabled = false;
				hasRequstRewardLabel.gameObject.SetActive(true);
                disableRequestButton.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void SetButtonState(bool isShow)
    {
        if (isShow)
        {
            requestRewardButton.normalSprite = uiButtonEnableSpriteName;
            requestRewardButton.pressedSprite = uiButtonEnableSpriteName;
            requestRewardButton.disabledSprite = uiButtonEnableSpriteName;
        }
        else
        {
            requestRewardButton.normalSprite = uiButtonDisableSpriteName;
            requestRewardButton.pressedSprite = uiButtonDisableSpriteName;
            requestRewardButton.disabledSprite = uiButtonDisableSpriteName;
        }
    }
}
