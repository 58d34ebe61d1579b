/*
 * Shows one entry by passing its first two strings to an item icon.
 */
using UnityEngine;

public class UIShopGiftItem : MonoBehaviour
{
    public UIItemIcon itemIcon;

    public void InitItemData(string[] data)
    {
        itemIcon.Init(data[0], data[1]);
    }
}
