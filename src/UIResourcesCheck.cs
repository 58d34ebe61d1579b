using System;
using UI;

/// <summary>
/// What the player sees of the version check at startup: its progress on the update panel, and,
/// when it fails, a dialog that tries it again.
/// </summary>
public class UIResourcesCheck
{
    VersionUpdate m_update;

    public void OnShowUI(VersionUpdate update)
    {
        m_update = update;
        ResUpdatePanel.instance.label.text = StrUtil.GetStr("正在检测版本...");
        ResUpdatePanel.instance.jinduUI.SetData(update.progress);
    }

    public void OnRepeatTask(Action repeat)
    {
        Dialog1Button dialog = ResUpdatePanel.instance.dialog1;
        dialog.btn.Text = StrUtil.GetStr("重试");
        string error = m_update != null ? m_update.error : string.Empty;
        dialog.Text = StrUtil.GetStr("版本检测失败，请检查网络后重试!") + (string.IsNullOrEmpty(error) ? string.Empty : "(" + error + ")");
        dialog.SetVisible(true);
        dialog.EventSet.subscribeEvent(Dialog1Button.EventButtonClick, delegate(CE.EventArgs args)
        {
            dialog.SetVisible(false);
            repeat();
            return true;
        });
    }
}
