/*
 * Opens a prefilled share editor for a local image on one of five social platforms.
 * OpenShareEditor is the entry point: it takes the Android app link from ConfigQitaLoad and hands
 * it, with the title, text and image path, to ShowLocalImageShareEditor. That method builds one
 * ShareContent and passes it to the share SDK instance held by MainThread. Platforms arrive as
 * plain ints that must match SharePlatformType values.
 */
using System;
using UnityEngine;
using PackTool;

public class BraveVanShare {

    /// <summary>
    /// The values are compared as ints in ShowLocalImageShareEditor, so the numbers, not the names,
    /// pick the target platform.
    /// </summary>
    public enum SharePlatformType
    {
        SSDKPlatfromTypeFacebook = 0,
        SSDKPlatfromTypeWechat = 1,
        SSDKPlatfromTypeWechatTimeLine = 2,
      	SSDKPlatfromTypeTwitter = 3,
      	SSDKPlatfromTypeInstagram = 4,
    }

    private static void ShowLocalImageShareEditor(int platformType, string title, string content, string image, string linkUrl)
    {
        cn.sharesdk.unity3d.ShareContent shareContent = new cn.sharesdk.unity3d.ShareContent();

        string contentstr = string.Format("{0} {1}", content, linkUrl);
        int httpsindex = linkUrl.LastIndexOf("https:");
        string analylinkurl = linkUrl;
        if (httpsindex > 0)
        {
            analylinkurl = linkUrl.Substring(httpsindex);
        }

        shareContent.SetText(contentstr);
        shareContent.SetImagePath(image);
        shareContent.SetTitle(title);
        shareContent.SetUrl(analylinkurl);
        shareContent.SetShareType((int)cn.sharesdk.unity3d.ContentType.Image);
        // An int outside 0 to 4 matches no case, so no editor opens.
        switch (platformType)
        {
            case (int)BraveVanShare.SharePlatformType.SSDKPlatfromTypeFacebook:
                MainThread.instance.shareSDK.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.Facebook, shareContent);
                break;

            case (int)BraveVanShare.SharePlatformType.SSDKPlatfromTypeWechat:
                MainThread.instance.shareSDK.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.WeChat, shareContent);
                break;

            case (int)BraveVanShare.SharePlatformType.SSDKPlatfromTypeWechatTimeLine:
                MainThread.instance.shareSDK.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.WeChatMoments, shareContent);
                break;

            case (int)BraveVanShare.SharePlatformType.SSDKPlatfromTypeTwitter:
                MainThread.instance.shareSDK.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.Twitter, shareContent);
                break;

            case (int)BraveVanShare.SharePlatformType.SSDKPlatfromTypeInstagram:
                MainThread.instance.shareSDK.ShowShareContentEditor(cn.sharesdk.unity3d.PlatformType.Instagram, shareContent);
                break;


        }
    }

    /// <summary>
    /// 此平台是该平台是否安装
    /// </summary>
    /// <param name="platformType"></param>
    /// <returns></returns>
    public static bool HasPatlformInstalled(int platformType)
    {

        // Reports true for every platform value.
        return true;


    }

    /// <summary>
    /// 分享逻辑代码
    /// </summary>
    /// <param name="platformType"></param>
    /// <param name="content"></param>
    /// <param name="image"></param>
    public static void OpenShareEditor(int platformType, string title, string content, string image)
    {
        
        string linkurl = string.Empty;

       

        // The same Android link is used whatever the platform.
        linkurl = ConfigQitaLoad.AppURLandroid;
        ShowLocalImageShareEditor(platformType, title, content, image, linkurl);
    }

}
