/*
 * Keeps the update panel alive across scene loads through SceneDestroy and exposes it as instance.
 * Each setter toggles one child panel on its own, so callers must hide the others themselves.
 */
using PackTool;
using UnityEngine;

public class UIUpdatePanel : MonoBehaviour
{
	public static UIUpdatePanel instance;

	public GameObject ReStartGameTips;

	public GameObject UpdateFail;

	public GameObject UpdateProgress;

	private void Awake()
	{
		instance = this;
		SceneDestroy.SetDontDestroyOnLoad(base.gameObject);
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

	public void SetReStartGameTipsActive(bool state)
	{
		ReStartGameTips.SetActive(state);
	}

	public void SetUpdateFailActive(bool state)
	{
		UpdateFail.SetActive(state);
	}

	public void SetUpdateProgressActive(bool state)
	{
		UpdateProgress.SetActive(state);
	}
}
