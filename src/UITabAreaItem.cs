/*
 * Tab entry for an area in the logon UI; SetValue stores the agent, sets the label and attaches
 * the click handler.
 */
using UnityEngine;

public class UITabAreaItem : MonoBehaviour {
	public UILabel areaName;
    public UIButton areaBtn;

    private UILogonAgent logonAgent;

	public UITabAreaItem() {}

	public void SetValue(UILogonAgent tempAgent, object logonUI, string str) {
        logonAgent = tempAgent;
        areaName.text = str;
        // Each call appends another delegate to the button's click list.
        areaBtn.onClick.Add(new EventDelegate(TabAreaItemSelectEvent));
    }

    public void TabAreaItemSelectEvent () {
	}
}
