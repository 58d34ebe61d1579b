/*
 * Swings a named colour property on a renderer's material back and forth between two colours, and
 * stops after duration seconds when duration is positive. OnEnable finds the renderer and records
 * the start time; Update does the blending.
 */
using UnityEngine;

public class RendererChangeColor : MonoBehaviour
{
    public Transform target;
    private float m_time;
    private Material m_material;
    private Renderer m_render = null;
    public Color colorStart = Color.red;
    public Color colorEnd = Color.green;
    public string changeValueName = "_TintColor";
    public float duration = 1.0f;
    public float speed = 0.1f;
    void Update()
    {
        if (m_render == null)
        {
            return;
        }
        // Rises from 0 to 1 over speed seconds, then falls back, repeating.
        float var = Mathf.PingPong(Time.time - m_time, speed) / speed;

        // Renderer.material gives this renderer its own material instance, so other objects
        // sharing the original material are not tinted.
        m_render.material.SetColor(changeValueName, Color.Lerp(colorStart, colorEnd, var));

        if (Time.time - m_time > duration && duration > 0)
        {
            enabled = false;
        }
    }
    void OnEnable()
    {
        m_time = Time.time;
        Transform t = target == null ? transform : target;
        // The renderer on the target comes first, then the target's parent's.
        m_render = t.GetComponent<Renderer>();
        // If neither has a renderer, m_render stays null and Update does nothing.
        if (m_render == null)
        {
            if (t.parent != null)
            {
                m_render = t.parent.GetComponent<Renderer>();
            }
        }
    }
    void OnDisable()
    { 
         
    }
}
