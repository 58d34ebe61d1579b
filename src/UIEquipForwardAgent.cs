/*
 * Links forward network replies to the open forward panel and decides whether a piece can be
 * forwarded. The constructor registers the agent with UpgradeNetMessge. UIEquipForward sets and
 * clears equipForward. RefreshData redraws the panel and can play the forward effect. IsCanForward
 * returns true only when both the level check and the cost check pass.
 */
using UnityEngine;

public class UIEquipForwardAgent
{
    public UIEquipForward equipForward;
    public UIEquipForwardAgent()
    {
        Singleton<UpgradeNetMessge>.Instance.InitForwardAgent(this);
    }
    public void InitForward(UIEquipForward forward)
    {
        equipForward = forward;
    }
    /// <summary>
    /// Uses equipForward without a null check, so the panel must be registered first.
    /// </summary>
    public void RefreshData(Equip equip, bool isEffect = true)
    {
        this.equipForward.RefreshShow(equip);
        if (isEffect)
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
            UIPanelHintEffect.HintType tipType = new UIPanelHintEffect.HintType();
            tipType.effectPanel = null;
            tipType.effectType = UIPanelHintEffect.EffectType.Forward;
            tipType.onCloseCallback = null;
            tipType.itemIDAndCount = null;
            UIPanelBase.Show<UIPanelHintEffect>(tipType);
        }
    }

    /// <summary>
    /// An unforwarded piece passes the level check. It then looks up the config at its own type and
    /// level plus one. When that lookup finds nothing, every type from wind to MaxType is tried at
    /// level 1, and the result is true if any of them is affordable. A forwarded piece needs a
    /// next-level config and a level at or above that config's needLevel.
    /// </summary>
    public bool IsCanForward(Equip equip,bool isCondition)
    {
        if (!isCondition)
        {
            return false; 
        }
        bool isLevelCan = false;
        EquipForwardConfig equipForwardConfig = UIEquipForwardConfigLoad.GetByForwardState(equip.forwardType, equip.forwardLevel+1);
        if (equip.forwardType != (int)EquipForwardDefine.NoForward)
        {
            if (equipForwardConfig != null && equip.level >= equipForwardConfig.needLevel)
            {
                isLevelCan = true;
            }
        }
        else
        {
            isLevelCan = true;
        }
        bool isCostEnough = false;
        if (isLevelCan)
        {
            EquipForwardConfig forwardData = null;
            if (equipForwardConfig != null)
            {
                forwardData = equipForwardConfig;
                isCostEnough = IsCostEnough(forwardData);
            }
            else
            {
                for (int i = (int)EquipForwardDefine.Wind; i <= UIEquipForwardConfigLoad.MaxType; i++)
                {
                    forwardData = UIEquipForwardConfigLoad.GetByForwardState(i, 1);
                    isCostEnough = IsCostEnough(forwardData);
                    if (isCostEnough)
                    {
                        break;
                    }
                }
            }
        }

        return isLevelCan && isCostEnough;
    }
    /// <summary>
    /// Checks every cost against UIGetItemNum without stopping early. An empty cost list counts as
    /// enough.
    /// </summary>
    private bool IsCostEnough(EquipForwardConfig data)
    {
        bool isEnough = true;
        foreach (EquipForwardConfig.ForwardCost itemValName in data.forwardCost)
        {
            string targetItemId = itemValName.costId;
            int costNum = itemValName.costNum;
            int nowNum = UIGetItemNum.GetitemNum(targetItemId);
            if (costNum> nowNum)
            {
                isEnough = false;
            }
        }
        return isEnough;
    }
}
