/*
 * A face-down reward card on the level reward panel. Init binds it to its panel and slot index,
 * SetValue shows the revealed item, and a click either asks the panel to choose this card or, once
 * a choice has been made, returns to the main city.
 */
using UnityEngine;

public class UICardRewardItem : MonoBehaviour{
    public delegate void ButtonClickEvent(int index);

    public UIButton m_button;
    public UISprite bk;
    public UIItemIcon uiItem;
    public UILabel desc;

    private int m_index;
    private UIPanelLevelRewardNew parent;

    public void Init(UIPanelLevelRewardNew parent, int idx)
    {
        m_button.onClick.Clear();
        this.parent = parent;
        this.m_index = idx;
        EventDelegate.Set(m_button.onClick, ButtonOnClick);
    }

    public void SetValue(ItemDropWeight item)
    {
        UIHelper.SetSpriteName(bk, "ui_guanka_pai03");
        uiItem.Init(item.itemid, item.count, false, false, ItemTipsType.ItemSmallTips);
        desc.text = MainThread.instance.itemManager.GetItemName(item.itemid, true);
    }

    private void ButtonOnClick()
    {
        // While choosing is not allowed, a click only acts after a card has been chosen, and then
        // it leaves the level; earlier clicks are ignored.
        if (!parent.CanChooseCard())
        {
            if (parent.isChooseed)
            {
                parent.BackMainCity();
            }
            return;
        }

        // Locking before sending stops other cards and the panel's 12-second auto-pick from
        // sending a second choice.
        parent.isLock = true;

        parent.RewardBoxChoose(m_index);
    }

}
