/*
 * Plain data for one double-reward activity: title, icon, icon scale, description.
 */
using UnityEngine;


public class DoubleRewardInfo
{
    public DoubleActivity id;
    public string title;
    public string icon;
    public float iconScale;
    public string actDesc;
}
