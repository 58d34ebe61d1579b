/*
 * Holds the inspector references for one share-task row; ActivityShare.UpdatePanel fills these
 * fields and binds the three buttons.
 */
using UnityEngine;

public class ActivityShareItem : MonoBehaviour 
{
    public UILabel title;

    public UiLableAndSprite lableSpr;
    public UIItemExGroup group;

    public UILabel progress;
    public UIItemEx state;
    public UIButton btnUnShare;
    public UIButton btnShare;
    public UIButton btnGetReward;
}
