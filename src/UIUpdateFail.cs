/*
 * Shows an update failure message set by SetFailText, and its exit button quits through
 * MainThread.Quit. instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class UIUpdateFail : MonoBehaviour
{
	public UILabel failText;

	public UIButton button_retry;

	public UIButton button_exit;

	public static UIUpdateFail instance;

	private void Awake()
	{
		instance = this;
		button_retry.onClick.Add(new EventDelegate(ReTry));
		button_exit.onClick.Add(new EventDelegate(Exit));
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetFailText(string text)
	{
		failText.text = text;
	}

	private void ReTry()
	{
	}

	private void Exit()
	{
		MainThread.Quit();
	}
}
