/*
 * Moves one transform toward a target position, either instantly or eased per frame, optionally
 * holding chosen axes fixed in a frame aligned with the current camera's yaw; GameCameraController
 * creates it and decides which transform it drives.
 */
using System;
using UnityEngine;

// 相机跟随
[Serializable]
public class GameCameraFollow
{
    public float instanceSmooth = SMOOTH;
    public const float SMOOTH = 10.0f;
    public float m_smooth = -1;
    public bool m_lockx = false;
    public bool m_locky = false;
    public bool m_lockz = false;

    private GameCameraController m_cameraCtrl;
    private Transform m_trans;
    private Transform m_defaulttrans;
    private Quaternion m_rot;

    public GameCameraFollow(GameCameraController ctrl, Transform trans)
    {
        m_cameraCtrl = ctrl;
        m_defaulttrans = trans;
        m_trans = trans;
    }

    /// <summary>
    /// Null restores the controller's transform given at construction.
    /// </summary>
    public void SetTrans(Transform trans)
    {
        m_trans = trans;
        if (m_trans == null)
        {
            m_trans = m_defaulttrans;
        }
    }

    //瞬间移动
    public void Set(Vector3 pos)
    {
        if (m_trans == null) return;
        m_trans.position = GetPos(pos);
    }

    /// <summary>
    /// Rotates the target and the current position by minus the camera yaw, copies the locked axes
    /// from the current position, then rotates back. At yaw 90, for example, m_lockx holds the
    /// camera's sideways axis rather than world X.
    /// </summary>
    private Vector3 GetPos(Vector3 topos)
    {
        if (m_lockx || m_locky || m_lockz)
        {

            float camEp =
                m_cameraCtrl.currentCamera.transform.eulerAngles.y;
            Vector3 pos = m_trans.position;
            if (camEp != 0f)
            {
                Quaternion q = Quaternion.Euler(0f, 360 - camEp, 0f);
                topos = q*topos;
                pos = q*pos;
            }
                    

            if (m_lockx)
            {
                topos.x = pos.x;
            }
            if (m_locky)
            {
                topos.y = pos.y;
            }
            if (m_lockz)
            {
                topos.z = pos.z;
            }

            if(camEp != 0f)
            {
                Quaternion q2 = Quaternion.Euler(0f, camEp, 0f);
                topos = q2*topos;
            }               
        }
        return topos;
    }

    //更新
    public void Update(Vector3 pos)
    {        
        // Stops within 0.01 units. Otherwise, with a realTimeDeltaNoScale of 0.02 and SMOOTH at
        // 10, each step covers 20% of the remaining distance, and a factor of 1 or more snaps.
        if (m_trans == null) return;
        pos = GetPos(pos);
            float tt = Vector3.Distance(m_trans.position, pos);
        if(tt < 0.01f)
        {
            return;
        }
        m_trans.position = Vector3.Lerp(m_trans.position, pos, MainTime.instance.realTimeDeltaNoScale * SMOOTH);
    }
}
