/// <summary>
/// Holds only a back-reference to its owning EquipRoleAgent and defines no other behavior.
/// </summary>
public class EquipForgeAgent
{
    private EquipRoleAgent m_equipAgent;

    public EquipForgeAgent(EquipRoleAgent equipAgent)
    {
        m_equipAgent = equipAgent;
    }
}
