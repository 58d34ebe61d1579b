/*
 * Coroutine that drives startup. It stops with a quit dialog when storage write access is missing
 * or total memory is at most 512 MB. Otherwise it waits for the resource pack, then runs the
 * download check, an optional version update, first-run file loading, base configuration and the
 * main scene load in turn. Each stage is polled once per frame while the update panel's label and
 * progress bar are refreshed, and the logo object is destroyed at the end.
 */
using PackTool;
using System;
using System.Collections;
using UI;
using UnityEngine;

public class ResourcesCheck : ASyncOperation
{
    /// <summary>
    /// Calls to this method are compiled out unless COM_DEBUG is defined.
    /// </summary>
    [System.Diagnostics.Conditional("COM_DEBUG")]
    void AddText(string text)
    {
    }

    public IEnumerator Begin(bool isfirst)
    {
		yield return 0;
#region check access
		if(!Permissions.hasWriteAccess)
		{
			Dialog1Button dialog = ResUpdatePanel.instance.dialog1;
			dialog.btn.Text = StrUtil.GetStr("退出游戏");
			dialog.Text = StrUtil.GetStr("访问SD卡失败，不能正常启动！请前往设置开启SD卡读写权限!");
			dialog.SetVisible(true);

			dialog.EventSet.subscribeEvent(Dialog1Button.EventButtonClick, delegate(CE.EventArgs args)
			{
				MainThread.Quit();
				dialog.SetVisible(false);
				return true;
			});
			yield break;
		}

		// 512 * 1024 * 1024 = 536870912 bytes; a device that reports exactly that amount is
		// refused as well.
		if (Meminfo.memtotal <= 512ul * 1024 * 1024)
		{
			Dialog1Button dialog = ResUpdatePanel.instance.dialog1;
			dialog.btn.Text = StrUtil.GetStr("退出游戏");
			dialog.Text = StrUtil.GetStr("设备内存不足({0})，不能运行游戏，请升级设备(推荐至少1G内存)!", Util.ToMb(Meminfo.memtotal));
			dialog.SetVisible(true);
			dialog.EventSet.subscribeEvent(Dialog1Button.EventButtonClick, delegate(CE.EventArgs args)
			{
				MainThread.Quit();
				dialog.SetVisible(false);
				return true;
			});
			yield break;
		}
		#endregion

		string temp = StrUtil.GetStr("channel:{0} 程序版本:{1}({2})",ProgramConfig.Default.client_channel,ProgramConfig.Default.version,ProgramConfig.Default.svn1);
		Debuger.LogWarning(temp);
        while (!ResourcesPack.isInitEnd)
        {
            ResUpdatePanel.instance.label.text = StrUtil.GetStr("正在加载，请稍候!");
			// The label is rewritten every frame and replaced with English text when that language
			// is active.
			if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
				ResUpdatePanel.instance.label.text = "Loading, please wait!";
            yield return 0;
        }
		if (!ResourcesPack.IsVaild)
		{
			string btnText = StrUtil.GetStr("查找资源包失败!退出游戏!");
			if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
			{
				btnText = "Unable to find resource! Game shut down!";
			}
			GUITextShow.AddButton(btnText, (obj) =>
			{
				MainThread.Quit();
			});
			yield break;
		}
		ComLanguage.instance.Init();
        temp = StrUtil.GetStr("资源版本:{0}", ResourcesPack.Current.config.version);
        NetDownloadCheck ndc = new NetDownloadCheck();
		SingletonMonoBehaviour<MagicThread>.Instance.StartCoroutine(ndc.BeginCheckNGUI());
        while (!ndc.isDone)
        {
            yield return 0;
        }

		if (ProgramConfig.Default.isCheckUpdate)
		{
			UIResourcesCheck urc = new UIResourcesCheck();
			// The task builds a VersionUpdate for the current pack, patch and channel, shows its
			// result through the UI helper and passes retry requests to that helper.
			DTATask updateTask = new DTATask(StrUtil.GetStr("版本检测"), () =>
			{
				return new VersionUpdate(LoginInfo.pack, LoginInfo.patch, ProgramConfig.Default.client_channel);
			}, (aso) =>
			{
				urc.OnShowUI((VersionUpdate)aso);
			}, (rt) =>
			{
				urc.OnRepeatTask(rt);
			});
			SingletonMonoBehaviour<MagicThread>.Instance.StartCoroutine(updateTask.Begin());
			while (!updateTask.isDone)
				yield return 0;
		}

		if (isfirst)
        {
            ResUpdatePanel.instance.label.text = StrUtil.GetStr("第一次进入游戏，时间较长，请稍候!...");
            FileFirstLoad ffl = new FileFirstLoad();
            while (!ffl.isDone)
            {
				ResUpdatePanel.instance.label.text = StrUtil.GetStr("第一次进入游戏，时间较长，请稍候!...");
                // First-run loading fills the bar from 0.1 to 1.0; for example, progress 0.5 shows
                // 0.55.
                ResUpdatePanel.instance.jinduUI.SetData(0.1f + 0.9f * ffl.progress);
                yield return 0;
            }
        }
        ResUpdatePanel.instance.jinduUI.SetData(0.1f);
        BaseConfigLoad bcl = new BaseConfigLoad();
		// A non-zero BuiltinResource preference selects the shorter message; otherwise the
		// first-run wait message is shown while the base configuration loads.
		if (PlayerPrefs.GetInt("BuiltinResource", 0) != 0)
		{
			ResUpdatePanel.instance.label.text = StrUtil.GetStr("正在进入游戏中...");
		}
		else
		{
			ResUpdatePanel.instance.label.text = StrUtil.GetStr("第一次进入游戏，时间较长，请稍候!...");
		}
		ResUpdatePanel.instance.jinduUI.SetData(0.2f);
        while (!bcl.isDone)
        {
            yield return 0;
        }
		MainSceneLoad msl = new MainSceneLoad();
		for(;!msl.isDone;)
		{
			ResUpdatePanel.instance.label.text = StrUtil.GetStr("正在进入游戏中...");
			// Scene loading maps to the range 0.3 to 1.0: progress 0.5 shows 0.65.
			ResUpdatePanel.instance.jinduUI.SetData(0.3f + 0.7f * msl.progress);
			yield return 0;
		}
		UnityEngine.Object.Destroy(LogoResolution.instance.gameObject);
    }
}
