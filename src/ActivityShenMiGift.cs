/*
 * Shows the mystery-gift page. A static canGetNum, set from outside through SetCanGetNum, drives
 * the red flag, the owned-count label and whether the open button shows the giftOpen panel or a
 * hint. Init clears both text widgets, builds the remarks text from the '@'-separated entries in
 * ConfigBussness.mysteryDetail, and appends one notice line per MysteryNoticeInfo; AddPushMsg can
 * append more notices later. Awake has to run first, because it registers the open handler and
 * sets the notice cap.
 */
using UnityEngine;
using System.Collections.Generic;
using JALVIVO;

public class ActivityShenMiGift : ActivityPageBase
{
    public static ActivityShenMiGift instance;
    public NGUISymbolText remarksText;
    /// <summary>
    /// Static so the main city can read it through IsMainCityShowRedFlag without a page instance.
    /// </summary>
    public static int canGetNum;

    public NGUISymbolText pushMsgText;
    public UILabel canNumText;

    public UIButton button_open;
    public ShenMiGiftOpen giftOpen;
    public GameObject redFlag;

    public static void SetCanGetNum(int num)
    {
        canGetNum = num;
    }

    public static bool IsMainCityShowRedFlag()
    {
        // Only a positive count returns true; zero or negative counts give false.
        if (canGetNum > 0)
        {
            return true;
        }
        return false;
    }

    private void Awake()
    {
        instance = this;
        EventDelegate.Set(button_open.onClick, GiftOpen);
        // A configured cap of zero or less falls back to 15 notice nodes.
        pushMsgText.mMaxNode = ConfigBussness.instance.mysteryNoticeMaxNum > 0 ? ConfigBussness.instance.mysteryNoticeMaxNum : 15;
    }

    public void SetRedFlagState()
    {
        redFlag.SetActive(canGetNum > 0);
    }

    private void GiftOpen()
    {
        // The gift panel opens only while at least one gift can be claimed; otherwise a hint is
        // shown.
        if (canGetNum > 0)
        {
            giftOpen.gameObject.SetActive(true);
            giftOpen.Init();
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当日神秘魔石已经全部领完"), 0f);
        }
    }

    public void Init(List<MysteryNoticeInfo> noticeInfoList)
    {
        remarksText.Clear();
        pushMsgText.Clear();

        SetRedFlagState();

        // Each '@'-separated piece is one "state|need|desc" entry, and the formatted results are
        // joined into a single Append call.
        string[] temp = ConfigBussness.instance.mysteryDetail.Split('@');
        string s = string.Empty;
        int i = 0;
        foreach (string item in temp)
        {
            s += RemarksState(item);
            i ++;
        }
        remarksText.Append(s);

        foreach (var item in noticeInfoList)
        {
            AddPushMsg(item);
        }

        UpdateCanNumText();
    }

    public void UpdateCanNumText()
    {
        // A count of zero or less gets a red color tag; for example, 0 shows as "[ff0000]0", while
        // 3 shows plainly.
        canNumText.text = StrUtil.GetStr("拥有神秘魔石：") + (canGetNum > 0 ? canGetNum.ToString() : "[ff0000]" + canGetNum);
    }

    private string RemarksState(string text)
    {
        // normal|100|获得10元以下额度的魔石
        string[] context = text.Split('|');
        // An entry needs at least three '|' fields, or indexing throws. An empty second field
        // counts as 0.
        string state = context[0];
        int needCount = string.IsNullOrEmpty(context[1]) ? 0 : int.Parse(context[1]);
        string desc = context[2];

        string message = string.Empty;
        switch (state)
        {
            case "normal":
                message = "#W" + desc + "#r";
                break;
            case "vip":
                // A vip entry with need 3 shows white for VIP level 3 or more and grey below it;
                // level entries compare the summoner level the same way.
                if (GameData.instance.summoner.VipLevel >= needCount)
                {
                    message = "#W" + desc + "#r";
                }
                else
                {
                    message = "#cadadad" + desc + "#r";
                }
                break;
            case "level":
                if ((int)GameData.instance.summoner.level >= needCount)
                {
                    message = "#W" + desc + "#r";
                }
                else
                {
                    message = "#cadadad" + desc + "#r";
                }
                break;
            default:
                // An unrecognised state shows a fixed placeholder string instead of the
                // description.
                message = "未配置";
                break;
        }
        return message;
    }
    
    public void AddPushMsg(MysteryNoticeInfo noticeInfo)
    {
        // The reward name comes from the first item of the reward resolved through the notice's
        // template id and its rewardId.
        string s = StrUtil.GetStr("恭喜[f6db68]{0}[ffffff]获得{1}#r", noticeInfo.name, MainThread.instance.itemManager.GetItemNameOther(RewardData.GetRewardAutoFillByID(MysteryTemplateConfigLoad.Get(noticeInfo.id).rewardId).itemsList[0].itemId, false));
        if (null != pushMsgText)
        {
            pushMsgText.Append(s);
        }
    }
}
