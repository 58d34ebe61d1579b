using UnityEngine;

/// <summary>
/// Keeps an effect on a bone: each LateUpdate the effect is put at the bone's position plus offset (in the
/// bone's frame when it follows the rotation too). Setting m_trans to null, or StopFollow, leaves the
/// effect where it is.
/// </summary>
public class EffectFollowBone : MonoBehaviour
{
    public Transform m_trans;
    public bool m_rotate;
    public Vector3 m_offset;

    public static EffectFollowBone AddFollow(GameObject go, Transform bone, bool rotate)
    {
        return AddFollow(go, bone, rotate, Vector3.zero);
    }

    public static EffectFollowBone AddFollow(GameObject go, Transform bone, bool rotate, Vector3 offset)
    {
        EffectFollowBone follow = go.GetComponent<EffectFollowBone>();
        if (follow == null)
        {
            follow = go.AddComponent<EffectFollowBone>();
        }
        follow.m_trans = bone;
        follow.m_rotate = rotate;
        follow.m_offset = offset;
        follow.enabled = true;
        follow.Follow();
        return follow;
    }

    public void StopFollow()
    {
        m_trans = null;
    }

    void LateUpdate()
    {
        Follow();
    }

    private void Follow()
    {
        if (m_trans == null)
        {
            return;
        }
        if (m_rotate)
        {
            transform.rotation = m_trans.rotation;
            transform.position = m_trans.position + m_trans.rotation * m_offset;
        }
        else
        {
            transform.position = m_trans.position + m_offset;
        }
    }
}
