/*
 * Fills a generic item icon object. The root UISprite gets the item's quality frame, each direct
 * child UIClipSprite gets the item picture, and each direct child UILabel shows the count or is
 * hidden when the count is 0.
 */
using UnityEngine;

public class UIIcon
{
    public static void SetItemIcon(GameObject go, string itemId, int num = 0)
    {
        UISprite uiSprite = go.GetComponent<UISprite>();
        if (uiSprite != null)
        {
            UIHelper.SetUISpriteTexture(uiSprite, ItemQualityLoad.GetPropsframeByItemId(itemId));
        }

        // Only direct children are searched, so deeper sprites and labels are left alone.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            UIClipSprite ast1 = go.transform.GetChild(i).GetComponent<UIClipSprite>();
            if (ast1 != null)
            {
                UIHelper.AutoSetItemIconByID(ast1, itemId);
            }

            UILabel ast2 = go.transform.GetChild(i).GetComponent<UILabel>();
            if (ast2 != null)
            {
                if (num == 0)
                {
                    ast2.gameObject.SetActive(false);
                }
                else
                {
                    ast2.gameObject.SetActive(true);
                    ast2.text = num.ToString();
                }
            }
        }
    }
}
