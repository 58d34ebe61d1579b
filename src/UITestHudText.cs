/*
 * Component holding a hint manager and a hint panel, with OK and Cancel handlers.
 */
using UnityEngine;

public class UITestHudText : MonoBehaviour 
{
	public UIHintManager manager;
	public UIPanelHint hint;
	int n = 0;

	void OnOK()
	{

	}

	void OnCancel()
	{

	}
}
