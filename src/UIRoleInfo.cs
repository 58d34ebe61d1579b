/*
 * Holds ten labels for a role's attribute values, from hpValue to parryValue, and an Init entry
 * point that takes a RoleAttributeAgent.
 */
using UnityEngine;

public class UIRoleInfo : MonoBehaviour 
{
    
    public UILabel hpValue;
    public UILabel mpValue;
    public UILabel defenseValue;
    public UILabel baseDamageValue;
    public UILabel skillDamageValue;
    public UILabel speedValue;
    public UILabel criticalValue;
    public UILabel tenacityValue;
    public UILabel destoryValue;
    public UILabel parryValue;

    public void Init(RoleAttributeAgent attribute)
    {
        
    }
}
