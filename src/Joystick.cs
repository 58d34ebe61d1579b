using UnityEngine;

/// <summary>
/// The on-screen move stick of the battle HUD. NGUI sends it OnPress and OnDrag; while held, JoystickAxis
/// is the drag from the press point over radius (pixels), clamped to length 1, x right and y up.
/// </summary>
public class Joystick : MonoBehaviour
{
    public static Joystick instance;

    public float radius = 80f;

    private bool m_holding;
    private Vector2 m_drag;
    private Vector2 m_axis;

    public bool IsHolding
    {
        get { return m_holding; }
    }

    public Vector2 JoystickAxis
    {
        get { return m_axis; }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void OnPress(bool pressed)
    {
        m_holding = pressed;
        m_drag = Vector2.zero;
        m_axis = Vector2.zero;
    }

    void OnDrag(Vector2 delta)
    {
        if (!m_holding)
        {
            return;
        }
        m_drag += delta;
        m_axis = Vector2.ClampMagnitude(m_drag / radius, 1f);
    }

    void OnDisable()
    {
        OnPress(false);
    }

    public void SetJoyStickActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
