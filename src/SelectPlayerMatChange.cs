/*
 * Fades every skinned mesh under this object in or out by writing one float material property, and
 * switches a companion effects object on and off with it. Show and Hide either jump straight to
 * full or zero alpha, or set a Showing or Hiding state that Update then eases toward 1 or 0 each
 * frame. Awake must run first to collect the renderers; with none found, nothing is ever written.
 * Show activates both objects, and the end of a Hiding fade deactivates them.
 */
using UnityEngine;

public class SelectPlayerMatChange : MonoBehaviour
{
    /// <summary>
    /// Showed and Hided are resting states that Update skips; Showing and Hiding are fades in
    /// progress.
    /// </summary>
    public enum RenderState
    {
        Showed,
        Showing,
        Hiding,
        Hided
    }
    public GameObject m_fxObject;
    private SkinnedMeshRenderer[] m_modelRenders;
    /// <summary>
    /// Starts as Showed, the enum's first member, which matches the starting alpha of 1.
    /// </summary>
    private RenderState m_curState;
    public string m_matAlphaName = "_Alpha";
    public float m_speed = 1.0f;
    private float m_curAlpha = 1.0f;

    private void ChangeAlpha(float alpha)
    {
        if (m_modelRenders == null || m_modelRenders.Length == 0) 
        {
            return;
        }
        for (int i = 0; i < m_modelRenders.Length; i++)
        {
            // Each renderer's material is checked for the property first, so meshes whose shader
            // lacks it are left alone.
            if (m_modelRenders[i].material != null && m_modelRenders[i].material.HasProperty(m_matAlphaName))
            {
                m_modelRenders[i].material.SetFloat(m_matAlphaName, alpha);
            }
        }
    }
    public void Show(bool withChanging = true)
    {
        if (withChanging && m_curState != RenderState.Showed)
        {
            // From Hided the fade restarts at 0, while from Hiding it continues from the current
            // alpha, so reversing mid-fade causes no jump.
            if (m_curState == RenderState.Hided)
            {
                m_curAlpha = 0.0f;
            }
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
                m_fxObject.SetActive(true);
            }
            m_curState = RenderState.Showing;
        }
        else
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
                m_fxObject.SetActive(true);
            }
            m_curAlpha = 1.0f;
            m_curState = RenderState.Showed;
        }
        ChangeAlpha(m_curAlpha);
    }
    public void Hide(bool withChanging = true)
    {
        if (withChanging && m_curState != RenderState.Hided)
        {
            // From Showed the fade starts at 1, while from Showing it reverses from wherever the
            // alpha is.
            if (m_curState == RenderState.Showed)
            {
                m_curAlpha = 1.0f;
            }
            m_curState = RenderState.Hiding;
        }
        else
        {
            // An instant hide only sets the alpha to 0; it leaves this object and the effects
            // object active.
            m_curAlpha = 0.0f;
            m_curState = RenderState.Hided;
        }
        ChangeAlpha(m_curAlpha);
    }

    void Awake()
    {
        m_modelRenders = this.GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    void Update()
    {
        if (m_modelRenders == null || m_modelRenders.Length == 0) 
        {
            return;
        }
        if (m_curState == RenderState.Hided || m_curState == RenderState.Showed)
        {
            return;
        }
        switch (m_curState)
        {
            case RenderState.Showing:
                // Lerp by deltaTime times speed eases toward the target: at speed 1 and 60 fps,
                // each frame closes about 1.7% of the remaining gap, so the 0.95 cutoff is what
                // ends the fade.
                m_curAlpha = Mathf.Lerp(m_curAlpha, 1.0f, Time.deltaTime * m_speed);
                if (m_curAlpha > 0.95f)
                {
                    m_curAlpha = 1.0f;
                    m_curState = RenderState.Showed;
                }
                ChangeAlpha(m_curAlpha);
                break;
            case RenderState.Hiding:
                m_curAlpha = Mathf.Lerp(m_curAlpha, 0f, Time.deltaTime * m_speed);
                // Below 0.1 the fade snaps to 0 and deactivates both objects, which also stops
                // further Update calls.
                if (m_curAlpha < 0.1f)
                {
                    m_curAlpha = 0.0f;
                    this.gameObject.SetActive(false);
                    m_fxObject.SetActive(false);
                    m_curState = RenderState.Hided;
                }
                ChangeAlpha(m_curAlpha);
                break;
        }
    }
}
