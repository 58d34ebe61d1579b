using UnityEngine;

/// <summary>
/// Freezes the scene camera behind a full-screen panel: BeginCapture stops the camera rendering
/// the scene (the last frame stays behind the panels), EndCapture lets it render again. One per
/// camera, fetched with Get.
/// </summary>
public class BlurToTexture : MonoBehaviour
{
    Camera mCamera;
    bool mDoing = false;

    public bool IsDoing
    {
        get
        {
            return mDoing;
        }
    }

    public static BlurToTexture Get(Camera cam)
    {
        BlurToTexture blur = cam.GetComponent<BlurToTexture>();
        if (blur == null)
        {
            blur = cam.gameObject.AddComponent<BlurToTexture>();
        }
        blur.mCamera = cam;
        return blur;
    }

    public void BeginCapture()
    {
        if (mDoing || mCamera == null)
            return;
        mDoing = true;
        mCamera.enabled = false;
    }

    public void EndCapture()
    {
        if (!mDoing)
            return;
        mDoing = false;
        if (mCamera != null)
            mCamera.enabled = true;
    }

    void OnDestroy()
    {
        EndCapture();
    }
}
