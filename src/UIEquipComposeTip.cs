/*
 * Shows the first confirmation before a compose that would spend upgraded or worn equipment. Init
 * lists plain items first and equipment after, in one label column. It reuses existing labels,
 * clones the contentText template for any extra rows and then hides leftovers. Worn pieces are
 * collected separately, and Enter either escalates to UIEquipComposeTipEnter with them or sends
 * the compose request directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipComposeTip : MonoBehaviour
{
    public UILabel contentText;
    public UIButton button_enter;
    public UIButton button_cancel;
    public UIEquipComposeTipEnter tipEnter;
    public float vertical_y;

    /// <summary>
    /// Set by Init when any listed piece has a wearer.
    /// </summary>
    private bool isHaveEquiped;
    private string targetItemId;
    /// <summary>
    /// Holds only the worn pieces; nowConsumeEquip holds every piece to spend.
    /// </summary>
    private List<Equip> consumeEquipList = new List<Equip>();
    private List<Equip> nowConsumeEquip = new List<Equip>();
    private List<UILabel> contentTextList = new List<UILabel>();

    public void Init(string itemId, List<Equip> consumeEquip, List<string[]> consumeItem)
    {
        isHaveEquiped = false;
        targetItemId = itemId;

        nowConsumeEquip.Clear();
        // Copied into this list so later changes to the caller's list do not alter what Enter
        // sends.
        nowConsumeEquip.AddRange(consumeEquip);

        // i runs across both loops, so equipment rows continue below the item rows.
        int i = 0;
        foreach (string[] items in consumeItem)
        {
            if (i < contentTextList.Count)
            {
                // Item rows read as the colored name, then × and the count from the pair's second
                // entry.
                contentTextList[i].text = ItemQualityLoad.GetColorDataByItemId(items[0]) + MainThread.instance.itemManager.GetItemName(items[0], false) + "[ffffff]" + "  ×  " + items[1];
                if (!contentTextList[i].gameObject.activeSelf)
                {
                    contentTextList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject temp = Instantiate(contentText.gameObject) as GameObject;
                temp.transform.parent = contentText.transform.parent;
                temp.transform.localScale = Vector3.one;
                temp.transform.localPosition = contentText.transform.localPosition;
                temp.transform.GetComponent<UILabel>().text = ItemQualityLoad.GetColorDataByItemId(items[0]) + MainThread.instance.itemManager.GetItemName(items[0], false) + "[ffffff]" + "  ×  " + items[1];
                // Each clone sits i times vertical_y below the template; with vertical_y 30, the
                // third row (i = 2) lands 60 below it.
                temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, contentText.transform.localPosition.y - (i * vertical_y), temp.transform.localPosition.z);
                contentTextList.Add(temp.GetComponent<UILabel>());
                if (!temp.activeSelf)
                {
                    temp.SetActive(true);
                }
            }
            i++;
        }

        consumeEquipList.Clear();
        foreach (Equip equip in consumeEquip)
        {
            string isEquiped = string.Empty;
            if (equip.roleData != null)
            {
                // Worn status is shown in red and makes Enter open the second confirmation.
                isEquiped = "[ff0033]" + StrUtil.GetStr("已装备");
                isHaveEquiped = true;
                consumeEquipList.Add(equip);
            }
            else
            {
                isEquiped = StrUtil.GetStr("未装备");
            }
            if (i < contentTextList.Count)
            {
                contentTextList[i].text = ItemQualityLoad.GetColorDataByItemId((string)equip.itemid) + MainThread.instance.itemManager.GetItemName((string)equip.itemid, false) + "  [ffffff](Lv" + equip.level + "、" + equip.star + StrUtil.GetStr("星)  ") + isEquiped;
                if (!contentTextList[i].gameObject.activeSelf)
                {
                    contentTextList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                GameObject temp = Instantiate(contentText.gameObject) as GameObject;
                temp.transform.parent = contentText.transform.parent;
                temp.transform.localScale = Vector3.one;
                temp.transform.localPosition = contentText.transform.localPosition;
                temp.transform.GetComponent<UILabel>().text = ItemQualityLoad.GetColorDataByItemId((string)equip.itemid) + MainThread.instance.itemManager.GetItemName((string)equip.itemid, false) + "  [ffffff](Lv" + equip.level + "、" + equip.star + StrUtil.GetStr("星)  ") + isEquiped;
                temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, contentText.transform.localPosition.y - (i * vertical_y), temp.transform.localPosition.z);
                contentTextList.Add(temp.GetComponent<UILabel>());
                if (!temp.activeSelf)
                {
                    temp.SetActive(true);
                }
            }
            i++;
        }
        // Labels beyond the rows used this time are hidden, not destroyed, so they can be reused.
        for (int j = i; j < contentTextList.Count; j++)
        {
            if (contentTextList[j].gameObject.activeSelf)
            {
                contentTextList[j].gameObject.SetActive(false);
            }
        }

        // Rebinding replaces the handlers set in Awake rather than stacking them.
        EventDelegate.Set(button_cancel.onClick, Cancel);
        EventDelegate.Set(button_enter.onClick, Enter);
    }

    void Cancel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        // Cancel only hides the tip; nothing is sent.
        gameObject.SetActive(false);
    }

    void Enter()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
        if (isHaveEquiped)
        {
            gameObject.SetActive(false);
            // Receives the full list to spend and the worn subset, whose wearers it names.
            tipEnter.Init(targetItemId, nowConsumeEquip, consumeEquipList);
            tipEnter.gameObject.SetActive(true);
        }
        else
        {
            // The request carries the target id and the equipment list.
            Singleton<EvolveNetMessage>.Instance.SendComposeRequest(targetItemId, nowConsumeEquip);
        }
    }

    void Awake()
    {
        // The template label is entry 0, so the first row always reuses it.
        contentTextList.Add(contentText);
        EventDelegate.Set(button_cancel.onClick, Cancel);
        EventDelegate.Set(button_enter.onClick, Enter);
    }
}
