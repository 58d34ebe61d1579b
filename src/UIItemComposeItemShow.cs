/*
 * Fills one compose category: its title and one icon per compose config, in list order, up to the
 * number of icons. Leftover icons are hidden and lose their click handler. Clicking an icon moves
 * the panel's selection marker onto it and shows that config.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIItemComposeItemShow : MonoBehaviour
{
    public UILabel titleName;
    public List<UIItemIcon> showItemList = new List<UIItemIcon>();
    /// <summary>
    /// 完成初始化
    /// </summary>
    public void Init(UIItemComposeConfigTypeData typeData)
    {
        titleName.text = typeData.name;
        int index = 0;
        foreach (var item in showItemList)
        {
            if(index < typeData.itemComposeConfigList.Count)
            {
                UIItemComposeConfig composeConfig = typeData.itemComposeConfigList[index];
                item.gameObject.SetActive(true);
                
                item.Init(composeConfig.targetId, composeConfig.targetNum, false, false, ItemTipsType.ItemSmallTips);
                item.index = index;
                // composeConfig is declared inside the loop body, so each handler keeps its own
                // config; indexx locates the clicked icon for the marker.
                item.onClickFuncIndex = (int indexx) => {
                    Transform chooseT = UIItemComposePanel.instance.choosedTrans;
                    chooseT.gameObject.SetActive(true);
                    chooseT.parent = showItemList[indexx].transform;
                    chooseT.localPosition = Vector3.zero;
                    UIItemComposePanel.instance.DealShow(composeConfig);
                };
            }
            else
            {
                item.onClickFunc = null;
                item.gameObject.SetActive(false);
            }
            index++;
        }
    }

}
