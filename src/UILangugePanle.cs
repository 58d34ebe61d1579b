/*
 * Lets the player pick a display language from ComLanguage.LanguageTypesCN and apply it.
 * UpdatePanel builds one list item per language, and the selection callback records the chosen
 * index. The confirm button asks for confirmation before SureItor runs. SureItor saves the
 * setting, reloads all configs and atlas paths under the loading screen, then logs in again inside
 * the game.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Csv;


public class UILangugePanle : UIPanelBase
{
    public UIButton m_sureBtn;
    public UIButton m_cancelBtn;
    public UIItemExGroup m_langgugeGroup;
    private int langugeChoose = 0;

    protected override void InitImp(MainThread thread, object parms)
    {
        EventDelegate.Add(m_sureBtn.onClick, OnClickSureBtn);
        EventDelegate.Add(m_cancelBtn.onClick, ClosePanel);
    }
    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        string[] LanguageTypes = ComLanguage.LanguageTypesCN;
        if (LanguageTypes != null)
        {
            int chooseIdx = 0;
            m_langgugeGroup.gameObject.SetActive(true);
            // The list position doubles as the language enum value, so the array order must match
            // ComLanguage's UseLanguage values.
            m_langgugeGroup.SetGroupItemCount(LanguageTypes.Length);
            for (int i = 0; i < m_langgugeGroup.m_itemExList.Count; i++)
            {
                UILabel varLabel = m_langgugeGroup.GetItem<UILabel>(i);
                varLabel.text = LanguageTypes[i];
                // Preselects the item whose index equals the current language.
                if ((int)ComLanguage.instance.UseLanguage == i)
                {
                    chooseIdx = i;
                }
            }
            m_langgugeGroup.AddSel(SaveChooseLanguge, false);
            m_langgugeGroup.SetSel(chooseIdx);
        }
        else
        {
            // With no language table, the list is emptied.
            m_langgugeGroup.SetGroupItemCount(0);
        }
    }

    private void SaveChooseLanguge(UIItemEx item, int idx){
        langugeChoose = idx;
    }

    private void OnClickSureBtn()
    {
        string message = ClientCodeMessage.GetText("langugeHit");
        string str = StrUtil.GetStr("确定");
        MainThread.instance.nguiManager.hintPanel.ShowComfirm(message, UIPanelHint.ComfirmType.OK, Sure, str);
    }

    void Sure()
    {
        // Started on MainThread so the coroutine is not tied to this panel, which SureItor closes
        // partway through.
        MainThread.instance.StartCoroutine(SureItor());
    }

    IEnumerator SureItor()
    {
        // Choosing the current language only closes the panel, with no reload.
        if ((int)ComLanguage.instance.UseLanguage == langugeChoose)
        {
            ClosePanel();
            yield break;
        }
        
        SysSettingLoader.SetLanguge(langugeChoose);
        ClosePanel();
        // AddRef here is paired with SubRef below. Between them, the loop waits one frame at a
        // time until AllConfigLoad reports isDone.
        Singleton<LoadingMgr>.Instance.AddRef();
        AllConfigLoad.ReInit();
        while (!AllConfigLoad.instance.isDone)
        {
            yield return 0;
        }
        // Steps ChangeAtlasPath by hand, one MoveNext per frame.
        IEnumerator itor = SysSettingLoader.ChangeAtlasPath();
        while (itor.MoveNext())
        {
            yield return 0;
        }
        Singleton<LoadingMgr>.Instance.SubRef();
        // Re-login picks up the reloaded language data.
        LoginManager.Instance.InGameRefreshLogin(DallavikLoginState.Login_At_In_Game_Relogin);
    }
}
