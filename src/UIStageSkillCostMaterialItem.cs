/*
 * Row widget holding the icon and cost label of a skill-level cost.
 */
using UnityEngine;

public class UIStageSkillCostMaterialItem : MonoBehaviour
{
    public UIItemEx itemEx;
    public UIItemIcon itemIcon;
    public UILabel cost;
}
