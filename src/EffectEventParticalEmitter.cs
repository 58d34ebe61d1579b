/// <summary>
/// Switches the emit flag of the assigned emitter on or off to match the play state.
/// </summary>
public class EffectEventParticalEmitter : EffectBaseRole
{
    public UnityEngine.ParticleEmitter m_emitter;
    public override void SetPlay(bool play)
    {
        m_emitter.emit = play;
    }
}
