using UnityEngine;

/// <summary>
/// Lets a model's frame effects play when its animation is driven from outside the battle controllers
/// (plots, CG): when the model starts a new clip and no effect manager is running for it, the managers
/// (this object's, or with SetCheckMulti every one below it) are told to play that clip's effects.
/// </summary>
public class EffectCGTrigger : MonoBehaviour
{
    private bool m_checkMulti;
    private string m_lastClip;

    public void SetCheckMulti(bool checkMulti)
    {
        m_checkMulti = checkMulti;
    }

    private Animation FindAnimation()
    {
        Animation ani = GetComponent<Animation>();
        if (ani == null && transform.parent != null)
        {
            ani = transform.parent.GetComponentInChildren<Animation>();
        }
        return ani;
    }

    void Update()
    {
        Animation ani = FindAnimation();
        if (ani == null)
        {
            return;
        }
        string clip = null;
        foreach (AnimationState state in ani)
        {
            if (state.enabled && ani.IsPlaying(state.name))
            {
                clip = state.name;
                break;
            }
        }
        if (clip == m_lastClip)
        {
            return;
        }
        m_lastClip = clip;
        if (clip == null)
        {
            return;
        }
        EffectTriggerManage[] manages = m_checkMulti ? GetComponentsInChildren<EffectTriggerManage>() : GetComponents<EffectTriggerManage>();
        foreach (EffectTriggerManage manage in manages)
        {
            if (!manage.enabled)
            {
                manage.PlayAni(clip);
            }
        }
    }
}
