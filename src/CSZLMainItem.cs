/*
 * Row view for one difficulty in CSZLMain; info is set there and read back on selection.
 */
using UnityEngine;

public class CSZLMainItem : MonoBehaviour 
{
    public UILabel hard;
    public UISprite icon;
    public UISprite bk;
    public UIItemEx state;
    public UILabel saoDangVip;
    public UILabel curWave;
    [HideInInspector]
    public CSZLHardInfo info;
}
