/*
 * Displays one ring in the ring row. Init stores the ring's data, looks up its config, then sets
 * the visual state and the icon. SetState maps ring states to UIItemEx states, and isEnd rings use
 * a separate set (3, 4, 5) instead of (0, 1, 2).
 */
using UnityEngine;

public class UISpringMission : MonoBehaviour
{
    public UIItemEx m_itemEx;

    private string m_id;

    [HideInInspector]
    public SpringFestivalData.springMission m_missionData;

    private SpringFestivalInfo.SpringMission m_info;

    public GameObject m_selectGoOne;

    public GameObject m_selectGoTwo;

    public UIClipSprite m_endIcon;

    public UISprite m_endDi;

    public UISprite m_noEndIcon;

    public enum missionState
    {
        AllReadyActivity = 0,
        CurrentOpen,
        NoOpen,
        LastOpen,
    }

    public void Init(SpringFestivalData.springMission info)
    {
        m_missionData = info;

        // The data is stored even when it is null, but then no state or icon is set.
        if (info == null)
        {
            return;
        }

        m_id = info.m_id;

        m_info = SpringFestivalInfo.ReturnMission(m_id);

        SetState();
        SetIcon();
    }

    public void SetState()
    {
        // State 0 is closed, 1 and 2 share the open look, and 3 is finished.
        switch (m_missionData.state)
        {
            case 0:
                if (m_missionData.isEnd)
                {
                    m_itemEx.SetState(3);
                }
                else
                {
                    m_itemEx.SetState(0);
                }
                break;
            case 1:
            case 2:
                if (m_missionData.isEnd)
                {
                    m_itemEx.SetState(4);
                }
                else
                {
                    m_itemEx.SetState(1);
                }

               
                break;
            case 3:
                if (m_missionData.isEnd)
                {
                    m_itemEx.SetState(5);
                }
                else
                {
                    m_itemEx.SetState(2);
                }
               
                break;
        }
    }

    private void SetIcon()
    {
        // isEnd rings show the first item of their reward on a background sprite named in the
        // config. Other rings load the config texture, with ChargeHeadSprite as the callback.
        if (m_missionData.isEnd)
        {
            RewardData.Reward reward = RewardData.GetRewardByID(m_info.m_rewardId);

            // With no reward found, neither the item icon nor the background is set.
            if (reward == null)
            {
                return;
            }

            var rwd = reward.itemsList;
            UIHelper.AutoSetItemIconByID(m_endIcon, rwd[0].itemId);
            UIHelper.SetSpriteName(m_endDi, m_info.ui_itemIcon);
        }
        else
        {
            UIHelper.SetUISpriteTexture(m_noEndIcon, m_info.ui_itemIcon, false, ChargeHeadSprite);
        }
    }

    private void ChargeHeadSprite()
    {
        // The aspect source is freed before MakePixelPerfect so the sprite takes the loaded
        // texture's own size.
        m_noEndIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        m_noEndIcon.MakePixelPerfect();
    }
}
