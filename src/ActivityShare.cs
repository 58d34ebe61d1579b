/*
 * Builds the share-reward page from the task list and red-dot flag held by
 * NGUIManager.instance.shareAgent, giving each task row handlers for its locked, share and claim
 * buttons. Sharing goes through ImageShare, which fills the server, player and combat-power labels
 * and loads the task's background texture. When the texture is set, it starts SaveImage on
 * RoomRoot, which writes a PNG to ShareSDKAdapter.Path before calling ShareSDKAdapter.ShareTask.
 * m_currentShareId carries the task id across that asynchronous load. StartBuildImage is a second
 * route that renders captureCamera into a temporary RenderTexture instead of copying the
 * background.
 */
using System.Collections;
using System.IO;
using UnityEngine;

// 分享活动界面
public class ActivityShare : ActivityPageBase
{
    /// <summary>
    /// Assigned only in init, so it stays null until init has run.
    /// </summary>
    public static ActivityShare instance;
    // 红点
    public UISprite m_redPoint;
    public UIScrollView m_scrollView;
    public UIItemExGroup m_group;

    /// <summary>
    /// 分享内容相机
    /// </summary>
    public Camera captureCamera;
    public UILabel server;
    public UILabel player;
    public UILabel fight;

    public UITexture m_bkTexture;

    public UIPanelOperatingActivities m_panel;

    /// <summary>
    /// 当前分享的ID
    /// </summary>
    private int m_currentShareId = -1;

    public void init()
    {
        instance = this;
    }

    public void updatePageShow()
    {
        // With sharing switched off in config, the tab is hidden and the first page selected so
        // the user is not left on it.
        if (!ConfigBussness.instance.isOpenShare)
        {
            if (null != m_panel)
            {
                m_panel.hiddenPage(UIPanelOperatingActivities.ActivitiesType.ShareReward, true);
                m_panel.selectFirstPage();
            }
            return;
        }

        UpdateTip();
    }

    /// <summary>
    /// 更新小红点
    /// </summary>
    public void UpdateTip()
    {
        // Checks both the sprite and its GameObject before toggling it.
        if (m_redPoint != null && m_redPoint.gameObject != null)
        {
            m_redPoint.gameObject.SetActive(NGUIManager.instance.shareAgent.m_tip);
        }
    }

