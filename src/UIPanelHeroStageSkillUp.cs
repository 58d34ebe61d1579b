/*
 * Shows a popup for levelling one stage skill of a hero. Open wraps the role and skill in a Cxt
 * and shows the panel by name. UpdatePanel draws the icon, level, state, current and next buff
 * text, and the next level's material costs. A bag-refresh event subscribed in InitImp redraws any
 * existing instance through Fresh(true) with the last stored context. OnSkillUp runs its checks in
 * a fixed order and shows the first failing hint, otherwise it sends the request. Closing the
 * panel refreshes the hero stage tab.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelHeroStageSkillUp : UIPanelBase
{
    public UIHeroStageSkillItem m_skillItem;
    public UILabel m_curDesc;
    public UILabel m_nextDesc;
    public UIItemExGroup m_costGroup;
    public UIItemEx m_btnUp;

    /// <summary>
    /// Replaced on every UpdatePanel; Fresh and OnSkillUp read it afterwards.
    /// </summary>
    [System.NonSerialized]
    public Cxt m_cxt;

    public class Cxt
    {
        public RoleData rd;
        public HeroStageSkill sk;
    }

    /// <summary>
    /// ShowPanel takes one parameter object, so the role and skill travel together in a Cxt.
    /// </summary>
    public static void Open(RoleData rd, HeroStageSkill sk)
    {
        Open(new Cxt { rd = rd, sk = sk });
    }

    public static void Open(Cxt cxt)
    {
        MainThread.instance.nguiManager.ShowPanel("HeroStageSkillUp", cxt);
    }
    public static void Close()
    {
        var panelBase = MainThread.instance.nguiManager.GetPanel("HeroStageSkillUp");

        // Closes only an existing, active panel.
        if (panelBase != null && panelBase.gameObject.activeInHierarchy)
        {
            panelBase.ClosePanelImmediate();
        }
    }
    /// <summary>
    /// With false, only an active panel is redrawn; with true, any existing panel is redrawn, even
    /// a hidden one, using its last context.
    /// </summary>
    public static void Fresh(bool isNeedActiveSelf = false)
    {
        var p = MainThread.instance.nguiManager.GetPanel("HeroStageSkillUp") as UIPanelHeroStageSkillUp;

        if (!isNeedActiveSelf)
        {
            if (p != null && p.gameObject.activeInHierarchy)
            {
                p.UpdatePanel(p.m_cxt);
            }
        }
        else
        {
            if (p != null)
            {
                p.UpdatePanel(p.m_cxt);
            }
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        // Bag changes alter the owned counts in the cost rows, so this event triggers a redraw.
        CE.GlobalEventSet.SubscribeEvent(CE.eEventType.PLAYER_BAG_FRESH, FreshEvent);
    }

    private static bool FreshEvent(CE.EventArgs eventArgs)
    {
        // Passes true, so a hidden but existing panel also refreshes; it returns true.
        UIPanelHeroStageSkillUp.Fresh(true);
        return true;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        // The stage tab is refreshed before the base close so it shows the updated skill data.
        UIPanelHeroStage.Refresh();
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        // parms must be a Cxt; any other type throws InvalidCastException.
        m_cxt = (Cxt)parms;
        var stageAgent = m_cxt.rd.stageAgent;
        var stageCfg = stageAgent.GetStageCfg();
        var nextSkillCfg = m_cxt.sk.GetNextCfg();
        m_btnUp.AddClick(OnSkillUp);
        UIHelper.SetUISpriteAtlas(m_skillItem.icon, m_cxt.sk.lv == 0 ? m_cxt.sk.GetNextCfg().icon : m_cxt.sk.GetCfg().icon, false);
        
        if (ComLanguage.instance.UseLanguage==ComLanguage.Language.EN)
        {
            m_skillItem.lv.text = string.Format("lvl.{0}", m_cxt.sk.lv);
        }
        else
        {
            m_skillItem.lv.text = string.Format("Lv{0}", m_cxt.sk.lv);
        }
        m_skillItem.name.text = m_cxt.sk.lv == 0 ? m_cxt.sk.GetNextCfg().name : m_cxt.sk.GetCfg().name;

        // Uses the same state numbers as the stage tab but has no state 4; the button mirrors the
        // row state.
        if (m_cxt.sk.lv == 0)
        {
            if (stageAgent.CanSkillUp(m_cxt.sk.type) && stageAgent.CanSkillMaterial(m_cxt.sk.type))
            {
                m_skillItem.itemEx.SetState(1, true);
                m_btnUp.SetState(1, true);
            }
            else
            {
                m_skillItem.itemEx.SetState(0, true);
                m_btnUp.SetState(0, true);
            }
        }
        else
        {
            if (stageAgent.CanSkillUp(m_cxt.sk.type) && stageAgent.CanSkillMaterial(m_cxt.sk.type))
            {
                m_skillItem.itemEx.SetState(3, true);
                m_btnUp.SetState(3, true);
            }
            else
            {
                m_skillItem.itemEx.SetState(2, true);
                m_btnUp.SetState(2, true);
            }
        }

        // The current text comes from the first buff of the current config. Level 0 or an empty
        // buff list falls back to the stage_tip_4 text.
        var skillBuff = m_cxt.sk.lv == 0 || m_cxt.sk.GetCfg().buffs.Count == 0 ? null : MainThread.instance.buffManager.GetBuffPrototype(m_cxt.sk.GetCfg().buffs[0]);

        if (skillBuff != null)
        {
            m_curDesc.text = skillBuff.explain;
        }
        else
        {
            m_curDesc.text = ClientCodeMessage.GetText("stage_tip_4");
        }

        // A null next config or one without buffs falls back to the stage_tip_5 text.
        var skillNextBuff = nextSkillCfg == null || nextSkillCfg.buffs.Count == 0 ? null : MainThread.instance.buffManager.GetBuffPrototype(nextSkillCfg.buffs[0]);

        if (skillNextBuff != null)
        {
            m_nextDesc.text = skillNextBuff.explain;
        }
        else
        {
            m_nextDesc.text = ClientCodeMessage.GetText("stage_tip_5");
        }


        // One cost row per entry of the next config; a null next config clears all rows.
        if (nextSkillCfg != null)
        {
            m_costGroup.SetGroupItemCount(nextSkillCfg.cost.Count);

            List<CostMaterial> cost = nextSkillCfg.cost;
            for (int i = 0; i < cost.Count; ++i)
            {
                var item = m_costGroup.GetItem<UIStageSkillCostMaterialItem>(i);
                var cm = cost[i];
                item.itemIcon.Init(cm.itemId, 0, false, false, ItemTipsType.ItemBigTips);

                int conetainsNum = UIGetItemNum.GetitemNum(cm.itemId);

                // The text on equipment entries shows a fixed 0 in the owned position.
                if (cm.IsEquip)
                {
                    // 装备
                    item.cost.text = string.Format("[F03333]{0}[FFFFFF]/{1}", 0, Money.GetGoldShow(cm.num));
                }
                else
                {
                    //消耗
                    if (conetainsNum >= cm.num)
                    {
                        // Plain "owned/needed" text when enough is owned. Otherwise the owned part
                        // is wrapped in NGUI colour tags, e.g. 5 owned of 10 gives
                        // "[F03333]5[FFFFFF]/10" before GetGoldShow formatting.
                        item.cost.text = string.Format("{0}/{1}", Money.GetGoldShow(conetainsNum), Money.GetGoldShow(cm.num));
                    }
                    else
                    {
                        item.cost.text = string.Format("[F03333]{0}[FFFFFF]/{1}", Money.GetGoldShow(conetainsNum), Money.GetGoldShow(cm.num));
                    }
                }
            }
        }
        else
        {
            m_costGroup.SetGroupItemCount(0);
        }
    }
    void OnSkillUp(UIItemEx itemEx)
    {
        var stageAgent = m_cxt.rd.stageAgent;
        var curStageCfg = stageAgent.GetStageCfg();
        var nextStageCfg = stageAgent.GetNextStageCfg();
        // The stage that unlocks this skill type for this role.
        var needStage = HeroStageConfig.GetSkillOpenStage(m_cxt.rd.roleid, m_cxt.sk.type);

        // Checks run in this order: top level, required stage, the stage's skill cap, then
        // materials; the first failure shows its hint and stops.
        if (m_cxt.sk.lv == HeroStageConfig.topSkillLv)
        {
            NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_6"));
            return;
        }

        if (stageAgent.m_stage < needStage)
        {
            NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_8", needStage));
            return;
        }

        // The next level must not pass the current stage's cap: level 3 with a cap of 3 gives 4 >
        // 3 and blocks. The hint names the next stage when one exists.
        if (m_cxt.sk.lv + 1 > curStageCfg.roleSkillLismit)
        {
            if (nextStageCfg == null)
            {
                NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_7"));
            }
            else
            {
                NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_11", nextStageCfg.stage));
            }

            return;
        }

        if (!stageAgent.CanSkillMaterial(m_cxt.sk.type))
        {
            NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_9"));
            return;
        }

        // Reached only when all four checks pass.
        NGUIManager.instance.heroStageAgent.SendStageSkillUp(m_cxt.rd.roleid, m_cxt.sk.type);
    }
}
