/*
 * Jitters the role's model in its local horizontal plane. Every m_rate seconds it picks random X
 * and Z offsets within ±m_amplitude and keeps the local Y, and OnExit sets X and Z back to 0. The
 * argument is "amplitude|rate|pause". On init, animation is paused for the pause time unless a
 * skill is in effect.
 */
using UnityEngine;

/// <summary>
/// 特定角色震动类
/// </summary>
public class BuffShake : Buff
{
    public const string NAME = "抖动";
    /// <summary>
    /// 时间
    /// </summary>
    private float m_timer;
    /// <summary>
    /// 振幅
    /// </summary>
    private float m_amplitude = 0.15f;
    /// <summary>
    /// 频率
    /// </summary>
    private float m_rate = 0.05f;
    /// <summary>
    /// 暂停时间
    /// </summary>
    private float m_pauseTime = 0.1f;

    public BuffShake()
    {
    }
    protected override void OnInit()
    {
        string[] para = effectArg.Split('|');
        if (para.Length == 3)
        {
            // A failed TryParse writes 0 rather than keeping the default. For example, "1|x|0.1"
            // gives a rate of 0, which moves the model on every update.
            float.TryParse(para[0], out this.m_amplitude);
            float.TryParse(para[1], out this.m_rate);
            float.TryParse(para[2], out this.m_pauseTime);
        }
        else
        {
            this.m_amplitude = 0.15f;
            this.m_rate = 0.05f;
            this.m_pauseTime = 0.1f;
        }

        if (!this.m_role.skillAgent.SkillEffecting())
        {
            this.m_role.baseController.GetAniCtrl().SetPauseTime(this.m_pauseTime);
        }

        this.m_timer = 0f;
    }
    protected override void OnUpdate()
    {
        if (this.m_role.model == null)
        {
            return;
        }
        // Example: with a rate of 0.05 and 0.02-second frames, the third frame reaches 0.06, moves
        // the model and carries 0.01 over. At most one move happens per frame.
        this.m_timer += Time.deltaTime;
        if (this.m_timer >= this.m_rate)
        {
            this.m_timer -= this.m_rate;
            Vector3 pos = Vector3.up * this.m_role.model.transform.localPosition.y;
            // The offsets replace the previous X and Z rather than adding to them, so the model
            // stays within ±amplitude of local X=0 and Z=0.
            pos += Vector3.forward * Random.Range(-this.m_amplitude, this.m_amplitude);
            pos += Vector3.right * Random.Range(-this.m_amplitude, this.m_amplitude);
            this.m_role.model.transform.localPosition = pos;
        }
    }
    protected override void OnExit()
    {
        if (this.m_role.model != null)
        {
            this.m_role.model.transform.localPosition = Vector3.up * this.m_role.model.transform.localPosition.y;
        }
    }
}
