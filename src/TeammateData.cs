/// <summary>
/// Plain record for one team member, filled by TeamData.ParseTeam; TeammateType matches the
/// server's type values 1 and 2.
/// </summary>
public class TeammateData
{
    public string name;
    public int level;
    public int capacity; //战斗力
    public string heroId;
    public TeammateType type;
    public long teammateID;
    public int hasBattleNum;
    public int maxBattleNum;
    public bool isFriend;

    public enum TeammateType
    {
        Captain = 1,
        Member = 2,
    }
}
