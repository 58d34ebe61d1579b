/*
 * Runs the acquisition panel for one material. Init hides all rows and puts a compose row first
 * when the item has an evolve recipe. It then lays out go-to-level rows parsed from a way string,
 * cloning the composeOneWay template as needed. The template is list entry 0 from Awake, and a
 * static instance points at the live panel until it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipComposeWayData : MonoBehaviour
{
    public static UIEquipComposeWayData instance;
    public UIItemIcon itemIcon;
    public UIEquipComposeMaterialItem nowMaterialItem;
    public UIEquipCanConposeData canComposeData;
    public UIEquipComposeOneWay composeOneWay;
    public UIButton toCanComposeData;
    public UIButton shade;
    public UIButton button_close;
    public float vertical_y;

    private string nowItemId;
    private List<UIEquipComposeOneWay> composeOneWayList = new List<UIEquipComposeOneWay>();

    void OnDestroy()
    {
        instance = null;
    }

    public void Init(string itemId, int num, UIEquipComposeMaterialItem materialItem)
    {
        nowMaterialItem = materialItem;
        nowItemId = itemId;

        itemIcon.Init(itemId, 0, false,false,ItemTipsType.ItemSmallTips);

        for (int i = 0; i < composeOneWayList.Count; i++)
        {
            if (composeOneWayList[i].gameObject.activeSelf)
            {
                composeOneWayList[i].gameObject.SetActive(false);
            }
        }

        string way = string.Empty;

        ItemEvolve itemEvolve = ItemEvolveLoad.GetItemEvolve(itemId);
        // way is empty here, so ways holds one empty entry, which has fewer than three parts and
        // adds no row.
        string[] ways = way.Split('|');

        int waysNum = 0;
        if (itemEvolve != null)
        {
            // Index 0 is the template added in Awake, so the compose row reuses it.
            composeOneWayList[waysNum].InitCompose(itemEvolve);
            composeOneWayList[waysNum].gameObject.SetActive(true);
            waysNum++;
        }

        for (int i = 0; i < ways.Length; i++)
        {
            // The way string splits into entries on |, and each entry splits on /; only entries
            // with more than two parts become rows.
            string[] waysBy1 = ways[i].Split('/');
            if (waysBy1.Length > 2)
            {
                //前往
                if (waysNum < composeOneWayList.Count)
                {
                    composeOneWayList[waysNum].InitGuanqia(waysBy1, ClosePanel);
                    if (!composeOneWayList[waysNum].gameObject.activeSelf)
                    {
                        composeOneWayList[waysNum].gameObject.SetActive(true);
                    }
                }
                else
                {
                    GameObject temp = Instantiate(composeOneWay.gameObject) as GameObject;
                    UIEquipComposeOneWay tempComposeOneWayButtonData = temp.GetComponent<UIEquipComposeOneWay>();
                    temp.transform.parent = composeOneWay.transform.parent;
                    temp.transform.localScale = Vector3.one;
                    // Clones sit waysNum times vertical_y below the template, so the compose row,
                    // when present, takes slot 0.
                    temp.transform.localPosition = new Vector3(composeOneWay.transform.localPosition.x, composeOneWay.transform.localPosition.y - (waysNum * vertical_y), composeOneWay.transform.localPosition.z);
                    tempComposeOneWayButtonData.InitGuanqia(waysBy1, ClosePanel);
                    composeOneWayList.Add(tempComposeOneWayButtonData);
                    if (!temp.activeSelf)
                    {
                        temp.SetActive(true);
                    }
                }
            }
            // Counts every entry, including skipped ones, so a skipped entry leaves an empty slot.
            waysNum++;
        }

        EventDelegate.Set(toCanComposeData.onClick, ToCanComposeData);
        // The shade, the close button and a successful level jump all close the panel.
        EventDelegate.Set(shade.onClick, ClosePanel);
        EventDelegate.Set(button_close.onClick, ClosePanel);
    }

    //合成（材料）
    void ToCanComposeData()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        canComposeData.gameObject.SetActive(true);
        canComposeData.Init(nowItemId);
    }

    void ClosePanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        gameObject.SetActive(false);
    }

    void Awake()
    {
        instance = this;
        // Seeds the row list with the template so row 0 is reused before any clone is made.
        composeOneWayList.Add(composeOneWay);
    }
}
