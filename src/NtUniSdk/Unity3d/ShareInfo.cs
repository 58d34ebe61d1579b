/*
 * Builds the payload for a share request and turns it into LitJson data whose keys depend on the
 * running platform. The constructor maps the caller's channel number, image path, title and
 * description into platform-specific fields. On Android the channel and image go into shareChannel
 * and u3dShareBitmap; on iPhone they go into shareCommunity and localImage. ToJsonData writes the
 * common text fields plus only the current platform's set. On any other platform just the six
 * common keys are written.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NtUniSdk.Unity3d
{
public class ShareInfo
{
    public ShareInfo(int shareChannel, string imagePath, string title, string desc)
    {
        // Channels 101, 103 and 105 get one scope value and every other channel gets the other. On
        // platforms other than Android and iPhone, shareScope stays empty.
        if (shareChannel == 101 || shareChannel == 103 || shareChannel == 105)
        {
            //朋友圈/易信/短信，
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                shareScope = "SCOPE_MULTIUSER";
            }
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                shareScope = "0";
            }
        }
        else
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                shareScope = "SCOPE_CIRCLE";
            }
            if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                shareScope = "1";
            }
        }

        // Every share built here is an image share, whatever the channel.
        shareType = "TYPE_IMAGE";
        if (string.IsNullOrEmpty(title))
        {
            // A null or empty title falls back to a fixed string passed through StrUtil.GetStr.
            this.title = StrUtil.GetStr("联盟传说");
        }
        else
        {
            this.title = title;
        }

        this.desc = string.Empty;//暂时儿不发送这个参数给客户端，以防止标题
        // The caller's description travels in the text field instead.
        this.text = desc;

        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            this.shareChannel = shareChannel;
            this.u3dShareBitmap = imagePath;
        }
        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Any channel outside 100 to 104, such as 105, is logged as an error and leaves
            // shareCommunity empty; localImage is still set.
            if (shareChannel == 102 || shareChannel == 101)
            {//微信 朋友圈
                shareCommunity = "Weixin";
            }
            else if (shareChannel == 100)
            {//微博
                shareCommunity = "Weibo";
            }
            else if (shareChannel == 104 || shareChannel == 103)
            { //易信 易信朋友圈
                shareCommunity = "Yixin";
            }
            else
            {
                Debuger.LogError("未知的类型，shareChannel = " + shareChannel);
            }

            localImage = imagePath;
        }
    }

    public string toUser = string.Empty;

    public string shareScope = string.Empty;

    public string title = string.Empty;

    public string desc = string.Empty;

    public string image = string.Empty;

    public string text = string.Empty;

    public string link = string.Empty;

    public string shareType = string.Empty;

    public List<String> toUserList = new List<String>();

    public string u3dshareThumb = string.Empty;

    public string u3dShareBitmap = string.Empty;

    /// <summary>
    /// Only assigned on Android; it stays 0 elsewhere and is only serialized on Android.
    /// </summary>
    public int shareChannel;

    public string shareCommunity = string.Empty;

    public string localImage = string.Empty;

    public JsonData ToJsonData()
    {
        JsonData data = new JsonData();
        data["toUser"] = (JsonData)toUser;
        data["title"] = (JsonData)title;
        data["desc"] = (JsonData)desc;
        data["image"] = (JsonData)image;
        data["text"] = (JsonData)text;
        data["link"] = (JsonData)link;
        // The two platforms use different key names for the same fields, so shareScope is written
        // as "scope" on Android and as "shareScope" on iPhone.
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            data["u3dshareThumb"] = (JsonData)u3dshareThumb;
            data["u3dShareBitmap"] = (JsonData)u3dShareBitmap;
            data["scope"] = (JsonData)shareScope;
            data["type"] = (JsonData)shareType;
            data["shareChannel"] = (JsonData)shareChannel;
        }

        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {

            data["localImage"] = (JsonData)localImage;
            data["shareScope"] = (JsonData)shareScope;
            data["shareType"] = (JsonData)shareType;
            data["shareCommunity"] = (JsonData)shareCommunity;
        }
        return data;
    }
}
}
