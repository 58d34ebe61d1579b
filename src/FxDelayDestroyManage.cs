/*
 * Destroys an effect object after a delay measured in real time, after first letting each listed
 * part wind down. The component is disabled in Awake, so Update only counts down after
 * DestroyDelay turns it on and records the start time. At that point, each enabled part gets
 * PrepareDestroy. Once m_delayTime real seconds have passed, the object goes back to the pool or
 * is destroyed.
 */
using System;
using UnityEngine;
/// <summary>
/// 技能删除 组件
/// </summary>
public class FxDelayDestroyManage : MonoBehaviour
{

    public FxBaseDelayDestroy[] m_fxList = null;
    public float m_delayTime = 1;
    public bool m_delayFollow = true;
    private float m_recordTime = 0;
    [NonSerialized]
    public bool m_usePool = true;

    void Update()
    {
        var recordTime = GetTime();
        // realtimeSinceStartup ignores Time.timeScale, so the delay is the same in slow motion or
        // while paused.
        if (recordTime - m_recordTime >= m_delayTime)
        {
            if (m_usePool)
            {
                ObjectPool.DestroyImpl(gameObject);
                // Disabling stops the pooled object from being released again on later frames.
                enabled = false;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
    void OnEnable()
    {
        foreach(var i in m_fxList)
        {
            if (i != null)
            {
                i.FxActive();
            }
        }
    }
    void Awake()
    {
        enabled = false;
    }

    void OnDisable()
    {
        // Keeps the component disabled after the object is reactivated, so the countdown only
        // restarts through DestroyDelay.
        enabled = false;
    }

    float GetTime()
    {
        return Time.realtimeSinceStartup;
    }
    public void DestroyDelay()
    {
        enabled = true;
        m_recordTime = GetTime();
        foreach (var i in m_fxList)
        {
            if (i != null && i.enabled == true)
            {
                i.PrepareDestroy(m_delayTime);
            }
        }
        // When m_delayFollow is false, the effect stops following its bone while it fades.
        if (m_delayFollow == false)
        {
            var followBone = gameObject.GetComponent<EffectFollowBone>();
            if (followBone != null)
            {
                followBone.StopFollow();
            }
        }
    }
}
