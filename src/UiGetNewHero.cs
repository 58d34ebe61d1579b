/*
 * Shows the reveal of a newly obtained hero. Open stores the role id in a static field and shows
 * the "GetNewHero" panel. UpdatePanel hides the controls and starts PlayEffect, which shows the
 * first effect and the hero name, waits 0.9 seconds, then reveals the confirm button, the model
 * and the second effect. ClosePanel clears the model and label and, when the summoner hall agent
 * reports CanUnlockOrSiteEmpty, shows the summoner hall flag on the main city.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UiGetNewHero : UIPanelBase
{
    public UIButton m_sure;
    public UIRoleMods m_modles;

    public UILabel m_lable;
    public GameObject m_effct_one, m_effect_two;
    private static string m_roleId;

    public GameObject m_new_titile;

    private SummonerData sd;

    public static void Open(string roleID)
    {
        m_roleId = roleID;
        MainThread.instance.nguiManager.ShowPanel("GetNewHero", null, false);
    }

    public static UIPanelBase GetPanel()
    {
        return NGUIManager.instance.GetPanel("GetNewHero");
    }

 
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(m_sure.onClick, ClosePanel);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        m_modles.Set(0, null, true, true);
        m_lable.text = null;
        m_effect_two.SetActive(false);
        // The main-city flag for the summoner hall is shown only when the hall agent's
        // CanUnlockOrSiteEmpty returns true.
        if (MainThread.instance.nguiManager.hallAgentNew.CanUnlockOrSiteEmpty())
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.summonerHall);
        }
    }

    public override void UpdatePanel(object parms)
    {
        sd = GameData.instance.summoner;
        IsShow(false);
        StartCoroutine(PlayEffect());


        SndManage.PlayTalkSnd("guide_45");

        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // Started and stopped by name, because StopCoroutine with a string only stops
            // coroutines started with a string. A repeated UpdatePanel therefore restarts the
            // two-second timer instead of adding a second one.
            StopCoroutine("AutoClosePanel");
            StartCoroutine("AutoClosePanel");
        }
    }

    IEnumerator AutoClosePanel()
    {
        yield return new WaitForSeconds(2);
        ClosePanel();
    }

    IEnumerator PlayEffect()
    {
        m_effct_one.SetActive(true);
        // The coroutine runs up to its first yield at once, so the name label reappears straight
        // after IsShow(false). Only the button and the title wait the 0.9 seconds.
        m_lable.text = "[e79e36]" + RolePrototype.Get(m_roleId).name;
        m_lable.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.9f);
        IsShow(true);
        m_modles.Set(0, m_roleId, true, true);
        m_effect_two.SetActive(true);
    }
    void IsShow(bool isshow)
    {
        m_sure.gameObject.SetActive(isshow);
        m_lable.gameObject.SetActive(isshow);
        m_new_titile.gameObject.SetActive(isshow);
    }
}
