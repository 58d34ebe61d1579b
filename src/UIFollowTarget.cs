using UnityEngine;

/// <summary>
/// Keeps a HUD object (under the UI root) over a point of the 3D scene: each frame the role set by
/// SetTarget, or the last point given to Follow, is projected through the game camera onto the UI
/// camera. A role that is gone leaves the HUD where it is (stayPosIfNoFollow) or hides it.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
    /// <summary>
    /// Leaves the HUD at its last place when the followed role is gone; false hides it.
    /// </summary>
    public bool stayPosIfNoFollow = true;

    bool m_followRole = true;     //每帧跟随角色头顶
    bool m_hideOutOfView = true;  //目标不在屏幕内时隐藏
    bool m_keepWorldPos = false;  //每帧重新投影Follow给的世界坐标

    IObject m_role;
    bool m_hasPos = false;
    Vector3 m_worldPos;
    Transform m_trans;

    public void InitFollow(bool followRole, bool hideOutOfView, bool keepWorldPos)
    {
        m_followRole = followRole;
        m_hideOutOfView = hideOutOfView;
        m_keepWorldPos = keepWorldPos;
        m_role = null;
        m_hasPos = false;
        SetVisible(true);
    }

    public void SetTarget(IObject role)
    {
        m_role = role;
        // A role whose model is still loading has no place yet.
        if (role != null && role.transform != null)
            Follow(GetRolePos(role));
    }

    static Vector3 GetRolePos(IObject role)
    {
        // A role's or a decoration's title point; else its root.
        Transform t = role is BaseRole ? ((BaseRole)role).title : role is BaseDecorate ? ((BaseDecorate)role).title : null;
        if (t != null)
            return t.position;
        return role.transform.position;
    }

    /// <summary>
    /// Puts the HUD over the world point now; hidden while the point is off screen.
    /// </summary>
    public void Follow(Vector3 worldPos)
    {
        m_worldPos = worldPos;
        m_hasPos = true;
        if (m_trans == null)
            m_trans = transform;
        if (m_hideOutOfView)
        {
            bool onScreen = HudManager.WorldOnScreen(worldPos);
            SetVisible(onScreen);
            if (!onScreen)
                return;
        }
        if (MainThread.instance == null)
            return;
        Camera gameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
        Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        if (gameCamera == null || uiCamera == null)
            return;
        Vector3 viewPos = gameCamera.WorldToViewportPoint(worldPos);
        m_trans.position = uiCamera.ViewportToWorldPoint(viewPos);
        Vector3 local = m_trans.localPosition;
        local.x = Mathf.RoundToInt(local.x);
        local.y = Mathf.RoundToInt(local.y);
        local.z = 0f;
        m_trans.localPosition = local;
    }

    /// <summary>
    /// Hides the children that are shown, not the object itself, so LateUpdate keeps running;
    /// showing again turns on only the children it hid (a bar's unused parts stay off).
    /// </summary>
    void SetVisible(bool visible)
    {
        if (m_visible == visible)
            return;
        m_visible = visible;
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if (!visible && child.activeSelf)
                m_hidden.Add(child);
            if (m_hidden.Contains(child))
                child.SetActive(visible);
        }
        if (visible)
            m_hidden.Clear();
    }
    bool m_visible = true;
    readonly System.Collections.Generic.List<GameObject> m_hidden = new System.Collections.Generic.List<GameObject>();

    void LateUpdate()
    {
        if (m_followRole && m_role != null)
        {
            if (m_role.transform == null)
            {
                m_role = null;
                if (!stayPosIfNoFollow)
                    SetVisible(false);
                return;
            }
            Follow(GetRolePos(m_role));
        }
        else if (m_keepWorldPos && m_hasPos)
        {
            Follow(m_worldPos);
        }
    }
}
