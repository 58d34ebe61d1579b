/*
 * Picks and opens the tip panel for an item from the requested tip type and the item's kind.
 * Equipment and items of type id 23 go to UIItemTips2 for big tips and UIItemTips4 for small ones;
 * other items go to UIItemTips1 and UIItemTips3. Rune tips go to UIItemTips5. ItemTipsData carries
 * a layer and equipment data in place of a bare id.
 */
using UnityEngine;

public class UIItemTipsManager
{
    public static void GetTips(string itemId, ItemTipsType tipsType = ItemTipsType.ItemSmallTips)
    {
        // Only this id overload handles RuneItemHaveWayTips, by opening UIItemTips6. A tip type
        // with no branch opens nothing.
        if (tipsType == ItemTipsType.RuneItemTips)
        {
            UIPanelBase.Show<UIItemTips5>(itemId, false);
        }
        else if (tipsType == ItemTipsType.RuneItemHaveWayTips)
        {
            UIPanelBase.Show<UIItemTips6>(itemId, false);
        }
        else if (tipsType == ItemTipsType.ItemBigTips)
        {
            ItemPrototype proto = ItemPrototypeLoad.GetItemPrototype(itemId);
            if (!proto.IsEquipType() && ItemPrototypeLoad.GetTypeByItemId(itemId) != 23)
            {
                UIPanelBase.Show<UIItemTips1>(itemId, false);
            }
            else
            {
                UIPanelBase.Show<UIItemTips2>(itemId, false);
            }
        }
        else if (tipsType == ItemTipsType.ItemSmallTips)
        {
            ItemPrototype proto = ItemPrototypeLoad.GetItemPrototype(itemId);
            if (!proto.IsEquipType() && ItemPrototypeLoad.GetTypeByItemId(itemId) != 23)
            {
                UIPanelBase.Show<UIItemTips3>(itemId, false);
            }
            else
            {
                UIPanelBase.Show<UIItemTips4>(itemId, false);
            }
        }
    }

    /// <summary>
    /// A tip built from an Equip counts as equipment before the prototype is checked, and the ||
    /// short-circuits, so no prototype lookup is made for it. RuneItemHaveWayTips has no branch
    /// here and opens nothing.
    /// </summary>
    public static void GetTips(ItemTipsData itemTip, ItemTipsType tipsType)
    {
        if (tipsType == ItemTipsType.RuneItemTips)
        {
            UIPanelBase.Show<UIItemTips5>(itemTip, false);
        }
        else if (tipsType == ItemTipsType.ItemBigTips)
        {
            if (itemTip.getTipsType == ItemTipsData.GetTipsType.Equip ||
                ItemPrototypeLoad.GetItemPrototype(itemTip.itemId).IsEquipType() ||
                ItemPrototypeLoad.GetTypeByItemId(itemTip.itemId) == 23)
            {
                UIPanelBase.Show<UIItemTips2>(itemTip, false);
            }
            else
            {
                UIPanelBase.Show<UIItemTips1>(itemTip, false);
            }
        }
        else if (tipsType == ItemTipsType.ItemSmallTips)
        {
            if (itemTip.getTipsType == ItemTipsData.GetTipsType.Equip ||
                ItemPrototypeLoad.GetItemPrototype(itemTip.itemId).IsEquipType() ||
                ItemPrototypeLoad.GetTypeByItemId(itemTip.itemId) == 23)
            {
                UIPanelBase.Show<UIItemTips4>(itemTip, false);
            }
            else
            {
                UIPanelBase.Show<UIItemTips3>(itemTip, false);
            }
        }
    }
}

/// <summary>
/// Parameters for a tip panel. roleData stays null unless the Equip constructor is given one.
/// </summary>
public class ItemTipsData
{
    public GetTipsType getTipsType;
    public Equip equipTipData;
    public string itemId;
    public string layerName;
    public RoleData roleData;

    /// <summary>
    /// An item tip defaults to the NGUI layer and the Item kind.
    /// </summary>
    public ItemTipsData(string itemId, string layerName = "NGUI")
    {
        this.itemId = itemId;
        this.layerName = layerName;
        getTipsType = GetTipsType.Item;
    }
    
    /// <summary>
    /// Takes the item id from the Equip. The kind defaults to Equip, which sends the tip to an
    /// equipment panel.
    /// </summary>
    public ItemTipsData(Equip equipTipData, string layerName = "NGUI", GetTipsType getTipsType = GetTipsType.Equip, RoleData roleData = null)
    {
        this.equipTipData = equipTipData;
        this.itemId = (string)equipTipData.itemid;
        this.layerName = layerName;
        this.getTipsType = getTipsType;
        this.roleData = roleData;
    }

    public enum GetTipsType
    {
        Item,
        Equip,
    }
}
