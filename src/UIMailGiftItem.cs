/*
 * Shows one gift slot of a mail with its item icon and count, and shows the claimed mark only when
 * the gift has been taken.
 */
using UnityEngine;

public class UIMailGiftItem : MonoBehaviour {
    public UISprite isGetMark;
    public UIItemIcon itemIcon;
    bool isGet;

    public void SetValue(Mail.ItemData giftData)
    {
        itemIcon.Init(giftData.itemID, giftData.itemNum, false, false, ItemTipsType.ItemSmallTips);
        isGet = giftData.isGet;
        
        if (isGet)
        {
            isGetMark.gameObject.SetActive(true);
        }
        else
        {
            isGetMark.gameObject.SetActive(false);
        }

    }
}
