/*
 * Shows one exchange row. SetData fills the title, the remaining-count label, one of three button
 * states and the reward icons. Start wires the three buttons. Only button 0 sends an exchange
 * request, after checking again that the activity is open; the other two only show hints.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISpringDropConvertItem : MonoBehaviour
{
    public UILabel m_title;
    public UILabel m_convertCnt;

    public UIItemEx m_btnMgr;
    public UIButton m_convertBtn0;
    public UIButton m_convertBtn1;
    public UIButton m_convertBtn2;

    public UIItemIcon[] itemList;

    SpringDropConfig.ConvertItemData m_convertData;

    public void SetData(int id, int convertCnt, SpringDropConfig.ConvertItemData data)
    {
        gameObject.SetActive(true);
        // The id becomes the object name, which the panel's alphabetic grid sort uses.
        gameObject.name = id.ToString();
        m_convertData = data;
        if (m_convertData != null)
        {
            m_title.text = m_convertData.m_titleContent;

            // With a maximum of 5, 2 used shows 3/5 and 7 used shows 0/5.
            int leftCnt = m_convertData.m_convertMaxCnt - convertCnt;
            if (leftCnt < 0) leftCnt = 0;
            m_convertCnt.text = string.Format("{0}/{1}", leftCnt, m_convertData.m_convertMaxCnt);

            // 按钮*3: 0-可以兑换时，显示的按钮；1-废字不足时的按钮；2-次数达到上限时显示的按钮
            if (convertCnt < m_convertData.m_convertMaxCnt)
            {
                if (m_convertData.HasEnoughItems())
                {
                    m_btnMgr.SetState(0, true);
                }
                else
                {
                    m_btnMgr.SetState(1, true);
                }
            }
            else
            {
                m_btnMgr.SetState(2, true);
            }

            RewardData.Reward reward = RewardData.GetRewardByID(m_convertData.m_rewardId);
            // With no matching reward, the icon slots keep whatever they showed before.
            if (reward == null)
            {
                return;
            }
            List<RewardData.ItemData> itemsList = reward.itemsList;
            // Slots beyond the reward count are hidden, and rewards beyond the slot count are not
            // shown.
            for (int i = 0; i < itemList.Length; i++)
            {
                if (i < itemsList.Count)
                {
                    itemList[i].Init(itemsList[i].itemId, itemsList[i].itemCnt);
                }
                else
                {
                    itemList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnConvertItem0()
    {
        // Checked at click time because the panel can stay open past the end of the activity.
        if (!NGUIManager.instance.springDropAgent.IsOpen())
        {
            ClientCodeMessage.DefaultHint("SpringDrop_hasFinished");
            return;
        }
        if (m_convertData != null)
        {
            // Sends with the default empty itemId.
            NGUIManager.instance.springDropAgent.SendConvertWithWordsReq(m_convertData.m_id);
        }
    }

    private void OnConvertItem1()
    {
        ClientCodeMessage.DefaultHint("SpringDrop_unenoughWords");
    }

    private void OnConvertItem2()
    {
        ClientCodeMessage.DefaultHint("SpringDrop_hasConvertAll");
    }

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(m_convertBtn0.onClick, OnConvertItem0);
        EventDelegate.Add(m_convertBtn1.onClick, OnConvertItem1);
        EventDelegate.Add(m_convertBtn2.onClick, OnConvertItem2);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
