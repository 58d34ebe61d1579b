/*
 * Fades the alpha of a role's body mesh over time. Begin ends any fade already running on the
 * object, adds this component if it is missing, and starts a new fade. Init finds model/body_mesh
 * and its SkinnedMeshRenderer, records the shared material and a per-renderer instance, and reads
 * the starting alpha. Each Update lerps the alpha on the instance until the duration passes. End
 * then restores the shared material, can deactivate the object, and clears all state. Disabling
 * the component ends the fade in the same way.
 */
using UnityEngine;
using CE;

public class RoleRenderAlpha : MonoBehaviour
{
    /// <summary>
    /// Shared material captured at start; End puts it back on the renderer, which drops the faded
    /// instance.
    /// </summary>
    private Material m_shareMaterial;
    /// <summary>
    /// Per-renderer instance that receives the alpha changes, so the shared material itself is
    /// never written.
    /// </summary>
    private Material m_changeMaterial;
    private Renderer m_render;
    private GameObject m_go;

    private bool m_playing;
    private float m_from;
    private float m_to;
    private float m_beginTime;
    private float m_duration;
    private bool m_endHide;
    /// <summary>
    /// Alpha the material had before the fade. The from and to values are fractions of this alpha.
    /// </summary>
    private float m_beginAlpha;

    public static void Begin(GameObject goRole, float from, float to, float duration, bool hide)
    {
        CheckEnd(goRole);
        goRole.AddMissingComponent<RoleRenderAlpha>().Init(goRole, from, to, duration, hide);
    }

    public static void CheckEnd(GameObject goRole)
    {
        RoleRenderAlpha rra = goRole.GetComponent<RoleRenderAlpha>();
        if (rra != null)
        {
            rra.End();
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        End();
    }

    void Update()
    {
        Simple();
    }

    void Init(GameObject goRole, float from, float to, float duration, bool hide)
    {
        Reset();
        // The object is activated first, so a hidden role can fade in.
        goRole.SetActive(true);
        // Set before the lookups so that the End calls on failure do their cleanup, because End
        // returns at once when nothing is playing.
        m_playing = true;
        m_go = goRole;

        Transform bodyMesh = goRole.transform.Find("model/body_mesh");
        if (bodyMesh == null)
        {
            Debuger.LogError(string.Format("找不到{0}body_mesh", goRole.name));
            End();
            return;
        }
        SkinnedMeshRenderer render = bodyMesh.GetComponent<SkinnedMeshRenderer>();
        if (render == null)
        {
            Debuger.LogError(string.Format("找不到{0}的body_mesh的SkinnedMeshRenderer", goRole.name));
            End();
            return;
        }
        m_render = render;

        m_endHide = hide;
        m_from = Mathf.Clamp01(from);
        m_to = Mathf.Clamp01(to);
        m_duration = duration;
        m_beginTime = Time.time;

        m_shareMaterial = m_render.sharedMaterial;
        // Reading material gives this renderer its own instance, and Simple changes only that
        // instance.
        m_changeMaterial = m_render.material;

        // Runs before the first Simple, so the start alpha is known and the shader is swapped
        // before any alpha is written.
        InitAlpha();
        Simple();
    }

    void InitAlpha()
    {
        // Prefers the shared material and falls back to the instance. If none of the three colour
        // properties exists, m_beginAlpha keeps the 1.0 set by Reset. _TintColor wins over _Color,
        // which wins over _MainColor.
        Material mat = m_shareMaterial != null ? m_shareMaterial : m_changeMaterial;
        if (mat != null)
        {
            string propertyName = null;
            if (mat.HasProperty("_TintColor"))
            {
                propertyName = "_TintColor";
            }
            else if (mat.HasProperty("_Color"))
            {
                propertyName = "_Color";
            }
            else if (mat.HasProperty("_MainColor"))
            {
                propertyName = "_MainColor";
            }

            if (!string.IsNullOrEmpty(propertyName))
            {
                Color c = mat.GetColor(propertyName);
                m_beginAlpha = c.a;
            }
        }

        // unlit/texture shader 换成alpha 版本
        if (m_changeMaterial != null && m_changeMaterial.shader.name == "Unlit/Texture")
        {
            // If the alpha shader is missing, the material keeps Unlit/Texture and the fade still
            // runs on it.
            Shader shader = Shader.Find("Unlit/Texture_alpha");
            if (shader == null)
            {
                Debuger.LogError("找不到shader:Unlit/Texture_alpha");
                return;
            }
            m_changeMaterial.shader = shader;
        }
    }

    void Reset()
    {
        m_shareMaterial = null;
        m_changeMaterial = null;
        m_render = null;
        m_go = null;

        m_playing = false;
        m_beginTime = 0;
        m_duration = 1.0f;
        m_endHide = false;
        m_beginAlpha = 1.0f;
    }

    void Simple()
    {
        // Does nothing when no fade is active or when Init failed before the instance was taken.
        if (!m_playing || m_changeMaterial == null)
        {
            return;
        }
        // Example: begin 2.0, duration 0.5 and now 2.25 give t = 0.5. Once t reaches 1 it is
        // capped there, and that frame becomes the last one.
        float t = (Time.time - m_beginTime) / m_duration;
        bool end = false;
        if (t >= 1.0f)
        {
            t = 1.0f;
            end = true;
        }

        string propertyName = null;
        if (m_changeMaterial.HasProperty("_TintColor"))
        {
            propertyName = "_TintColor";
        }
        else if (m_changeMaterial.HasProperty("_Color"))
        {
            propertyName = "_Color";
        }
        else if (m_changeMaterial.HasProperty("_MainColor"))
        {
            propertyName = "_MainColor";
        }
        else
        {
            Debuger.LogError("材质找不到可以改变透明度的属性");
            End();
            return;
        }

        Color c = m_changeMaterial.GetColor(propertyName);
        // Alpha runs from m_beginAlpha*from to m_beginAlpha*to. For example, begin alpha 0.8, from
        // 1, to 0 and t 0.5 give 0.4.
        c.a = Mathf.Lerp(m_beginAlpha * m_from, m_beginAlpha * m_to, t);

        m_changeMaterial.SetColor(propertyName, c);


        // The final value is written before End, even though End then swaps the shared material
        // back.
        if (end)
        {
            End();
        }
    }

    public void End()
    {
        // Makes repeated calls harmless, since Begin, OnDisable, Simple and Init can all reach
        // End.
        if (!m_playing)
        {
            return;
        }
        // 1
        m_playing = false;
        // 2
        if (m_shareMaterial != null && m_render != null)
        {
            // Restoring the shared material removes the faded instance from the renderer, so the
            // role shows its original alpha again unless it is hidden below.
            m_render.sharedMaterial = m_shareMaterial;
        }
        // 3
        if (m_endHide && m_go != null)
        {
            // Deactivating triggers OnDisable, which calls End again; clearing m_playing in step 1
            // makes that second call return at once.
            m_go.SetActive(false);
        }
        // 4
        Reset();
    }
}
