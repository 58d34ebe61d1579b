/*
 * Lays out a horizontal row of item icons from a list of string pairs. It reuses the icons already
 * in itemIconList, clones the first one for any extra entries and hides the surplus. The row is
 * centred on firstPosition.x with verticalX between neighbours, and each icon keeps its own local
 * y.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI物品ICON排布
/// </summary>
public class UIItemIconArrange : MonoBehaviour
{
    //设置第一个位置的坐标
    public Vector3 firstPosition;
    //垂直整数
    public float verticalX;
    //物品列表
    public List<UIItemIcon> itemIconList = new List<UIItemIcon>();

    /// <summary>
    /// Element 0 and element 1 of each entry go to UIItemIcon.Init. itemIconList must hold at least
    /// one icon, because clones are made from index 0 and parented beside it.
    /// </summary>
    public void Init(List<string[]> itemDataList)
    {
        int shownCount = 0;
        for (int i = 0; i < itemDataList.Count; i++)
        {
            if (i < itemIconList.Count)
            {
                //直接初始化数据
                itemIconList[i].Init(itemDataList[i][0], itemDataList[i][1]);
                itemIconList[i].gameObject.SetActive(true);
            }
            else
            {
                // Clones are appended to the list, so it grows across calls, and later calls reuse
                // the clones instead of instantiating again.
                GameObject go = Instantiate(itemIconList[0].gameObject) as GameObject;
                UIItemIcon uiItemIcon = go.GetComponent<UIItemIcon>();
                go.transform.parent = itemIconList[0].transform.parent;
                //调试
                go.transform.localScale = Vector3.one;
                // Scale and position are reset after reparenting; the final x is set in the layout
                // loop below.
                go.transform.localPosition = Vector3.zero;
                go.name = itemIconList[0].gameObject.name + "_" + i.ToString().PadLeft(2, '0');
                uiItemIcon.Init(itemDataList[i][0], itemDataList[i][1]);
                itemIconList.Add(uiItemIcon);
            }
            shownCount++;
        }

        for (int i = shownCount; i < itemIconList.Count; i++)
        {
            itemIconList[i].gameObject.SetActive(false);
        }

        //位置埋值
        float firstPositionX = firstPosition.x;
        //根据点的数量是偶数或者奇数，调整，firstPosition的x
        if (itemDataList.Count % 2 == 0)//偶数
        {
            // Even count example: 4 items with verticalX 100 move the start by 50 + 100 = 150,
            // giving x offsets -150, -50, 50, 150 around firstPosition.x.
            int j = itemDataList.Count / 2;
            for (int i = 0; i < j; i++)
            {
                if (i == 0)
                {
                    firstPositionX -= verticalX / 2;
                }
                else
                {
                    firstPositionX -= verticalX;
                }
            }
        }
        else
        {
            // With an odd count the middle item sits on firstPosition.x: 3 items with verticalX
            // 100 start at -100, giving -100, 0, 100.
            int j = itemDataList.Count / 2;
            for (int i = 0; i < j; i++)
            {
                firstPositionX -= verticalX;
            }
        }
        //排布
        for (int i = 0; i < itemDataList.Count; i++)
        {
            itemIconList[i].transform.localPosition = new Vector3(firstPositionX + i * verticalX, itemIconList[i].transform.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Returns the icon at that index with no range check; after Init, the visible icons are those
    /// below the data count.
    /// </summary>
    public UIItemIcon Get(int index)
    {
        return itemIconList[index];
    }
}