    public void UpdatePanel()
    {
        m_redPoint.gameObject.SetActive(NGUIManager.instance.shareAgent.m_tip);

        System.Collections.Generic.List<ShareTask> tasks = NGUIManager.instance.shareAgent.m_tasks;
        // The group is resized to the task count first, so GetItem(i) is valid for every index in
        // the loop.
        m_group.SetGroupItemCount(tasks.Count);
        for (int i = 0; i < tasks.Count; i++)
        {
            ActivityShareItem item = m_group.GetItem<ActivityShareItem>(i);
            // task and item are declared inside the loop, so each lambda below captures its own
            // row rather than the last one.
            ShareTask task = tasks[i];
            ShareTaskConfig tc = ShareConfig.taskCfgs.Get(task.id);
            item.lableSpr.SetLable(tc.taskDesc, 0.5f);
            // 领取的物品
            UIHelper.SetRewardsToItemExGroup(tc.rewardId, item.group);
            // 设置状态
            item.state.SetState((int)task.state, true, true);
            item.progress.text = task.progress;

            // 未分享点击， 弹出提示
            EventDelegate.Set(item.btnUnShare.onClick, () =>
            {
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("达成指定条件后才可以领取奖励"), 0f);
            });

            // 分享
            EventDelegate.Set(item.btnShare.onClick, () =>
            {
                // 不能分享的时候走这个
                if (!ShareSDKAdapter.HasShare())
                {
                    NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("不能分享，该渠道不支持"), 0f);
                    // 这个临时情况下一般是关闭了分享入口
                    NGUIManager.instance.shareAgent.SendTaskShare(task.id);
                    
                    // 但是客户端要表现已分享的状态
                    task.state = ShareTask.enState.getReward;
                    item.state.SetState((int)task.state, true, true);

                    return;
                }
                ImageShare(task.id);
            });
            // 临时领取
            EventDelegate.Set(item.btnGetReward.onClick, () =>
            {
                NGUIManager.instance.shareAgent.SendGetReward(task.id);
            });

        }
        // Resets scrolling after the rows are rebuilt, so the list starts from its top position.
        m_scrollView.ResetPosition();

        // 图片领取分享准备阶段，相机隐藏，因为图片分享会自动隐藏UI摄像机，这里打开截图摄像机
        NGUITools.SetLayer(captureCamera.transform.parent.gameObject, LayerMask.NameToLayer("UI"));
    }

    /// <summary>
    /// 判断是否有分享，显示红点
    /// </summary>
    /// <returns></returns>
    public static bool canGetReward()
    {
        if (!ConfigBussness.instance.isOpenShare)
        {
            return false;
        }

        return NGUIManager.instance.shareAgent.m_tip;
    }

    public void ImageShare(int id)
    {
        //  正在分享中不能分享
        if (ShareSDKAdapter.IsSharing)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("正在分享中"), 0f);
            return;
        }

        UILogonAgent.ServerInfoEx s =  LoginConst.GetLastLoginServerInfo();
        Role player = MainThread.instance.roleManager.battlePlayer;
        SummonerDataMe team = GameData.instance.summoner;

        ShareTaskConfig taskConfig = ShareConfig.taskCfgs.Get(id);

        // An unknown id is logged and returns before m_currentShareId changes.
        if (taskConfig == null)
        {
            Debuger.LogError("没有找到分享的任务，id=" + id);
            return;
        }
        m_currentShareId = id;

        // Falls back to a localized placeholder when no last-login server is recorded.
        this.server.text = s == null ? StrUtil.GetStr("未知") : s.name;
        this.player.text = player.name;
        this.fight.text = team.GetTeamCapacity().ToString();

        // The image name from the task config becomes a resource path; for example, "a" gives
        // "Textures/Share/a.png".
        string path = "Textures/Share/" + taskConfig.image + ".png";

        // BuildShareImage is passed as the load callback, so the PNG is built only after the
        // background texture has been assigned.
        UIHelper.SetUITexture(m_bkTexture, path, true, BuildShareImage);
    }

    private void BuildShareImage()
    {
        // The coroutine runs on RoomRoot, so it keeps going even if this page's object is
        // deactivated mid-share.
        RoomRoot.instance.StartCoroutine(SaveImage(m_currentShareId));
    }

    private IEnumerator SaveImage(int id)
    {
        yield return new WaitForEndOfFrame();

        // The cast expects the widget's texture to be a Texture2D. GetPixels works only on a
        // readable texture.
        Texture2D bkTexture2D = (Texture2D)m_bkTexture.mainTexture;

        // Copies the pixels into a fresh texture of the same size and encodes that copy rather
        // than the loaded asset.
        Texture2D saveImage = new Texture2D(bkTexture2D.width, bkTexture2D.height);

        saveImage.SetPixels(0, 0, bkTexture2D.width, bkTexture2D.height, bkTexture2D.GetPixels(0, 0, bkTexture2D.width, bkTexture2D.height));

        saveImage.Apply();

        byte[] bytes = saveImage.EncodeToPNG();

        // 如果先删除的那种形式必然有一帧图片。先异步删除
        yield return RoomRoot.instance.StartCoroutine(ShareSDKAdapter.CoDeleteImage());

        // The file is written only after the previous image has been deleted, then CoWaitImage is
        // awaited before sharing starts.
        File.WriteAllBytes(ShareSDKAdapter.Path, bytes);
        yield return RoomRoot.instance.StartCoroutine(ShareSDKAdapter.CoWaitImage());

        if (id == -1)
        {
            yield break;
        }


        ShareSDKAdapter.ShareTask(id);

        // 分享完成，正常化隐藏截图摄像机
        NGUITools.SetLayer(captureCamera.transform.parent.gameObject, LayerMask.NameToLayer("UI"));
    }

    public IEnumerator StartBuildImage(int id)
    {
        yield return new WaitForEndOfFrame();

        // The capture size comes from the widget's dimensions; a 640x360 widget gives a 640x360
        // render target and PNG.
        Rect rect = new Rect(0, 0, m_bkTexture.width, m_bkTexture.height);

        /* 这里拼接要注意：有一个主UICamera，它是画全屏的那种，截图相机的Rect设定的区域会和主UICmera重绘在一起
         * MainCamera在一开始注册了Mgr.addUICamera(UICamera.mainCamera) 清理显示队列，恢复button的高亮
         */

         // 创建RT，把摄像机设为RT，点名这个摄像机画Rect的图片，截图之后恢复摄像机
        RenderTexture rt = RenderTexture.GetTemporary((int)rect.width, (int)rect.height, 0);
        // The camera renders once into the temporary target, and ReadPixels then copies that
        // target while it is the active RenderTexture.
        captureCamera.targetTexture = rt;
        captureCamera.Render();

        RenderTexture.active = rt;

        // Uses RGB24 without mipmaps, so the saved PNG has no alpha channel.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        // The camera's target and the active RenderTexture are cleared before the temporary is
        // released, so nothing keeps pointing at the released texture.
        captureCamera.targetTexture = null;
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);

        byte[] bytes = screenShot.EncodeToPNG();

        // 如果先删除的那种形式必然有一帧图片。先异步删除
        yield return RoomRoot.instance.StartCoroutine(ShareSDKAdapter.CoDeleteImage());

        File.WriteAllBytes(ShareSDKAdapter.Path, bytes);
        yield return RoomRoot.instance.StartCoroutine(ShareSDKAdapter.CoWaitImage());

        if (id == -1)
        {
            yield break;
        }
            
        ShareSDKAdapter.ShareTask(id);

        // 分享完成，正常化隐藏截图摄像机
        NGUITools.SetLayer(captureCamera.transform.parent.gameObject, LayerMask.NameToLayer("UI"));
    }



}
