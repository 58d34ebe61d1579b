/*
 * Shows one reward on the result screen and keeps its undoubled count in num, so merged amounts
 * can be added later and doubled only on display.
 */
using UnityEngine;
public class LittleDragonRewardItem : MonoBehaviour
{
    public UIItemIcon reward_item;
    public UIButton reward_item_tip_button;
    public UIPlayTween tween;
    public TweenPosition tween_pos;
    /// <summary>
    /// num stays undoubled: 5 plus an added 3 makes 8, which shows as 16 while the double-reward
    /// activity runs.
    /// </summary>
    public int num;
    public LittleDragonRewardItemData item_data;

    public void SetData(LittleDragonRewardItemData item_data)
    {
        this.item_data = item_data;
        num = item_data.item_num;
        if (ActivityDoubleReward.haveActivity(DoubleType.FLAGON))
            reward_item.Init(item_data.item_id, item_data.item_num * 2, false, false, ItemTipsType.ItemSmallTips);
        else
            reward_item.Init(item_data.item_id, item_data.item_num, false, false, ItemTipsType.ItemSmallTips);
    }

    public void Add(int add)
    {
        // Overwrites the label with the summed amount, doubled during the double-reward activity.
        this.num += add;
        reward_item.itemNum.text = (ActivityDoubleReward.haveActivity(DoubleType.FLAGON) ? num * 2 : num).ToString();
    }

}

/// <summary>
/// item_id is the key PlayItem uses to merge equal rewards.
/// </summary>
public class LittleDragonRewardItemData
{ 
    public  string item_id;
    public string item_icon_name;
    public string item_border_frame_name;
    
    public int item_num;
    public LittleDragonRewardItemData(string id, int num)
    {
        item_id = id;
        item_num = num;
    }
}
