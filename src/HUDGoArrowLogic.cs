/*
 * Drives one on-screen go arrow that guides the battle player. It first points toward a room area
 * and, when that guide is not showing, toward the first living NPC of a refresh group that sits
 * near or beyond the screen edge. SetGoArea and SetGoRefreshRole resolve their ids against the
 * current room's scene logic and call Update at once, and Update then decides show, hide and
 * target position each frame. SetRoleMoveTo reuses the state Update left behind, so it only knows
 * the NPC found on the latest Update.
 */
using UnityEngine;

public class HUDGoArrowLogic
{
    HUDGoSign m_goArrow;
    /// <summary>
    /// When false, reaching the area also cancels the player's move if the current controller is a
    /// PathTargetController.
    /// </summary>
    bool m_isCheckOnAreaCenter;
    bool m_showGuideForever;
    string m_areaId = string.Empty;
    SceneLogic.RoomArea m_roomArea;
    string m_refreshId = string.Empty;
    SceneLogic.Refresh m_refresh;
    IObject m_goArrowRole;

    Camera mGameCamera;
    Camera mUICamera;

    public HUDGoArrowLogic()
    {

    }

    public void Init(HUDGoSign goUI)
    {
        m_goArrow = goUI;
    }

    public void Update()
    {
        bool bShowArrow = false;
        // Cutscenes, transitions and any non-battle state hide the arrow but keep the stored area
        // and refresh target, so guidance resumes afterwards.
        if (PlotManager.IsPlaying 
            || MainTime.instance.IsGuoChangePlaying()
            || !LevelLogicManage.instance.IsBattleState())
        {
            m_goArrow.HideGoArrow();
            return;
        }
        Vector3 pos = Vector3.zero;

        //1.检测引导区域
        if (m_roomArea != null)
        {
            pos = m_roomArea.ArrowPosition;

            Role role = MainThread.instance.roleManager.battlePlayer;
            if (role != null)
            {
                if (m_roomArea.isInArea(role.transform.position))
                {
                    // Reaching the area ends area guidance until SetGoArea is called again, and
                    // the refresh check below can take over in this same frame.
                    m_roomArea = null;
                    bShowArrow = false;

                    if (!m_isCheckOnAreaCenter)
                    {
                        Controller controller = role.baseController.controller.GetCurController();
                        if (controller is PathTargetController)
                        {
                            role.StopMove();
                        }
                    }
                }
                else
                {
                    // Unless the guide is forced, the area arrow yields while HUDRadarArrow
                    // reports that an enemy is on screen.
                    if (!m_showGuideForever && HUDRadarArrow.HasEnemyOnScreen)
                    {
                        bShowArrow = false;
                    }
                    else
                    {
                        bShowArrow = true;
                    }
                }
            }
        }

        //2.检测引导目标
        m_goArrowRole = null;
        // m_goArrowRole is cleared every frame, so SetRoleMoveTo only follows an NPC found on the
        // latest Update. The refresh target is only checked when the area arrow is not showing.
        if (!bShowArrow && m_refresh != null && !m_refresh.isDead)
        {
            if (m_refresh.npcList.Count > 0)
            {
                foreach (IObject npcObj in m_refresh.npcList)
                {
                    if (npcObj != null)
                    {
                        if (npcObj.afterCreateAndAlive)
                        {
                            mGameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
                            Vector3 posInView = mGameCamera.WorldToViewportPoint(npcObj.transform.position);
                            // Only NPCs in the outer 10% band of the viewport or off screen are
                            // picked. For example, a viewport x of 0.95 or 1.4 selects the NPC,
                            // while 0.5, 0.5 counts as already visible and is skipped.
                            if (posInView.x < 0.1f || posInView.x > 0.9f || posInView.y < 0.1f || posInView.y > 0.9f)
                            {
                                m_goArrowRole = npcObj;
                                pos = npcObj.transform.position;
                                bShowArrow = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        if (bShowArrow)
        {
            m_goArrow.ShowGoArrow();
            m_goArrow.UpateArrow(pos);
        }
        else
        {
            m_goArrow.HideGoArrow();
        }
    }

    public void SetGoArea(string areaId, bool checkOnCenter, bool showForever)
    {
        m_areaId = areaId;
        m_isCheckOnAreaCenter = checkOnCenter;
        m_showGuideForever = showForever;

        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        // The area is looked up in the room that is current at call time and is kept until the
        // next SetGoArea call.
        m_roomArea = room.mSceneLogic.GetArea(m_areaId);

        Update();
    }

    public void SetGoRefreshRole(string refreshId)
    {
        // A null or empty id clears NPC guidance.
        if (string.IsNullOrEmpty(refreshId))
        {
            m_refreshId = string.Empty;
            m_refresh = null;
        }
        else
        {
            m_refreshId = refreshId;
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            m_refresh = room.mSceneLogic.GetRefreshByID(m_refreshId);
        }

        Update();
    }

    /// <summary>
    /// Always returns true; only a path-target move is cancelled, and other controllers are left
    /// running.
    /// </summary>
    public bool StopRoleMoving()
    {
        Role role = MainThread.instance.roleManager.battlePlayer;
        Controller controller = role.baseController.controller.GetCurController();
        if (controller is PathTargetController)
        {
            role.StopMove();
        }
        return true;
    }

    public bool SetRoleMoveTo()
    {
        if (PlotManager.IsPlaying || MainTime.instance.IsGuoChangePlaying())
        {
            return false;
        }

        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        // An area target takes priority over a followed NPC, and the NPC is only available if the
        // last Update found one.
        if (m_roomArea != null)
        {
            return role.baseController.SetMoveTarget(m_roomArea.Center);
        }
        else if (m_goArrowRole != null)
        {
            return role.baseController.SetMoveFollow(m_goArrowRole.transform.gameObject, 5f);
        }
        Debuger.LogWarning("没有go引导目标");
        return false;
    }
}
