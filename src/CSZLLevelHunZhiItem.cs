/*
 * View references for one hunZhi upgrade row; CSZLLevel sets type and passes State values to
 * itemEx.SetState.
 */
using UnityEngine;

public class CSZLLevelHunZhiItem : MonoBehaviour 
{
    public UIItemEx itemEx;
    public UISprite icon;
    public UILabel lv;
    public UILabel desc;
    public UILabel spend;
    public GameObject fxLevelUp;
    [HideInInspector]
    public int type;

    public enum State
    {
        normal = 0,
        canAdd,
        max
    }
}
