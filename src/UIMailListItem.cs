/*
 * Shows one mail row with its title and date, an unread mark and an icon. It keeps the Mail it
 * shows in m, which UIMail reads back when the row is selected, claimed or deleted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// 单个邮件的显示
/// </summary>
public class UIMailListItem : MonoBehaviour
{
    public UILabel mailTitle;
    public UILabel lab_mailDate;
    public UISprite spr_readedMark;
    public UISprite mailIcon;

    /// <summary>
    /// Mail类型的数据
    /// </summary>
    public Mail m;

    public List<Mail.ItemData> giftList = new List<Mail.ItemData>();

    public void SetValue(Mail mailData)
    {
        //填充数据
        this.m = mailData;
        mailTitle.text = mailData.title;
        DateTime time = UIHelper.JavaTicks2DateTime(mailData.date);
        // The date is shown as year-month-day without zero padding.
        lab_mailDate.text = time.Year.ToString() + "-" + time.Month.ToString() + "-" + time.Day.ToString();
        if (!mailData.isRead)
        {
            spr_readedMark.gameObject.SetActive(true);
        }
        else
        {
            spr_readedMark.gameObject.SetActive(false);
        }

        UISprite spr = mailIcon;
        
        // The "new" icon shows while the mail is unread or still has items, matching
        // UIMailAgent.HasUnRead.
        if(!mailData.isRead || mailData.hasItem )
        {
            UIHelper.SetUISpriteAtlas(mailIcon, "module/commonicon/atlas_commonicon:ui_youjian_xin", false);
        }
        else
        {
            UIHelper.SetUISpriteAtlas(spr, "module/commonicon/atlas_commonicon:ui_youjian_xin02", false);
        }
    }
}
