/*
 * Runs a cutscene-style effect: the camera is narrowed to the fx and RenderRole layers on a black
 * background, the qte HUD layer is hidden and scene actions are stopped. A CGEventUpdate then
 * tracks when to undo all of it. The update ends after an optional duration or when the level is
 * won or lost, and its OnExit releases the shared camera setting, the HUD hiding and the stopped
 * scene action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGEvent : BaseEvent
{
    public const string NAME = "CG效果";


    public CGEvent()
    {

    }

    public class CGEventUpdate : EventUpdate
    {
        public BaseRole m_source;
        public BaseRole m_target;
        /// <summary>
        /// -1 means no duration, leaving the end to the owning skill.
        /// </summary>
        public float m_destroyTime = -1;
        public ShareThingDelegate m_delegate2;
        public float m_time;
        public bool m_finish;
        public ShareThingDelegate m_delegate;

        public override void OnUpdate()
        {
            // Example: started at timePass 10 with duration 3, it finishes once timePass passes
            // 13.
            if ((m_destroyTime != -1 && MainTime.instance.timePass - m_time > m_destroyTime) || //时间到
                (LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win || 
                    LevelLogicManage.instance.GetState() == LevelLogicManage.State.Lost))
            {
                //战斗结束了。
                FinishUpdate();
            }
        }

        public override void OnExit()
        {
            // m_finish makes the release run once even if OnExit is called again.
            if (!m_finish)
            {
                m_delegate.Release();
                HUDRoot.ClearHide();
                if (m_delegate2!=null)
                {
                    m_delegate2.Release();
                }
                
                m_finish = true;

            }
        }

        protected override bool IsFinishUpdateBySkill()
        {
            return m_destroyTime == -1;
        }
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, UnityEngine.Vector3 point)
    {
        CGEventUpdate ctrl = new CGEventUpdate();
        ctrl.m_time = MainTime.instance.timePass;
        ctrl.m_finish = false;
        ctrl.m_source = source;
        ctrl.m_target = target;
        string[] p = param.Split('|');
        // An empty or non-numeric first part leaves the duration at -1.
        if(p.Length<1 || !float.TryParse(p[0], out ctrl.m_destroyTime))
        {
            ctrl.m_destroyTime = -1;
        }

        Camera cam = MainThread.instance.m_cameraCtrl.CurCam;
        // Captured before the push so the release action can restore the camera's previous mask
        // and background.
        int old_layer = cam.cullingMask;
        Color old_bg = cam.backgroundColor;
        ctrl.m_delegate = ShareThingManage.Push("cg_event", pushParam =>
            {
                if (source.m_isMe)
                {
                    MainThread.instance.nguiManager.battleAgent.SetVisible(false);
                }
                
                cam.cullingMask = (1 << ComLayer.GetLayer("fx"))
                | (1 << ComLayer.GetLayer("RenderRole"));
                cam.backgroundColor = Color.black;
                return;
            },
            emptyParam =>
            {
                MainThread.instance.nguiManager.battleAgent.SetVisible(true);
                cam.cullingMask = old_layer;
                cam.backgroundColor = old_bg;
                return;
            },
            null, null);
        {
            HUDRoot.HUDLayer[] layers = new HUDRoot.HUDLayer[] { HUDRoot.HUDLayer.qte };
            HUDRoot.HideHUD(new List<HUDRoot.HUDLayer>(layers));
        }
        SceneLogic sceneLogic;
        sceneLogic = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic;
        if (sceneLogic != null)
        {
            // The returned handle is kept so OnExit can release it; with no scene logic there is
            // nothing to release.
            ctrl.m_delegate2 = sceneLogic.StopSceneAction(true);
        }
        else
        {
            ctrl.m_delegate2 = null;
        }

        ctrl.Play(this);
        return true;
    }
}
