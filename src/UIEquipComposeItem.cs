/*
 * Shows one composable equipment entry with its icon, colored name, fragment progress bar and a
 * ready flag. While enabled, the entry refreshes once per second, and a click opens the detail
 * panel.
 */
using UnityEngine;

public class UIEquipComposeItem : MonoBehaviour
{
    public UIItemIcon itemIcon;
    public UILabel itemName;
    public UIButton toDetail;
    public GameObject flag;
    public UISprite suipianFillAmount;
    public UILabel suipianData;

    private ItemEvolve nowEquipItemEvolve;

    public void Init(ItemEvolve equipItemEvolve)
    {
        nowEquipItemEvolve = equipItemEvolve;
        itemIcon.Init(equipItemEvolve.targetItemId, 0, false,false,ItemTipsType.ItemSmallTips);
        itemName.text = ItemQualityLoad.GetColorDataByItemId(equipItemEvolve.targetItemId) + MainThread.instance.itemManager.GetItemName(equipItemEvolve.targetItemId, false);

        SetSuipianData();

        // The ready flag follows UIEquipIsCompose for the target id and is switched only when its
        // state changes.
        if (UIEquipIsCompose.Init(equipItemEvolve.targetItemId))
        {
            if (!flag.activeSelf)
            {
                flag.SetActive(true);
            }
        }
        else
        {
            if (flag.activeSelf)
            {
                flag.SetActive(false);
            }
        }

        EventDelegate.Set(toDetail.onClick, ToDetail);
    }

    void OnEnable()
    {
        // Polling starts half a second after enabling and relies on Init having set
        // nowEquipItemEvolve by then.
        InvokeRepeating("CheckIsCompose", 0.5f, 1f);
    }

    void OnDisable()
    {
        CancelInvoke("CheckIsCompose");
    }

    void SetSuipianData()
    {
        string suipianId = ItemHomeConfigLoad.GetSuipianIdByItemId(nowEquipItemEvolve.targetItemId);
        int needNum = 0;
        // A fragment that is absent from the recipe leaves needNum at zero.
        if (nowEquipItemEvolve.materials.ContainsKey(suipianId))
        {
            needNum = nowEquipItemEvolve.materials[suipianId];
        }
        int nowNum = UIGetItemNum.GetitemNum(suipianId);
        // The fill is clamped at one but the text is not: 7 owned of 10 gives 0.7 and "7/10",
        // while 12 of 10 gives 1 and "12/10".
        suipianFillAmount.fillAmount = (float)nowNum / (float)needNum > 1f ? 1f : (float)nowNum / (float)needNum;
        suipianData.text = nowNum + "/" + needNum;
    }

    public void ToDetail()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // Registers this entry as the chosen one before opening details; material rows later use
        // its ToDetail as their refresh callback.
        UIEquioInfoCompose.instance.choosedEquipItemData = this;
        UIEquipInfoComposeDetail.instance.Init(nowEquipItemEvolve);
    }

    public bool CheckIsCompose()
    {
        SetSuipianData();
        if (UIEquipIsCompose.Init(nowEquipItemEvolve.targetItemId))
        {
            if (!flag.activeSelf)
            {
                flag.SetActive(true);
            }
            return true;
        }
        else
        {
            if (flag.activeSelf)
            {
                flag.SetActive(false);
            }
            return false;
        }
    }
}
