/*
 * Fades the alpha of one color property on the materials of this object's active renderers, using
 * a four-state machine driven by Show, Hide and Update. Awake collects the materials once. Show
 * and Hide either snap alpha to 1 or 0 or start a fade state, and Update moves alpha toward its
 * target each frame until it snaps and the state settles. m_curAlpha is the single value that the
 * calls and the per-frame step both read and write, so a Show during a Hiding fade continues from
 * the current alpha.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatAlphaChange : MonoBehaviour
{
    public enum RenderState
    {
        Showed,
        Showing,
        Hiding,
        Hided,
    }
    private Renderer[] m_renderers;
    private RenderState m_curState = RenderState.Showed;
    /// <summary>
    /// Name of the shader color property whose alpha is changed; Awake skips materials that lack
    /// it.
    /// </summary>
    public string m_matColorName = "_TintColor";
    public float m_speed=1.0f;
    private List<Material> m_materials = new List<Material>();

    private float m_curAlpha = 1.0f;
    public void Show(bool withChanging=true)
    {
        // Show(true) while already Showed falls to the else branch and only reasserts full alpha.
        if (withChanging && m_curState != RenderState.Showed)
        {
            // Only a fully hidden object restarts from zero; during Hiding the fade reverses from
            // the current alpha.
            if (m_curState == RenderState.Hided)
            {
                m_curAlpha = 0.0f;
            }
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            m_curState = RenderState.Showing;
        }
        else
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            m_curAlpha = 1.0f;
            m_curState = RenderState.Showed;
        }
        ChangeAlpha(m_curAlpha);
      
    }


    public void Hide(bool withChanging=true)
    {        
        if (withChanging && m_curState !=RenderState.Hided)
        {
            if (m_curState == RenderState.Showed)
            {
                m_curAlpha = 1.0f;
            }
            
            m_curState = RenderState.Hiding;
        }
        else
        {
            m_curAlpha = 0.0f;
            m_curState = RenderState.Hided;
        }
        ChangeAlpha(m_curAlpha);
    }


    /// <summary>
    /// Each color is read, given the new alpha and written back, so every material keeps its own
    /// RGB.
    /// </summary>
    private void ChangeAlpha(float alpha)
    {
        if (m_materials.Count==0)
        {
            return;
        }
        foreach (Material mat in m_materials)
        {
            Color tmp = mat.GetColor(m_matColorName);
            tmp.a = alpha;
            mat.SetColor(m_matColorName, tmp);
        }
    }
    

    void Awake()
    {

        // Renderer.material returns a per-renderer material instance, so the fade does not alter
        // shared material assets; inactive children are not collected.
        Renderer[] renderers = this.GetComponentsInChildren<Renderer>(false);
        if (renderers!=null
            && renderers.Length>0)
        {

            foreach (Renderer r in renderers)
            {
                if (r.material!=null
                    && r.material.HasProperty(m_matColorName))
                {
                    m_materials.Add(r.material);
                }
            }
        }
    }
	// Update is called once per frame
	void Update () {
		if (m_materials.Count==0)
	    {
	        return;
	    }

        if (m_curState == RenderState.Showed ||
            m_curState == RenderState.Hided)
        {
            return;
        }
        switch (m_curState)
        {
            case RenderState.Showing:
                // Lerp by deltaTime*speed closes a fixed fraction of the remaining gap each frame:
                // at alpha 0, speed 1 and 0.02s frames, alpha goes to 0.02, then about 0.04, and
                // snaps to 1 once above 0.99.
                m_curAlpha = Mathf.Lerp(m_curAlpha,1.0f,Time.deltaTime*m_speed);
                if (m_curAlpha >0.99f)
                {
                    m_curAlpha = 1.0f;
                    m_curState = RenderState.Showed;
                }            
                ChangeAlpha(m_curAlpha);
                break;
            case RenderState.Hiding:
                m_curAlpha = Mathf.Lerp(m_curAlpha, 0.0f, Time.deltaTime * m_speed);
                // Below 0.01 alpha snaps to zero and the object is deactivated; Hide(false) sets
                // only alpha and state and does not deactivate.
                if (m_curAlpha < 0.01f)
                {
                    m_curAlpha = 0.0f;
                    // 等待渐变完消 设置ActiveSelf为false
                    gameObject.SetActive(false);
                    m_curState = RenderState.Hided;
                }         
                ChangeAlpha(m_curAlpha);
                break;
        }
	}
}
