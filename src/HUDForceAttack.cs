/*
 * Forces the player to tap a button placed over a scene area's arrow and keeps the game paused
 * until then. SetData finds the area, projects its arrow into UI space, may open a guide talk and
 * picks one of two hand effects. OnAttackClick moves the player toward the area, resumes the game,
 * fires spirit_talk_end when a guide was given, and returns the object to ObjectPool. Del only
 * resumes and closes.
 */
using System;
using UnityEngine;

public class HUDForceAttack : MonoBehaviour
{
    public UIButton btn;
    public UIPanel rootPanel;

    SceneLogic.RoomArea roomArea;
    UnityEngine.Camera mGameCamera;
    UnityEngine.Camera mUICamera;

    string areaId;
    string guideId;

    int handType;

    GameObject m_handObject0;
    GameObject m_handObject1;

    /// <summary>
    /// Each callback applies the stored handType, and SetHandObjectActive skips hands not yet
    /// created, so the right hand shows whichever of SetData and the callback runs first.
    /// </summary>
    void OnCreateHandObject0(GameObject go)
    {
        m_handObject0 = go;
        if (handType == 0)
        {
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }
    void OnCreateHandObject1(GameObject go)
    {
        m_handObject1 = go;
        if (handType == 1)
        {
            go.SetActive(true);
        }
        else
        {
            go.SetActive(false);
        }
    }

    void SetHandObjectActive(int type)
    {
        if (type == 0)
        {
            if (m_handObject0 != null)
            {
                m_handObject0.SetActive(true);
            }
            if (m_handObject1 != null)
            {
                m_handObject1.SetActive(false);
            }
        }
        else if (type == 1)
        {
            if (m_handObject0 != null)
            {
                m_handObject0.SetActive(false);
            }
            if (m_handObject1 != null)
            {
                m_handObject1.SetActive(true);
            }
        }
    }


    void Awake()
    {
        EventDelegate.Add(btn.onClick, OnAttackClick);

        UIHelper.ShowUIEffect(rootPanel, "Fx_Ui_xinshouzhiyin_1", false, 1, OnCreateHandObject0);
        UIHelper.ShowUIEffect(rootPanel, "Fx_Ui_xinshouzhiyin", false, 1,OnCreateHandObject1);
    }

    void Update()
    {
        // Re-applies the pause on any frame where the game is not paused, so it stays paused until
        // this panel closes.
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }
    }

    public void SetData(string p_areaId, string p_guideId, int p_handType = 0)
    {
        gameObject.SetActive(true);
        areaId = p_areaId;
        guideId = p_guideId;
        handType = p_handType;

        SetHandObjectActive(handType);

        MainThread.instance.roleManager.PlayerForceDaiji();
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        roomArea = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.GetArea(areaId);
        if (roomArea == null)
        {
            // A missing area undoes the pause and closes at once, skipping the button, the talk
            // and the move.
            Debuger.LogError("没有此ID的区域：" + areaId);
            MainTime.instance.ResumeGamePause();
            ObjectPool.Destroy(gameObject);
            return;
        }

        mGameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
        mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);

        Vector3 vec;
        vec = mGameCamera.WorldToViewportPoint(roomArea.ArrowPosition);

        // The arrow counts as on screen only when it is in front of the camera and strictly inside
        // the viewport. For example, (0.5, 0.5, 8) passes, while (1.2, 0.5, 8) fails.
        bool ischeck = vec.z > 0 && vec.x > 0 && vec.x < 1 && vec.y > 0 && vec.y < 1;

        vec = mUICamera.ViewportToWorldPoint(vec);

        if (ischeck)
        {
            btn.transform.position = vec;

            Vector3 v = btn.transform.localPosition;
            v.x = Mathf.RoundToInt(v.x);
            v.y = Mathf.RoundToInt(v.y);
            v.z = 0;
            btn.transform.localPosition = v;
        }

        if (guideId != null)
        {            
            // Enum.Parse throws ArgumentException for an unknown name; the exception is swallowed,
            // so enumGuideId stays null and the else branch logs it.
            object enumGuideId = null;
            try
            {
                enumGuideId = Enum.Parse(typeof(GuideEnum), guideId);
            }
            catch (ArgumentException)
            {
            }

            if(enumGuideId is GuideEnum)            
            {
                GuideTable.GuideInfo tempGuideInfo = null;

                tempGuideInfo = GuideTable.GetInfo((GuideEnum)((int)enumGuideId), 1);
                if (tempGuideInfo != null)
                {
                    TalkTable.TalkInfo info = TalkTable.Get(tempGuideInfo.talkId);

                    // The talk anchors to this button and is closed by the spirit_talk_end that
                    // OnAttackClick fires.
                    HudManager.ShowBigSpiritTalk(info, btn.transform);
                }                
            }
            else
            {               
                Debuger.LogError("配表里没有此引导ID:" + guideId);
            }
        }

        // An off-screen arrow is logged and the click is simulated, so the move still happens and
        // the pause is released.
        if (!ischeck)
        {
            Debuger.LogError("强制攻击的指引超出屏幕;");
            OnAttackClick();
            return;
        }

        if (AutoPlayManage.instance.m_isTestRobot)
        {
            Invoke("OnAttackClick", 1f);
        }
    }

    void OnAttackClick()
    {
        if (areaId != null)
        {
            // The area is looked up again by id; a null id or a missing area skips the move but
            // still resumes the game.
            SceneLogic.RoomArea area = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.GetArea(areaId);

            if (area != null)
            {
                Vector3 pos = area.ArrowPosition;

                MainThread.instance.roleManager.battlePlayer.baseController.SetMoveTarget(pos);
            }
        }

        MainTime.instance.ResumeGamePause();

        if (guideId != null)
        {
            CE.EventArgs eventArgs = new CE.EventArgs();

            CE.GlobalEventSet.FireEvent(CE.eEventType.spirit_talk_end, eventArgs);

            // Cleared so that a second click or a Del cannot fire the event again.
            guideId = null;
        }

        ObjectPool.Destroy(gameObject);
    }

    public void Del()
    {
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }

        guideId = null;
        ObjectPool.Destroy(gameObject);
    }

}
