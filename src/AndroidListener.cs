/*
 * Turns the Escape key into a quit flow and frees unused assets when the app comes back from
 * pause. Update forwards Escape to QuitGame on Android and Windows. On Windows, QuitGame goes to
 * the select-mode scene. Elsewhere it quits at once if the SDK reports the exit-view feature, or
 * else shows a confirm dialog that quits on OK.
 */
using UnityEngine;

public class AndroidListener : MonoBehaviour {

	/// <summary>
	/// The last quit dialog, kept so repeated Escape presses do not stack dialogs.
	/// </summary>
	private UIComfirmManager.ComfirmItem lastItem;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsPlayer)
            {
                QuitGame();
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unloading runs only on resume (pauseStatus false), and is skipped while the room manager
        // reports a change in progress.
        if (pauseStatus) return;
        if (MainThread.instance != null && MainThread.instance.roomManager.isChangeing)
        {
            return;
        }
        PackTool.AssetsUnLoad.UnloadUnusedAssets(true);
        
    }

    public void QuitGame()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            SceneChange.GotoSelectMode(null);
        }
        else
        {
            bool hasFeature = NtUniSdk.Unity3d.SdkU3d.hasFeature("FEATURE_EXIT_VIEW");
            if (hasFeature)
            {
                MainThread.Quit();
            }
            else
            {
                // A new dialog is shown only when none exists yet or the previous one's isOp is
                // set.
                if (lastItem != null && !lastItem.isOp)
                {
                    return;
                }
                lastItem = MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("是否退出游戏?"), UIPanelHint.ComfirmType.OKAndCancel, MainThread.Quit, string.Empty);
            }
        }
    }

    void OnApplicationQuit()
    {
        
    }
}
