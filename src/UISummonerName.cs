/*
 * Runs the rename dialog. Open shows it and fills it with a random name, and each edit copies the
 * input into m_tmpInputName. Confirming trims the name, checks it, rejects the current name, then
 * hides the dialog and sends the request through SummonerAgent. After the server accepts,
 * UIPanelSummonerInfo reads the name back through GetInputName.
 */
using System;
using UnityEngine;

public class UISummonerName : MonoBehaviour
{
    public UIInput m_nameInput;
	public UIButton m_randomNameBtn;
	public UILabel m_costText;
	public UIButton m_closeBtn;
	public UIButton m_closeBgBtn;
	public UIButton m_cancelBtn;
	public UIButton m_sureBtn;

	/// <summary>
	/// The candidate name, which ResetSummonerName reads once the server replies. Reopening the
	/// dialog before the reply replaces it with a random name.
	/// </summary>
	private string m_tmpInputName = string.Empty;

	public string GetInputName()
	{
		return m_tmpInputName;
	}

    public void Open()
	{
		gameObject.SetActive (true);
		OnRandomName ();
	}
	
	private void OnUpdateNameInput()
	{
		m_tmpInputName = m_nameInput.value;
		m_nameInput.label.text = m_tmpInputName;
	}
	private void OnRandomName()
	{
		m_tmpInputName = RandomPlayerName.Generate();
		m_nameInput.value = m_nameInput.label.text = m_tmpInputName;
	}
	private void OnCancelSetName()
	{
		gameObject.SetActive (false);
	}
	private void OnSureSetName()
	{
		m_tmpInputName = m_tmpInputName.Trim();
		m_nameInput.value = m_nameInput.label.text = m_tmpInputName;
		// If the check fails, the dialog stays open and nothing is sent.
		if(!UISelectPlayerAgent.CheckRandomName(m_tmpInputName))
        {
            return;
        }
		if (m_tmpInputName == GameData.instance.summoner.name)
		{
			ClientCodeMessage.DefaultHint( "PlayerName_SameNameError");
			return;
		}
		gameObject.SetActive (false);
        NGUIManager.instance.summonerAgent.SendSetSummonerName(m_tmpInputName);
	}

	/// <summary>
	/// Unity runs Start once, on the first activation, so the handlers and cost text are set up
	/// when the dialog is first opened.
	/// </summary>
	void Start()
	{
		EventDelegate.Add (m_nameInput.onChange, OnUpdateNameInput);
		EventDelegate.Add (m_randomNameBtn.onClick, OnRandomName);
		EventDelegate.Add (m_closeBtn.onClick, OnCancelSetName);
		EventDelegate.Add (m_closeBgBtn.onClick, OnCancelSetName);
		EventDelegate.Add (m_cancelBtn.onClick, OnCancelSetName);
		EventDelegate.Add (m_sureBtn.onClick, OnSureSetName);
		m_costText.text = ConfigQitaLoad.ChangeNameNeedGold.ToString();
        m_nameInput.defaultText = StrUtil.GetStr("请输入名字");
	}
	void Update()
	{

	}


}
