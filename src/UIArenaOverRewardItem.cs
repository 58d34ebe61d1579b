/*
 * Fills one arena-end reward slot from UIArenaOverRewardItemData; null data leaves the slot
 * unchanged.
 */
using UnityEngine;

public class UIArenaOverRewardItem : MonoBehaviour
{
    public UITexture itemIconTex;//道具Icon

    public UILabel itemNameTxt;//道具名称
    public UILabel itemValueTxt;//道具数量

    public UISprite itemFrameBorederSprite;
    public UITexture itemFrameBorderTex;
    public UISprite itemIconSprite;


    public void SetRewardItem(UIArenaOverRewardItemData itemData)
    {
        if (itemData == null) return;

        UIHelper.SetItemIcon(itemIconSprite, itemData.itemIconId, false);
        // The frame border name goes through the same icon setter used for the item icon.
        UIHelper.SetItemIcon(itemFrameBorederSprite, itemData.itemFrameBorderName, false);
        itemNameTxt.text = itemData.itemName;
        itemValueTxt.text = itemData.itemValue;
    }
}
