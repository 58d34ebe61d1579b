/*
 * Plain display data for one reward slot; index starts at -1.
 */
using UnityEngine;

public class UIArenaOverRewardItemData
{
    public string itemIconId;

    public string itemName;

    public string itemValue;
    
    public string itemFrameBorderName;

    public int index = -1;
}
