/*
 * Shows equipped item icons in fixed slots. Init clears the atlas of every slot, then, for each
 * slot-keyed equip from the agent, sets its icon and a click listener that opens the item info
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRoleEquips : MonoBehaviour {

    [System.Serializable]
    public class EquipItem
    {
        public UISprite icon;
        public UIButton button;
        private int slotId;
        private MainThread mainthread;
        public void Init(MainThread thread , Equip info , int slotId)
        {
            mainthread = thread;
            this.slotId = slotId;
            UIHelper.SetUISpriteTexture(icon, mainthread.itemManager.GetIconByItemId(info.itemid));
            
            UIEventListener listener = UIEventListener.Get(button.gameObject);
            listener.onClick = itemInfms;
            // The click parameter packs id, level, a literal true and the slot, so item 1001 at
            // level 3 in slot 2 gives "1001|3|true|2".
            listener.parameter = info.itemid + "|" + info.level + "|true|" + slotId;
        }

        private void itemInfms(GameObject go)
        {
            string parameter = (string)UIEventListener.Get(go).parameter;
            mainthread.nguiManager.ShowPanel("wupingInfms", parameter, false);
        }
    }

    public EquipItem[] equips;
    public void Init(EquipRoleAgent equipAgent)
    {
        foreach (EquipItem item  in equips)
        {
            item.icon.atlas = null;
        }

        foreach (KeyValuePair<int,Equip> item in equipAgent.GetSlotEquips())
        {
            int slot = item.Key;
            // Slot keys index the array directly; keys at or beyond its length are skipped, and
            // slots without an equip keep the cleared atlas.
            if (slot < equips.Length)
            {
                equips[slot].Init(MainThread.instance, item.Value, slot);
            }
        }
    }

    public void SetEquipItem(GameObject obj, Equip info)
    {
    }
}
