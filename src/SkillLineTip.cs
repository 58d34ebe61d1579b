using UnityEngine;

/// <summary>
/// On a line range-tip prefab: SetLenght stretches the strip to a length (world units) along z, keeping
/// its width; m_baseLength is the prefab's own length at scale 1.
/// </summary>
public class SkillLineTip : MonoBehaviour
{
    public float m_baseLength = 1f;

    public void SetLenght(float length)
    {
        Vector3 scale = transform.localScale;
        scale.z = m_baseLength > 0 ? length / m_baseLength : length;
        transform.localScale = scale;
    }
}
