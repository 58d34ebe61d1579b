/*
 * Fades a camera's image by blitting each rendered frame through a material whose _Alpha value
 * moves linearly from a start value to a final value over a given time. Transit is the entry
 * point: it attaches or reuses the component on the camera, sets the ramp and enables it. Update
 * advances the alpha each frame, and OnRenderImage applies it to the image. When the final value
 * is reached, the component disables itself and invokes the callback.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraAlphaSwitch : MonoBehaviour
{
    public delegate void OnFinal(CameraAlphaSwitch cas);
    Material mMaterial;
    float mStartAlpha;
    float mFinalAlpha;
    float mSpeed;
    float mCurrentAlpha;
    OnFinal mOnFinal;

	void Start ()
	{     
		// The material is built in Start, so any frame rendered before Start runs falls through to
		// the plain blit in OnRenderImage.
		mMaterial = new Material((UnityEngine.Material)UnityEngine.Resources.Load("CamerAlphaEffect"));           
	}
	
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (mMaterial != null)
        {
            mMaterial.SetFloat("_Alpha", mCurrentAlpha);
            Graphics.Blit(source, destination, mMaterial);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }

    void Update()
    {
        mCurrentAlpha += mSpeed * Time.smoothDeltaTime;
        // The sign of the speed picks the stopping test, so a fade up and a fade down both clamp
        // exactly to the final value.
        if (mSpeed < 0.0f)
        {
            if (mCurrentAlpha <= mFinalAlpha)
            {
                mCurrentAlpha = mFinalAlpha;
                // The component is disabled before the callback runs, so a callback that calls
                // Transit again is re-enabled with its new ramp.
                enabled = false;
                if (mOnFinal != null) mOnFinal(this);
            }
        }
        else
        {
			if (mCurrentAlpha >= mFinalAlpha)
            {
                mCurrentAlpha = mFinalAlpha;
                enabled = false;
                if (mOnFinal != null) mOnFinal(this);
            }
        }
    }

    public static void Transit(Camera camera, float startAlpha ,float finalAlpha, float time ,OnFinal final)
    {
        CameraAlphaSwitch camSwither = camera.GetComponent<CameraAlphaSwitch>();
        if (camSwither == null)
        {
            camSwither = camera.gameObject.AddComponent<CameraAlphaSwitch>();
        }
        camSwither.mStartAlpha = startAlpha;
        camSwither.mFinalAlpha = finalAlpha;
        // Speed is in alpha units per second. For example, start 0, final 1 and time 0.5 give 2,
        // so at 60 fps each frame adds about 0.033.
        camSwither.mSpeed = (finalAlpha - startAlpha) / time ;
        camSwither.mCurrentAlpha = startAlpha;
        camSwither.mOnFinal = final;
        camSwither.enabled = true;
    }
}
