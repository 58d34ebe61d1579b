/*
 * Adds a material to a target and, for a limited time, swings one of its shader colours back and
 * forth between two values. OnEnable attaches the material through EffectBaseChangeMaterial.
 * Update ping-pongs the colour until the duration passes and then disables the component, and
 * OnDisable removes the material again.
 */
using UnityEngine;

public class EffectBuffChangeColor : EffectMeshBase
{
    public Transform target;
    [PackTool.Pack]
    public Material m_material=null;
    private float m_time;
    public Color colorStart = Color.red;
    public Color colorEnd = Color.green;
    public string changeValueName = "_TintColor";
    public float duration = 1.0f;
    public float speed = 0.1f;
    public bool m_isChangeMaterial = true;
    public bool m_useOldTexture = true;
    EffectBaseChangeMaterial changeMaterial;
    /// <summary>
    /// Created on first use, so it exists whichever of OnEnable, Update or OnDisable runs first.
    /// </summary>
    EffectBaseChangeMaterial m_changeMaterial 
    {
        get
        {
            if (changeMaterial == null)
            {
                changeMaterial = new EffectBaseChangeMaterial();
            }
            return changeMaterial;
        }
    }
    void Update()
    {
        if (m_changeMaterial.m_render == null)
        {
            return;
        }
        // PingPong over speed seconds, divided by speed, goes 0 to 1 and back. With speed 0.1, the
        // colour is halfway after 0.05 seconds and at colorEnd after 0.1.
        float var = Mathf.PingPong(Time.time - m_time, speed) / speed;

        m_changeMaterial.m_material.SetColor(changeValueName, Color.Lerp(colorStart, colorEnd, var));

        // A duration of 0 or less keeps the effect running until it is disabled elsewhere.
        if (Time.time - m_time > duration && duration > 0)
        {
            enabled = false;
        }
    }
    void OnEnable()
    {
        m_time = Time.time;
        // Uses this transform when no target is set. If the material cannot be added, the
        // component switches itself off.
        if (m_changeMaterial.AddMaterial(target == null ? transform : target, m_material, !m_isChangeMaterial, m_useOldTexture) == false)
        {
            enabled = false;
            return;
        }
    }
    void OnDisable()
    {
        if (m_changeMaterial.m_render == null || m_changeMaterial.m_material==null)
        {
            return;
        }

        m_changeMaterial.RemoveMaterial();
        m_changeMaterial.m_material.color = Color.black;
    }
}
