/*
 * Gives the second and final confirmation, naming which worn piece belongs to which character.
 * Confirming hides the panel and sends the compose request with the full equipment list that Init
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipComposeTipEnter : MonoBehaviour
{
    public UIButton button_cancel;
    public UIButton button_enter;
    public Transform contentTrans;

    private string targetItemId;
    private List<Equip> nowConsumeEquip;
    public List<UILabel> tipList = new List<UILabel>();

    void Awake()
    {
        EventDelegate.Set(button_cancel.onClick, () =>
        {
            gameObject.SetActive(false);
        });

        EventDelegate.Set(button_enter.onClick, () =>
        {
            gameObject.SetActive(false);
            Singleton<EvolveNetMessage>.Instance.SendComposeRequest(targetItemId, nowConsumeEquip);
        });
    }

    public void Init(string itemId, List<Equip> consumeEquip, List<Equip> consumeEquipEquiped)
    {
        targetItemId = itemId;
        nowConsumeEquip = consumeEquip;
        // The content block starts at 44 and moves up 28 for each extra line; three worn pieces
        // put it at y 100.
        contentTrans.localPosition = new Vector3(12f, 44 + (consumeEquipEquiped.Count - 1) * 28, 0);
        int i = 0;
        foreach (Equip equip in consumeEquipEquiped)
        {
            // Only the preset labels in tipList are used; extra pieces are logged and not shown.
            if (i < tipList.Count)
            {
                // Every piece here needs a wearer, which holds for the worn list that
                // UIEquipComposeTip builds.
                tipList[i].text = StrUtil.GetStr("{0}[ffffff]为{1}[ff0033]已装备[ffffff]道具", MainThread.instance.itemManager.GetItemName((string)equip.itemid, false), equip.roleData.m_rolePrototype.name);
                tipList[i].gameObject.SetActive(true);
            }
            else
            {
                Debuger.LogError("UILabel列表不够用了");
            }
            i++;
        }
        for (int j = i; j < tipList.Count; j++)
        {
            tipList[j].gameObject.SetActive(false);
        }
    }
}
