using System.Collections;
using System.IO;
using UnityEngine;
using cn.sharesdk.unity3d;

/// <summary>
/// The game's sharing over ShareSDK (MainThread.shareSDK): a picture is written to Path (a share
/// task's picture, or a shot of the screen for a battle result), the share panel lets the player
/// pick a platform, and the picture goes to that platform. When a share succeeds, the share task it
/// belongs to (if any) is reported to the server through the share agent. Only one share runs at a
/// time (IsSharing). The SDK's own share callback ends a share the same way (ShareResult).
/// </summary>
public static class ShareSDKAdapter
{
    /// <summary>
    /// The platform of each share panel button (UIPanelShare: Facebook 0, Wechat 1,
    /// WechatTimeLine 2, Twitter 3, Instagram 4).
    /// </summary>
    static readonly PlatformType[] ChannelPlatforms = new PlatformType[]
    {
        PlatformType.Facebook,
        PlatformType.WeChat,
        PlatformType.WeChatMoments,
        PlatformType.Twitter,
        PlatformType.Instagram,
    };

    /// <summary>
    /// The share task reported when the running share succeeds; -1 for none.
    /// </summary>
    static int m_taskId = -1;

    public static bool IsSharing
    {
        get;
        private set;
    }

    /// <summary>
    /// The picture to share.
    /// </summary>
    public static string Path
    {
        get
        {
            return Application.persistentDataPath + "/share.png";
        }
    }

    static ShareSDK SDK
    {
        get
        {
            return MainThread.instance != null ? MainThread.instance.shareSDK : null;
        }
    }

    /// <summary>
    /// Sharing is switched on in the business config and the share service is there.
    /// </summary>
    public static bool HasShare()
    {
        return ConfigBussness.instance.isOpenShare && SDK != null;
    }

    public static bool HasPatlformInstalled(int channel)
    {
        return channel >= 0 && channel < ChannelPlatforms.Length && SDK != null;
    }

    public static IEnumerator CoDeleteImage()
    {
        if (File.Exists(Path))
        {
            File.Delete(Path);
        }
        while (File.Exists(Path))
        {
            yield return null;
        }
    }

    public static IEnumerator CoWaitImage()
    {
        while (!File.Exists(Path))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shares the picture already written to Path for the share task id.
    /// </summary>
    public static void ShareTask(int id)
    {
        if (IsSharing)
        {
            return;
        }
        m_taskId = id;
        OpenSharePanel();
    }

    /// <summary>
    /// Shares a shot of the screen for a battle result of the given type (1 arena, 3 little
    /// dragon, 4 level, 5 ladder, 6 rune robbery, 7 moba, 8 cross arena). A share task of the
    /// same id, if the config has one, is reported when it succeeds.
    /// </summary>
    public static void ShareByType(int type)
    {
        if (IsSharing || !HasShare())
        {
            return;
        }
        m_taskId = ShareConfig.taskCfgs.ContainsKey(type) ? type : -1;
        RoomRoot.instance.StartCoroutine(CoShareScreen());
    }

    static IEnumerator CoShareScreen()
    {
        yield return new WaitForEndOfFrame();
        Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        shot.Apply();
        byte[] bytes = shot.EncodeToPNG();
        yield return RoomRoot.instance.StartCoroutine(CoDeleteImage());
        File.WriteAllBytes(Path, bytes);
        yield return RoomRoot.instance.StartCoroutine(CoWaitImage());
        OpenSharePanel();
    }

    static void OpenSharePanel()
    {
        UIPanelShare.Cxt cxt = new UIPanelShare.Cxt();
        cxt.is_share_Facebook = true;
        cxt.is_share_Wechat = true;
        cxt.is_share_WechatTimeLine = true;
        cxt.is_share_Twitter = true;
        cxt.is_share_Instagram = true;
        cxt.onOk = Share;
        cxt.onCancel = () => { m_taskId = -1; };
        UIPanelShare.Open(cxt);
    }

    static void Share(int channel)
    {
        ShareSDK sdk = SDK;
        if (sdk == null || channel < 0 || channel >= ChannelPlatforms.Length)
        {
            ShareResult(false);
            return;
        }
        IsSharing = true;
        ShareContent content = new ShareContent();
        content.SetShareType((int)ContentType.Image);
        content.SetImagePath(Path);
        ShareTaskConfig task;
        if (m_taskId != -1 && ShareConfig.taskCfgs.TryGetValue(m_taskId, out task))
        {
            content.SetText(task.taskDesc);
        }
        sdk.shareHandler = OnShareResponse;
        sdk.ShowShareContentEditor(ChannelPlatforms[channel], content);
    }

    static void OnShareResponse(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        ShareResult(state == ResponseState.Success);
    }

    /// <summary>
    /// The end of a share: on success its task is reported; either way the next share may start.
    /// </summary>
    public static void ShareResult(bool success)
    {
        IsSharing = false;
        int taskId = m_taskId;
        m_taskId = -1;
        if (!success)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("分享失败"), 0f);
            return;
        }
        NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("分享成功"), 0f);
        if (taskId != -1)
        {
            NGUIManager.instance.shareAgent.SendTaskShare(taskId);
        }
    }
}
