using UnityEngine;

/// <summary>
/// Keeps a HUD object over a plain scene Transform (not a role): each frame target is projected
/// through the game camera onto the UI camera; the children hide while it is off screen.
/// </summary>
public class UIFollowTargetOther : MonoBehaviour
{
    public Transform target;
    bool mVisible = true;

    void LateUpdate()
    {
        if (target == null || MainThread.instance == null)
            return;
        bool onScreen = HudManager.WorldOnScreen(target.position);
        if (onScreen != mVisible)
        {
            mVisible = onScreen;
            for (int i = 0; i < transform.childCount; ++i)
                transform.GetChild(i).gameObject.SetActive(onScreen);
        }
        if (!onScreen)
            return;
        Camera gameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
        Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        if (gameCamera == null || uiCamera == null)
            return;
        transform.position = uiCamera.ViewportToWorldPoint(gameCamera.WorldToViewportPoint(target.position));
        Vector3 local = transform.localPosition;
        local.x = Mathf.RoundToInt(local.x);
        local.y = Mathf.RoundToInt(local.y);
        local.z = 0f;
        transform.localPosition = local;
    }
}
