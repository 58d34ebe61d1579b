/*
 * Shows a restart prompt whose text is set by SetEnterText. Its button quits through
 * MainThread.Quit, and instance refers to the component between Awake and OnDestroy.
 */
using UnityEngine;

public class UIReStartGame : MonoBehaviour
{
	public UILabel enterText;

	public UIButton button_enter;

	public static UIReStartGame instance;

	private void OnDestroy()
	{
		instance = null;
	}

	private void Awake()
	{
		instance = this;
		button_enter.onClick.Add(new EventDelegate(EnterExit));
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetEnterText(string text)
	{
		enterText.text = text;
	}

	private void EnterExit()
	{
		MainThread.Quit();
	}
}
