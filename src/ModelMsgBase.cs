using UnityEngine;

/// <summary>
/// On a role's model: takes the role's death. With m_playDeadAnimation the model plays its own dead
/// animation (m_deadAnimation) instead of the fall-down the role logic would do.
/// </summary>
public class ModelMsgBase : MonoBehaviour
{
    public bool m_playDeadAnimation = false;
    public string m_deadAnimation = "dead";

    public virtual void MsgDead()
    {
        if (!m_playDeadAnimation)
        {
            return;
        }
        Animation ani = GetComponentInChildren<Animation>();
        if (ani != null && ani[m_deadAnimation] != null)
        {
            ani[m_deadAnimation].wrapMode = WrapMode.ClampForever;
            ani.Play(m_deadAnimation);
        }
    }
}
