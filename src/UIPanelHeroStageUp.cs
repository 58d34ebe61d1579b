/*
 * Shows a popup for advancing a hero to its next stage. UpdatePanel lists the next stage's costs
 * with owned/needed counts and row states, the next stage's buff and description text, and any
 * level requirement. Equipment cost rows need a concrete item, picked through OnItemSel, which
 * stores equipId on the row. OnStageUp validates every row, collects those ids and sends the
 * request. The static IsOnStageUp flag blocks bag-refresh redraws after sending, because each
 * redraw clears the chosen equipment.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelHeroStageUp : UIPanelBase
{
    public UISprite m_roleHead;
    public UILabel m_stage;
    public UISprite m_stageImg;
    public UIItemExGroup m_costGroup;
    public UILabel m_desc;
    public UIButton m_btnUp;
    public UILabel m_levelNeed;

    [System.NonSerialized]
    public RoleData m_rd;


    /// <summary>
    /// Static, so all instances share it. It is set when the request is sent and cleared by InitImp
    /// and UpdatePanel; while it is true, FreshEvent skips redraws.
    /// </summary>
    private static bool IsOnStageUp = false;
    public static void Open(RoleData rd)
    {
        MainThread.instance.nguiManager.ShowPanel("HeroStageUp", rd);
    }
    public static void Close()
    {
        var panelBase = MainThread.instance.nguiManager.GetPanel("HeroStageUp");

        if (panelBase != null && panelBase.gameObject.activeInHierarchy)
        {
            panelBase.ClosePanelImmediate();
        }
    }
    /// <summary>
    /// Same semantics as the skill-up panel's Fresh: false redraws only an active panel, true
    /// redraws any existing one.
    /// </summary>
    public static void Fresh(bool isNeedActiveSelf = false)
    {
        var p = MainThread.instance.nguiManager.GetPanel("HeroStageUp") as UIPanelHeroStageUp;

        if (!isNeedActiveSelf)
        {
            if (p != null && p.gameObject.activeInHierarchy)
            {
                p.UpdatePanel(p.m_rd);
            }
        }
        else
        {
            if (p != null)
            {
                p.UpdatePanel(p.m_rd);
            }
        }
    }
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        IsOnStageUp = false;
        // Added once at init, since UpdatePanel does not rebind the button.
        EventDelegate.Add(m_btnUp.onClick, OnStageUp);
        CE.GlobalEventSet.SubscribeEvent(CE.eEventType.PLAYER_BAG_FRESH, FreshEvent);
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        UIPanelHeroStage.Refresh();
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        // parms must be a RoleData; any other type throws InvalidCastException.
        m_rd = (RoleData)parms;

        var prototype = m_rd.m_rolePrototype;
        var stageAgent = m_rd.stageAgent;
        // Costs, buffs, descriptions and the level requirement come from the next stage's config,
        // not the current one.
        var nextstageCfg = stageAgent.GetNextStageCfg();
        IsOnStageUp = false;

        UIHelper.SetUISpriteTexture(m_roleHead, prototype.icon);
        m_stage.text = stageAgent.m_stage == 0 ? string.Empty : string.Format("+{0}", stageAgent.m_stage);
        m_stageImg.spriteName = stageAgent.GetStageCfg().icon;

        m_costGroup.SetGroupItemCount(nextstageCfg.cost.Count);

        List<CostMaterial> cost = nextstageCfg.cost;
        for (int i = 0; i < cost.Count; ++i)
        {
            var item = m_costGroup.GetItem<UIStageCostMaterialItem>(i);
            item.costMaterial = cost[i];
            // Every redraw clears any equipment the player chose, so it must be picked again.
            item.equipId = -1;
            int containsNum = UIGetItemNum.GetitemNum(item.costMaterial.itemId);
            
            if (item.costMaterial.IsEquip)
            {
                // 装备
                item.cost.text = string.Format("[F03333]{0}[FFFFFF]/{1}", 0, Money.GetGoldShow(item.costMaterial.num));
            }
            else
            {
                //消耗
                if (containsNum >= item.costMaterial.num)
                {
                    item.cost.text = string.Format("{0}/{1}", Money.GetGoldShow(containsNum), Money.GetGoldShow(item.costMaterial.num));
                }
                else
                {
                    item.cost.text = string.Format("[F03333]{0}[FFFFFF]/{1}", Money.GetGoldShow(containsNum), Money.GetGoldShow(item.costMaterial.num));
                }
            }

            // Equipment rows get cannotAdd when none is owned and canAdd otherwise; consumable
            // rows get ok.
            if (item.costMaterial.IsEquip)
            {
                if (containsNum == 0)
                {
                    item.itemEx.SetState((int)UIStageCostMaterialItem.enState.cannotAdd);
                }
                else
                {
                    item.itemEx.SetState((int)UIStageCostMaterialItem.enState.canAdd);
                }
            }
            else
            {
                if (containsNum < item.costMaterial.num)
                {
                    item.itemEx.SetState((int)UIStageCostMaterialItem.enState.ok);
                }
                else
                {
                    item.itemEx.SetState((int)UIStageCostMaterialItem.enState.ok);
                }
            }

            // Rows open small tips on the icon; OnItemSel shows big tips.
            item.itemIcon.Init(item.costMaterial.itemId, 0, false, false, ItemTipsType.ItemSmallTips);
            item.itemEx.AddClick(OnItemSel);
        }

        var desc = string.Empty;

        // Each next-stage buff explain goes on its own line under a white tag, and buffs with a
        // null prototype are skipped. Each descs entry follows under the [B5A379] colour.
        foreach (var buffId in nextstageCfg.buffs)
        {
            var buff = MainThread.instance.buffManager.GetBuffPrototype(buffId);

            if (buff != null)
            {
                desc += string.Format("[ffffff]{0}\n", buff.explain);
            }
        }


        foreach (var s in nextstageCfg.descs)
        {
            desc += string.Format("[B5A379]{0}\n",s);
        }

        m_desc.text = desc;

        // When CanStageUp fails, the label shows the next config's needLevel.
        if(stageAgent.CanStageUp())
        {
            m_levelNeed.gameObject.SetActive(false);
        }
        else
        {
            m_levelNeed.gameObject.SetActive(true);
            m_levelNeed.text = StrUtil.GetStr("*需要{0}级", stageAgent.GetNextStageCfg().needLevel);
        }
    }

    private bool FreshEvent(CE.EventArgs eventArgs)
    {
        // While a stage-up request is pending, the redraw is skipped so equipId selections
        // survive.
        if (!UIPanelHeroStageUp.IsOnStageUp)
            UIPanelHeroStageUp.Fresh(true);
        return true;
    }

    void OnStageUp()
    {
        // Validation order: CanStageUp, then every cost row, then equipment selection; the first
        // failure shows a hint and nothing is sent.
        if (!m_rd.stageAgent.CanStageUp())
        {
            NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_1", m_rd.stageAgent.GetNextStageCfg().needLevel));
            return;
        }

        List<int> equipIds = new List<int>();

        foreach (UIItemEx itemEx in m_costGroup)
        {
            var item = itemEx.GetItem<UIStageCostMaterialItem>();
            int containsNum = UIGetItemNum.GetitemNum(item.costMaterial.itemId);
            // A consumable needs owned ≥ num; equipment needs at least one owned.
            if ((!item.costMaterial.IsEquip && containsNum < item.costMaterial.num)
                || (item.costMaterial.IsEquip && containsNum == 0))
            {
                NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_2"));
                return;
            }

            if (!item.costMaterial.IsEquip)
            {
                continue;
            }

            // An equipment row with no picked item blocks the request; consumable rows add nothing
            // to equipIds.
            if (item.equipId == -1)
            {
                NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_3"));
                return;
            }

            equipIds.Add(item.equipId);
        }

        // Set before sending so bag-refresh events during the request do not redraw.
        IsOnStageUp = true;
        NGUIManager.instance.heroStageAgent.SendStageUp(m_rd.roleid, equipIds);
    }

    void OnItemSel(UIItemEx itemEx)
    {
        var item = itemEx.GetItem<UIStageCostMaterialItem>();
        int containsNum = UIGetItemNum.GetitemNum(item.costMaterial.itemId);

        // Shows item tips instead of the selector for consumables, for equipment with none owned
        // and for equipment already picked. Only owned, unpicked equipment opens the selector.
        if ((item.costMaterial.IsEquip && containsNum == 0) || (item.costMaterial.IsEquip && item.equipId != -1) || (!item.costMaterial.IsEquip))
        {
            UIItemTipsManager.GetTips(item.costMaterial.itemId, ItemTipsType.ItemBigTips);
            return;
        }

        // The callback stores the chosen id, marks the row ok and shows "1/num".
        UIPanelEquipSelect.Open(item.costMaterial.itemId, StrUtil.GetStr("进阶成功"), (equipId) =>
        {
            item.equipId = equipId;
            item.itemEx.SetState((int)UIStageCostMaterialItem.enState.ok);

            item.cost.text = string.Format("{0}/{1}", 1, item.costMaterial.num);
        });
    }
}
