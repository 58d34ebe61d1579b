/*
 * Shows one reward entry. Diamonds, gold, experience, or any item when isShowSmall is set use a
 * small sprite and a plain amount label. All other items show the full item icon.
 */
using UnityEngine;

public class UIMissionRewardData : MonoBehaviour
{
    //link information
    public UISprite icon;//经验的图片
    public UIClipSprite image;//物品的图片
    public UILabel amount;
    public UIItemIcon itemIcon;
    public GameObject suipian;//碎片标示

    public void Init(string itemId, float num, bool isShowSmall = false)//是否显示小图标
    {
        bool isNumShow = false;
        bool isExperience = false;

        // The currency, experience and isShowSmall cases share this path and hide the icon and the
        // suipian marker.
        if (itemId == Money.RmbItemId || itemId == Money.GoldItemId || itemId == ItemPrototypeLoad.experience || isShowSmall)
        {
            icon.gameObject.SetActive(false);
            suipian.SetActive(false);
            if (itemId == ItemPrototypeLoad.experience)
            {
                // Experience uses a wider 42 by 28 sprite. The other cases here are 28 by 28.
                image.width = 42;
                image.height = 28;
                isExperience = true;
            }
            else
            {
                image.width = 28;
                image.height = 28;
            }
            isNumShow = true;
            amount.text = num.ToString();
            UIHelper.AutoSetItemIconByID(image, itemId, isNumShow,isExperience);
        }
        else
        {
            icon.gameObject.SetActive(true);
            // The float count is cast to int, so 2.7 shows as 2.
            itemIcon.Init(itemId, (int)num, true, false, ItemTipsType.ItemSmallTips);
        }
    }
}
