using System;

/// <summary>
/// Plays a camera path on the main camera and restores fov (and optionally the local pose) when the
/// path finishes or stops.
/// </summary>
[Serializable]
public class SceneInteractionActionCamAnim : SceneInteractionActionBase
{
    public bool m_resetFov = true;
    public bool m_resetTransform = false;

    private CameraPathAnimator m_camPathAnim;
    private bool m_hasStore = false;
    private float m_oldCamFov = -1;
    private UnityEngine.Vector3 m_oldPosition = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 m_oldDirection = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3 m_oldScale = UnityEngine.Vector3.one;

    private void StoreCameraData(UnityEngine.Camera cam)
    {
        if(cam == null)
        {
            return;
        }
        m_hasStore = true;
        m_oldCamFov = cam.fieldOfView;
        m_oldPosition = cam.transform.localPosition;
        m_oldDirection = cam.transform.localEulerAngles;

    }
   

    private void ResetCameraData(UnityEngine.Camera cam)
    {
        if(cam == null || !m_hasStore)
        {
            return;
        }
        if (m_resetFov)
        {
            cam.fieldOfView = m_oldCamFov;
        }
        if (m_resetTransform)
        {
            cam.transform.localPosition = m_oldPosition;
            cam.transform.localEulerAngles = m_oldDirection;
        }
        m_hasStore = false;

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
    }

    public override void OnStartInit()
    {
        InitCamPath();
    }

    public override void Action()
    {
        PlayCamPathAnim();

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
    }

    private void InitCamPath()
    {
        if (m_sceneObject != null)
        {
            m_camPathAnim = m_sceneObject.GetComponent<CameraPathAnimator>();
            if (m_camPathAnim != null)
            {
                // Handlers are added on every Init; repeated Init calls add them again.
                m_camPathAnim.AnimationFinishedEvent += ExitCamPath;
                m_camPathAnim.AnimationStoppedEvent += ExitCamPath;
            }
        }
    }

    private void ExitCamPath()
    {
        if (m_sceneObject.activeSelf)
        {
            m_sceneObject.SetActive(false);
        }
        ResetCameraData(UnityEngine.Camera.main);
    }


    private void PlayCamPathAnim()
    {
        if (m_camPathAnim == null)
        {
            return;
        }
        // Stopping first raises the stopped event, so any earlier run resets before the new pose
        // is stored.
        m_camPathAnim.Stop();
        
        if (!m_sceneObject.activeSelf )
        {
            m_sceneObject.SetActive(true);
        }
       

        m_camPathAnim.animationObject = UnityEngine.Camera.main.transform;
        // Stores the pose before Play so reset returns to the camera's state before the path
        // began.
        StoreCameraData(UnityEngine.Camera.main);
        m_camPathAnim.Play();
    }
}
