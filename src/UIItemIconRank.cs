/*
 * Lays out a grid of item icons, rowMaxNum per row, centred horizontally on firstPositionX, and
 * shows owned versus required counts for each item. Init grows itemIconList by cloning oneIcon
 * when there are more entries than icons. ShowIconData then positions, fills and activates one
 * icon per entry and hides the rest. isOk reports whether every cost is covered.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemIconRank : MonoBehaviour
{
    public int rowMaxNum = 3;
    public List<UIItemIcon> itemIconList;
    public UIItemIcon oneIcon;
    public float firstPositionX;
    public float verticalX;
    public float vecticalY;
    public bool isOk;

    private List<UIItemIcon> activeItemIconList = new List<UIItemIcon>();

    public List<UIItemIcon> GetActiveIconList()
    {
        return activeItemIconList;
    }

    public void Init(List<string[]> iconData, bool isTest = false)
    {
        activeItemIconList.Clear();
        // The first column shifts left by one step per extra column so the row stays centred. With
        // rowMaxNum 3, firstPositionX 0 and verticalX 50, two items start at -50 and land at -50
        // and 50, while three or more start at -100.
        float firstBeginPositionX = firstPositionX - ((iconData.Count < rowMaxNum ? iconData.Count : rowMaxNum) - 1) * verticalX;
        if (iconData.Count <= itemIconList.Count)
        {
            ShowIconData(iconData, firstBeginPositionX, isTest);
        }
        else
        {
            // Clones stay in itemIconList for later reuse. The list never shrinks; surplus icons
            // are hidden instead.
            for (int i = itemIconList.Count; i < iconData.Count; i++)
            {
                GameObject go = GameObject.Instantiate(oneIcon.gameObject) as GameObject;
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                // Clones are named with a two-digit index, so index 3 gives a _03 suffix.
                go.name = oneIcon.name + "_" + i.ToString().PadLeft(2, '0');
                itemIconList.Add(go.GetComponent<UIItemIcon>());
            }

            ShowIconData(iconData, firstBeginPositionX, isTest);
        }
    }

    private void ShowIconData(List<string[]> iconData, float firstBeginPositionX, bool isTest)
    {
        bool result = true;
        int iconIndex = 0;
        foreach (var iconArr in iconData)
        {
            // Integer division gives the row and the remainder gives the column. With 3 per row,
            // entry 4 goes to row 1, column 1, one vecticalY below oneIcon's y.
            float positionY = oneIcon.transform.localPosition.y - iconIndex / rowMaxNum * vecticalY;
            float positionX = firstBeginPositionX + iconIndex % rowMaxNum * 2 * verticalX;
            string itemId = iconArr[0];
            // In test mode, icons are placed and shown without item data or count checks, so isOk
            // stays true.
            if (!isTest)
            {
                int costItemNum = int.Parse(iconArr[1]);
                int haveItemNum = UIGetItemNum.GetitemNum(itemId);
                string itemText;

                if (!SetNumText(itemId, costItemNum, haveItemNum, out itemText))
                {
                    result = false;
                }
                itemIconList[iconIndex].Init(itemId, itemText, false, ItemTipsType.ItemBigTips);
            }
            itemIconList[iconIndex].transform.localPosition = new Vector3(positionX, positionY, 0);
            itemIconList[iconIndex].gameObject.SetActive(true);
            activeItemIconList.Add(itemIconList[iconIndex]);
            iconIndex++;
        }

        isOk = result;

        //隐藏不需要的多余icon
        for (int i = iconIndex; i < itemIconList.Count; i++)
        {
            itemIconList[i].gameObject.SetActive(false);
        }
    }

    private bool SetNumText(string costItemId, int costItemNum, int haveItemNum, out string itemText)
    {
        bool result = false;
        string tempCorlor = string.Empty;
        if (costItemNum > haveItemNum)
        {
            tempCorlor = "[ff0000]";
            result = false;
        }
        else
        {
            tempCorlor = "[ffffff]";
            result = true;
        }

        string haveNumText = costItemId == Money.GoldItemId ? Money.GetGoldShow(haveItemNum, 1000000) : haveItemNum.ToString();
        string needNumText = costItemId == Money.GoldItemId ? Money.GetGoldShow(costItemNum, 100000) : costItemNum.ToString();
        // For example, needing 5 while owning 3 gives a red 3 followed by a white /5 and returns
        // false. Gold amounts are formatted with Money.GetGoldShow instead of plain numbers.
        itemText = tempCorlor + haveNumText + "[ffffff]/" + needNumText;

        return result;
    }
}
