/*
 * Lazily creates a RenderTexture of the inspector-set size and depth and points the first Camera
 * found on this object or its children at it. Start forces the creation; OnDestroy detaches the
 * camera if it still targets the texture, then releases and destroys the texture.
 */
using UnityEngine;

public class FXRenderTexture : MonoBehaviour 
{
    private RenderTexture m_rtFX;
	public int width = 64;
	public int height = 64;
	public int depth = 16;

    // Use this for initialization
    void Start()
    {
        getTexture();
    }

    public RenderTexture getTexture()
    {
        // width, height and depth are read only on first creation, so changing them later has no
        // effect.
        if (m_rtFX == null)
        {
            m_rtFX = new RenderTexture(width, height, depth);

            Camera camera = GetComponentInChildren<Camera>();
            if (camera != null)
            {
                camera.targetTexture = m_rtFX;
            }
            else
            {
                Debuger.LogError("FXRenderTexture没有找到纹理渲染目标的摄像机");
            }
        }

        return m_rtFX;
    }

    void OnDestroy()
    {
        if (m_rtFX != null)
        {
            Camera camera = GetComponentInChildren<Camera>();
            if (camera != null && camera.targetTexture == m_rtFX)
            {
                camera.targetTexture = null;
            }
            m_rtFX.Release();
            Destroy(m_rtFX);
            m_rtFX = null;
        }
    }
}
