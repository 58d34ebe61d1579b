/*
 * Connects the item compose panel with the compose network message singleton. The constructor
 * registers with the message, the panel registers through InitPanel, ComposeRequest forwards a
 * config id and ComposeResult plays the compose effect. The effect's load callback passes it the
 * materials, and its finish callback opens the result hint, whose close redraws the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIItemComposeAgent
{
    public UIItemComposePanel itemComposePanel;

    public UIItemComposeAgent()
    {
        Singleton<ItemComposeNetMessage>.Instance.InitItemComposeAgent(this);
    }

    /// <summary>
    /// 初始化面板
    /// </summary>
    /// <param name="itemComposePanel">Item compose panel.</param>
    public void InitPanel(UIItemComposePanel itemComposePanel)
    {
        this.itemComposePanel = itemComposePanel;
    }

    public void ComposeRequest(int id)
    {
        Singleton<ItemComposeNetMessage>.Instance.ComposeRequest(id);
    }

    public void ComposeResult(bool isSuccess)
    {
        // On failure the panel is redrawn at once, before the effect plays.
        if (isSuccess)
        {
            
            UIHelper.PlayerEffect(itemComposePanel.effectParent, "fx_hecheng_1", 4000, PlayEffect, FinishSuccessEffect);
        }
        else
        {           
            itemComposePanel.DealShow(itemComposePanel.nowItemComposeConfig);
            UIHelper.PlayerEffect(itemComposePanel.effectParent, "fx_hecheng_1", 4000, PlayEffect, FinishFailedEffect);
        }
    }

    /// <summary>
    /// Packs each material of the current config as [itemId, count as string] and passes them, the
    /// panel's positions and the target id to the effect's animation component.
    /// </summary>
    private void PlayEffect(GameObject go)
    {
        
        UIEquipComposeAni equipComposeAni =go.GetComponent<UIEquipComposeAni>();
        var itemIDAndCountList = new List<string[]>();
        for(int i=0;i< itemComposePanel.nowItemComposeConfig.materialList.Count;i++)
        {
            string[] oneArr = new string[2];
            oneArr[0] = itemComposePanel.nowItemComposeConfig.materialList[i].itemId;
            oneArr[1] = itemComposePanel.nowItemComposeConfig.materialList[i].itemNum.ToString();
            itemIDAndCountList.Add(oneArr);
        }
        equipComposeAni.SetData(itemIDAndCountList, itemComposePanel.chuiPosition, itemComposePanel.effectMoveBeginPosition, itemComposePanel.effectMoveTargetPostion, itemComposePanel.nowItemComposeConfig.targetId, itemComposePanel.destroyTime, false);
    }

    private void FinishSuccessEffect(GameObject go)
    {
        ResultEffectPanel(true);
    }

    private void FinishFailedEffect(GameObject go)
    {
        ResultEffectPanel(false);
    }

    /// <summary>
    /// The result hint shows the target item with count 1, and isSuccess selects the outcome it
    /// shows.
    /// </summary>
    private void ResultEffectPanel(bool isSuccess)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
        UIPanelHintEffect.HintType hintType = new UIPanelHintEffect.HintType()
        {
            effectPanel = null,
            effectType = UIPanelHintEffect.EffectType.FuseSuc,
            onCloseCallback = delegate ()
            {
                itemComposePanel.DealShow(itemComposePanel.nowItemComposeConfig);
            },
            itemIDAndCount = new Dictionary<string, int>() {
                { itemComposePanel.nowItemComposeConfig.targetId,1}
            },
            isSuccess = isSuccess
        };

        UIPanelBase.Show<UIPanelHintEffect>(hintType, false);
    }
}
