/*
 * Shows one reward tier of the single-recharge activity: updateItem takes an OnceChargeInfo, sets
 * the charge amount and claimed/limit text, picks which of the claimed sprite, claim button or
 * locked button is visible, and fills the reward icons from the tier's JSON. init wires the
 * buttons only once, guarded by bInit, and updateItem calls it every time.
 */
using UnityEngine;

public class ActivityOnceChargeItem : MonoBehaviour
{
    public UIItemExGroup group;
    public UIButton m_btnGet;
    public UIButton m_btnCantGet;
    public UISprite m_spHadGet;
    public UiLableAndSprite m_lableSprite;
    public UILabel m_lblMaxCount;
    public OnceChargeInfo chargeInfo;

    bool bInit = false;
    public void init()
    {
        if (bInit)
        {
            return;
        }
        bInit = true;
        // m_btnGet is wired to onClickCantGetReward, which sends the claim request with the tier
        // id, and m_btnCantGet to onClickGetReward, which only shows a hint.
        EventDelegate.Set(m_btnGet.onClick, onClickCantGetReward);
        EventDelegate.Set(m_btnCantGet.onClick, onClickGetReward);
    }
    public void onClickGetReward()
    {
        MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("未达成领取条件，无法领取"), 0f);
    }
    public void onClickCantGetReward()
    {
        JSONObject jsonSend = new JSONObject();
        jsonSend.put("id", chargeInfo.id);
        Packet pk = new Packet(20, 46, jsonSend);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(pk);
        }
    }
    public void updateItem(OnceChargeInfo data)
    {
        init();
        chargeInfo = data;
        // The amount goes into the @{0} slot of the sprite-and-label text.
        m_lableSprite.SetLable(string.Format(StrUtil.GetStr("[be71fa]单笔充值[-][E7CA00FF] @{0} [-][be71fa]钻石[-]"), chargeInfo.chargeMoney),0.5f);
        m_lblMaxCount.text = string.Format("{0}/{1}", chargeInfo.haveGetNum,chargeInfo.limitGetNum);
        // Example: limit 2 with 1 claimed and 1 recorded shows the locked button; with 2 recorded
        // it shows the claim button; with 2 claimed it shows the claimed sprite whatever the
        // record.
        if (chargeInfo.haveGetNum >= chargeInfo.limitGetNum)
        {
            m_spHadGet.gameObject.SetActive(true);
            m_btnCantGet.gameObject.SetActive(false);
            m_btnGet.gameObject.SetActive(false);
        }
        else
        {
            m_spHadGet.gameObject.SetActive(false);
            if (chargeInfo.chargeRecordNum > chargeInfo.haveGetNum )
            {
                m_btnCantGet.gameObject.SetActive(false);
                m_btnGet.gameObject.SetActive(true);
            }
            else
            {
                m_btnCantGet.gameObject.SetActive(true);
                m_btnGet.gameObject.SetActive(false);
            }
        }
        // Each key of the nested rewardMap is passed to the icon as an item id, with its int value
        // as the amount; the group is sized to the key count first.
        JSONObject needReward = chargeInfo.rewardMap.getJSONObject("rewardMap");
        string[] names = JSONObject.getNames(needReward);
        group.SetGroupItemCount(names.Length);
        for (int i = 0; i < names.Length; ++i)
        {
            int value = needReward.getInt(names[i]);
            group.GetItem<UIItemIcon>(i).Init(names[i], value, false, false, ItemTipsType.ItemSmallTips);
        }
    }
}
