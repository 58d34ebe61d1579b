/*
 * Shows a confirmation popup that lists equipment about to be consumed, one label per item, and
 * runs a supplied action when the player confirms. Awake registers the scene label as the first
 * pooled row. Init then fills rows in order, clones the template for any extra items and places
 * each clone vertical_y lower per index, and hides rows left over from an earlier, longer list.
 * Cancel only hides the popup. Enter plays a sound and invokes the stored action but leaves hiding
 * to its caller.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 是否消耗极品装备
/// </summary>
public class UIEquipStrengthEnterTip : MonoBehaviour
{

    public UILabel contentText;
    public UIButton button_enter;
    public UIButton button_cancel;
    public float vertical_y;
    private System.Action func;
    /// <summary>
    /// Pool of row labels whose index 0 is the template itself. The pool grows only when a call
    /// lists more items than any earlier call.
    /// </summary>
    private List<UILabel> contentTextList = new List<UILabel>();
    private List<Equip> nowConsumeEquip = new List<Equip>();
    private List<Equip> consumeEquipList = new List<Equip>();

    public void Init(List<Equip> consumeEquip, System.Action func)
    {
        this.func = func;
        nowConsumeEquip.Clear();
        nowConsumeEquip.AddRange(consumeEquip);
        // Counts the rows used. After the loop it equals the item count, which is where hiding
        // starts.
        int i = 0;
        consumeEquipList.Clear();
        foreach (var c in consumeEquip)
        {
            if (i < contentTextList.Count)
            {
                // Each row shows the item name, then level and star, for example "(Lv5、2" followed
                // by the localized star suffix.
                contentTextList[i].text = MainThread.instance.itemManager.GetItemName(c.itemid) + " (Lv" + c.level  + "、" + c.star + StrUtil.GetStr("星) ");
                if (!contentTextList[i].gameObject.activeSelf)
                {
                    contentTextList[i].gameObject.SetActive(true);
                }
            }
            else
            {
                // A clone is made only when i has reached the pool size, so the Add below stores
                // it at index i.
                GameObject labelObj = Instantiate(contentText.gameObject) as GameObject;
                labelObj.transform.parent = contentText.transform.parent;
                labelObj.transform.localScale = Vector3.one;
                labelObj.transform.localPosition = contentText.transform.localPosition;
                labelObj.transform.GetComponent<UILabel>().text = MainThread.instance.itemManager.GetItemName(c.itemid) + " (Lv" + c.level  + "、" + c.star + StrUtil.GetStr("星) ");
                // The row is offset down from the template by i rows: with vertical_y 30, the
                // third item (i = 2) sits 60 below it.
                labelObj.transform.localPosition = new Vector3(labelObj.transform.localPosition.x, contentText.transform.localPosition.y - i * vertical_y,
                                                                labelObj.transform.localPosition.z);
                contentTextList.Add(labelObj.GetComponent<UILabel>());
                if (!labelObj.activeSelf)
                {
                    labelObj.SetActive(true);
                }
            }
            i++;
        }
        // Hides rows beyond this call's items: with 3 pooled rows and 1 item, rows 1 and 2 are
        // hidden.
        for (int k = i; k < contentTextList.Count; k++)
        {
            if (contentTextList[k].gameObject.activeSelf)
            {
                contentTextList[k].gameObject.SetActive(false);
            }
        }

        // EventDelegate.Set replaces the handler list, so binding again on every Init does not
        // stack handlers.
        EventDelegate.Set(button_cancel.onClick, Cancel);
        EventDelegate.Set(button_enter.onClick, Enter);

    }

    private void Cancel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        this.gameObject.SetActive(false);
    }

    private void Enter()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
        // The action comes from the latest Init; in the strengthen panel it resends the strengthen
        // request.
        func();
    }

    void Awake()
    {
        // The template becomes row 0, so a single item reuses the scene label and is not cloned.
        contentTextList.Add(contentText);
        EventDelegate.Set(button_cancel.onClick, Cancel);
        EventDelegate.Set(button_enter.onClick, Enter);
    }

}
