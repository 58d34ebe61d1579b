/*
 * Keeps the talk panel passed to RegisterUI so other code can reach it.
 */
using UnityEngine;
/// <summary>
/// 剧情代理类 2016年9月10日 15:59:38
/// </summary>
public class UIPlotAgent
{
    #region 字段
    public UIPlotTalkPanel plotTalkPanel;
    #endregion


    public void RegisterUI(UIPlotTalkPanel ui)
    {
        plotTalkPanel = ui;
    }
}
