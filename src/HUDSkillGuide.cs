/*
 * Shows a hand-pointer skill tutorial at a world position. It pulls the camera back, shows a guide
 * talk line, and dismisses itself on click or after a timeout. GuideManager.isSkillGuide stays
 * true from SetGuide until Del.
 */
using UnityEngine;
using System;

public class HUDSkillGuide : MonoBehaviour
{
    public UIPanel rootPanel;
    public GameObject handGo;
    public UIButton btn;

    Action action;
    // Use this for initialization
    void Awake()
    {
        UIHelper.ShowUIEffect(rootPanel, "Fx_Ui_xinshouzhiyin");
        EventDelegate.Add(btn.onClick, OnSkillClick);
    }

    void OnSkillClick()
    {
        if (action != null)
        {
            action();
            // Clearing the action means it runs at most once, even if a click and the timer both
            // fire.
            action = null;
        }
        Del();
    }

    public void SetGuide(Vector3 v3, Action p_action, string talkID)
    {
        gameObject.SetActive(true);
        GuideManager.isSkillGuide = true;
        //2.镜头拉远
        MainThread.instance.m_cameraCtrl.FovChange(MainThread.instance.roleManager.battlePlayer.transform, -1, 5f, 2f, 1f, false);
        //3.按钮提示
        action = p_action;
        Camera c0 = MainThread.instance.m_cameraCtrl.currentCamera;
        Camera c1 = NGUITools.FindCameraForLayer(gameObject.layer);
        if (c0 != null && c1 != null)
        {
            // The world point goes to the game camera's viewport, then to the UI camera's world
            // space; the local x and y are rounded to whole units and z is set to 0.
            Vector3 cameraVector3 = c0.WorldToViewportPoint(v3);
            handGo.transform.position = c1.ViewportToWorldPoint(cameraVector3);
            cameraVector3 = handGo.transform.localPosition;
            cameraVector3.x = Mathf.RoundToInt(cameraVector3.x);
            cameraVector3.y = Mathf.RoundToInt(cameraVector3.y);
            cameraVector3.z = 0;
            handGo.transform.localPosition = cameraVector3;
        }
        TalkTable.TalkInfo talkInfo = TalkTable.Get(talkID);
        if (talkInfo == null)
        {
            Debuger.LogError("技能引导没有找到对话内容，talkID:" + talkID);
        }
        else
        {
            HudManager.ShowBigSpiritTalk(talkInfo, handGo.transform);
        }
        // Cancels any earlier timer, so that calling SetGuide again restarts the auto-dismiss
        // instead of adding a second one.
        CancelInvoke("OnSkillClick");
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            Invoke("OnSkillClick", 1f);
        }
        else
        {
        Invoke("OnSkillClick", 5);
        }
    }

    public void Del()
    {
        UnityEngine.Object.Destroy(gameObject);
        GuideManager.isSkillGuide = false;
        HudManager.ClearHud();
    }
}
