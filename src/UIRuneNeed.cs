/*
 * Shows one material requirement as an item icon and a have/need label.
 */
using UnityEngine;

public class UIRuneNeed : MonoBehaviour
{
    public UIItemIcon m_item_icon;
    public UILabel m_value_lable;

    private string[] dataArr;
    private string leftStr= string.Empty;
    public void SetData(string id)
    {
        // Expects "itemId|count"; without a '|' the second part is missing and indexing it throws.
        dataArr=id.Split('|');
        m_item_icon.itemTipsType = default(ItemTipsType);
        m_item_icon.Init(dataArr[0], 0, false, false, default(ItemTipsType));
        int haveNum=UIGetItemNum.GetitemNum(dataArr[0]);
        int needNum;
        // If the count does not parse, the icon is still set but the label keeps its old text.
        if (int.TryParse(dataArr[1], out needNum))
        {
            string haveStr = Money.GetGoldShow(haveNum, 1000000);
            //颜色处理
            if (haveNum < needNum)
            {
                leftStr="[fb3939]"+haveStr;
            }
            else
            {
                leftStr = "[ffffff]"+haveStr;
            }
            string needStr = needNum.ToString();
            //临时处理，防止fb,双层颜色问题
            m_value_lable.text = leftStr + "/" + needStr;
        }
    }
}
