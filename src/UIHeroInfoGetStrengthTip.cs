/*
 * A popup panel that describes a role's strength bonus at a given star. InitImp binds the panel to
 * the strength tip agent, moves it to the UI_HIGHT layer and applies the parameters. UpdatePanel
 * reacts only to StrengthTipData. Init fills the title and the buff labels from the strength
 * tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroInfoGetStrengthTip : UIPanelBase
{
    public UILabel activeTitleText;
    public List<UILabel> activeLabelList;
    UIHeroInfoGetStrengthTipAgent strengthTipAgent;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        strengthTipAgent = mainThread.nguiManager.strengthTipAgent;
        strengthTipAgent.InitPanel(this);
        ComLayer.SetLayerInHierarchy(gameObject, ComLayer.GetLayer("UI_HIGHT"));
        UpdatePanel(parms);
    }

    public override void UpdatePanel(object parms)
    {
        if (parms is StrengthTipData)
        {
            StrengthTipData strengthTipData = (StrengthTipData)parms;
            Init(strengthTipData.roleId, strengthTipData.star);
        }
    }

    public void Init(string roleid, int star)
    {
        var curAddId = ItemStrongTotalLoad.GetCurAddId(roleid, star);
        // Parentheses are stripped and " !" appended: "(X)" becomes "X !".
        string titleDes = curAddId.des.Replace("(", string.Empty).Replace(")", string.Empty) + " !";
        activeTitleText.text = titleDes;
        var tips = ItemStrongTotalLoad.GetBuffTipsByStar(roleid, star);
        int j = 0;
        foreach (var i in tips.tips)
        {
            // Tips beyond the label count are skipped, and labels beyond the tip count keep their
            // previous text.
            if (j < activeLabelList.Count)
            {
                // Each label shows the tip text, then its value in a colour-tagged segment.
                activeLabelList[j].text = i.uitext + " [66ceff]" + i.uiValue;
            }
            j++;
        }
    }
    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}

public class StrengthTipData
{
    public string roleId;
    public int star;
    public StrengthTipData(string roleId, int star)
    {
        this.roleId = roleId;
        this.star = star;
    }
}
