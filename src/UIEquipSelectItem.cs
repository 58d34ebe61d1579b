/*
 * A row of the equipment picker; equipId holds the equipment shown in it.
 */
using UnityEngine;

public class UIEquipSelectItem : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public UILabel lv;
    public UISprite head;
    public UILabel typeName;
    public UIItemExGroup stars;

    [System.NonSerialized]
    public int equipId = -1;

}
