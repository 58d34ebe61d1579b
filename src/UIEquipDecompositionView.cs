/*
 * One reward slot in the decomposition preview. state is true while the slot holds itemId with
 * count num. Init fills the slot, Add and Minus change the count, and Minus reaching zero or Clear
 * empties it. An emptied slot hides its icon and count, and the manager can then reuse it.
 */
using UnityEngine;

public class UIEquipDecompositionView : MonoBehaviour
{
    public UIItemIcon itemIconS;
    public UILabel numText;
    public GameObject itemIcon;
    public bool state;
    public string itemId;
    public int num;
    public UIButton toTips;
    public void Init(string itemId,int num)
    {

        itemIconS.Init(itemId);
        numText.gameObject.SetActive(true);
        string showNum=string.Empty;
        if (itemId == Money.GoldItemId)
        {
            showNum = Money.GetGoldShow(num);
        }
        else
        {
            showNum = num.ToString();
        }
        numText.text = showNum;
        this.itemIcon.SetActive(true);
        state = true;
        this.itemId = itemId;
        this.num = num;
        EventDelegate.Set(toTips.onClick, ToTips);
    }
    /// <summary>
    /// Writes the plain count even for gold, unlike Init, which uses Money.GetGoldShow.
    /// </summary>
    public void Add(int addNum)
    {
        num += addNum;
        if (num>0)
        {
            numText.gameObject.SetActive(true);
        }
        numText.text = num.ToString();
    }
    public void Minus(int minusNum)
    {
        num -= minusNum;
        numText.text = num.ToString();
        // Only an exact zero empties the slot. A count that skips past zero keeps the slot shown
        // with that value.
        if (num==0)
        {
            state = false;
            numText.gameObject.SetActive(false);
            this.itemIcon.SetActive(false);
        }
    }
    public void Clear()
    {
        num = 0;
        numText.text = num.ToString();
        state = false;
        numText.gameObject.SetActive(false);
        this.itemIcon.SetActive(false);
    }
    /// <summary>
    /// Tips open only for a filled slot. Clicking an empty slot just plays the sound.
    /// </summary>
    private void ToTips()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (state)
        {
            UIItemTipsManager.GetTips(itemId);
        }
    }
}
