/// <summary>
/// The role's voice-line listeners (BaseRole.voiceListen). roleSkillStart keeps how many of the
/// role's skill starts it has heard; a model change resets it, so the new model's lines start
/// from the given count.
/// </summary>
public class RoleVoiceListen
{
    public class Listen
    {
        public int count;

        public void Reset(int count)
        {
            this.count = count;
        }
    }

    public Listen roleSkillStart = new Listen();
}
