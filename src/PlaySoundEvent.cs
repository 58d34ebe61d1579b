/// <summary>
/// 播放声音
/// </summary>
public class PlaySoundEvent : BaseEvent
{
	public const string NAME = "播放声音";
	
	public override bool effectImpl(BaseRole source, BaseRole target, string param, UnityEngine.Vector3 point)
	{
		if( target == null || target.transform == null )
			return false;

		// Plays the sound named by param at the target's transform; a missing target or transform
		// fails the event.
		SndManage.PlayEffectSnd(param, target.transform, 1);
		
		return true;
	}
}
