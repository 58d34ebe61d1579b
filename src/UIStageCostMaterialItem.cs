/*
 * Row widget for a stage-up cost; equipId stays -1 until an equipment is picked, and enState names
 * the row states.
 */
using UnityEngine;

public class UIStageCostMaterialItem : MonoBehaviour
{
    public UIItemEx itemEx;
    public UIItemIcon itemIcon;
    public UILabel cost;

    [System.NonSerialized]
    public CostMaterial costMaterial;
    [System.NonSerialized]
    public int equipId = -1;

    public enum enState : int
    {
        canAdd,
        cannotAdd,
        ok,
    }
}
