/*
 * Fills one row of an equipment tip from an AttributeTip.Tip. Attribute rows show the name and a
 * color-tagged plus value. Other rows show plain text, with an optional activated or not-activated
 * marker.
 */
using UnityEngine;

/// <summary>
/// 用于装备tips中的属性显示
/// </summary>
public class UIItemEquipText : MonoBehaviour
{
    public UILabel attriText;
    public UILabel activeText;

    public void Init(AttributeTip.Tip attri)
    {
        if (attri.IsAttributeTip())
        {
            string orangeStr = "[36dbfe]";
            attriText.text = attri.uitext + ": " + orangeStr + "+" + attri.uiValue;
        }
        else
        {
            attriText.text = attri.uitext;

            // The marker label is optional, and a null activeText is skipped in both branches.
            // Rows with isActiveShow false hide the marker so that a reused row does not keep an
            // old one.
            if (attri.isActiveShow)
            {
                if (activeText != null)
                {
                    activeText.gameObject.SetActive(true);
                    if (attri.isActive)
                    {
                        activeText.text = StrUtil.GetStr("(已激活)");
                    }
                    else
                    {
                        activeText.text = StrUtil.GetStr("[969696](未激活)");
                    }
                }
            }
            else
            {
                if (activeText != null)
                {
                    activeText.gameObject.SetActive(false);
                }
            }
        }
    }
}
