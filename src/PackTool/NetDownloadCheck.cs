/*
 * Holds entry until the device has network access, checking Application.internetReachability from
 * a coroutine that resumes each frame. With no network it shows a two-button dialog: retry
 * triggers one more check and quit exits. Either cellular data or local network ends the coroutine
 * with isDone set.
 */
using System.Collections;
using UI;
using UnityEngine;
namespace PackTool
{
    /// <summary>
    /// 强制下载资源
    /// </summary>
    public class NetDownloadCheck
    {
        public bool isDone;

        public IEnumerator BeginCheckNGUI()
        {
            // Gates the check so it runs once, then waits until the retry handler sets isRun back
            // to true; nothing is rechecked while the dialog is open.
            bool isRun = true;

            while (true)
            {
                yield return 0;
                if (isRun)
                {
                    switch (Application.internetReachability)
                    {
                        case NetworkReachability.NotReachable:
                            Dialog2Button box = ResUpdatePanel.instance.dialog2;
                            box.SetVisible(false);
                            box.Text = StrUtil.GetStr("当前无网络环境，不能进入游戏!");
                            box.ok.Text = StrUtil.GetStr("重试");
                            box.cannel.Text = StrUtil.GetStr("退出");
                            // Retry hides the dialog and re-arms the check for the next frame.
                            box.EventSet.subscribeEvent(Dialog2Button.EventButtonClickOk, (args) => { isRun = true; box.SetVisible(false); return true; });
                            box.EventSet.subscribeEvent(Dialog2Button.EventButtonClickCancel, (args) => { MainThread.Quit(); return true; });
                            box.SetVisible(true);
                            break;

                        case NetworkReachability.ReachableViaCarrierDataNetwork://蜂窝数据网络
                        case NetworkReachability.ReachableViaLocalAreaNetwork://WiFi
                            this.isDone = true;
                            yield break;
                    }

                    // Reached only for NotReachable, since the reachable cases leave the coroutine
                    // above.
                    isRun = false;
                }
            }
        }
    }
}
