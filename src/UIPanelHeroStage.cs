/*
 * Shows one hero's stage tab: stage icon and number, the stage's first extra buff, the skill-level
 * cap, and the stage skills in the role's configured order with state and level. It also shows the
 * combined buff text of the learned skills. The static Refresh and Fresh redraw the StageView held
 * by the hero info panel by calling Init again with the RoleData stored there. Init does nothing
 * more than store the role until its stage agent is initialised. The buttons open the stage-up or
 * skill-up panels, or send a skill reset after a cost check and a confirm dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelHeroStage : MonoBehaviour
{
    public UISprite m_middleHead;
    public UILabel m_name;
    public UILabel m_stage;
    public UISprite m_stageImg;
    public UILabel m_buff2;
    public UIButton m_btnStageUp;
    public UILabel m_totalSkillDesc;
    public UILabel m_noSkillTip;
    public GameObject m_canStageUpFx;
    public UIItemExGroup m_skillGroup;
    public UILabel m_skillLimit;
    public UIButton m_btnReset;

    /// <summary>
    /// Set by Init and reused by Fresh, the button handlers and the panels they open; NonSerialized
    /// keeps it out of Unity's serialized state.
    /// </summary>
    [System.NonSerialized]
    public RoleData m_rd;

    public static void Refresh()
    {
        // Sets the Stage prompt flag before redrawing; both child panels call this from
        // ClosePanel.
        MainThread.instance.nguiManager.heroInfoAgent.SetFlagPrompt(UIHeroInfoAgent.HeroAttriType.Stage);
        Fresh();
    }
    public static void Fresh()
    {
        if (UIHeroInfoPanel.instance == null)
        {
            return;
        }
        var panelBase = UIHeroInfoPanel.instance.StageView;

        // An inactive stage view is not redrawn here.
        if (panelBase.gameObject.activeInHierarchy)
        {
            panelBase.Init(panelBase.m_rd);
        }
    }

    public void Init(RoleData rd)
    {
        m_rd = rd;

        // With an uninitialised agent, Init stores rd but leaves the widgets and click handlers as
        // they were.
        if (!m_rd.stageAgent.IsInit)
        {
            return;
        }

        // EventDelegate.Set replaces the handler list, so repeated Init calls do not stack
        // callbacks.
        EventDelegate.Set(m_btnStageUp.onClick, OnOpenStageUp);
        EventDelegate.Set(m_btnReset.onClick, OnResetSkill);
        var prototype = m_rd.m_rolePrototype;
        var stageAgent = m_rd.stageAgent;
        var stageCfg = stageAgent.GetStageCfg();
        m_btnReset.gameObject.SetActive(stageAgent.CanReset);

        UIHelper.SetUISpriteTexture(m_middleHead, MainThread.instance.roleManager.GetHeroModdleHead(m_rd.m_rolePrototype.id));
        m_name.text = prototype.name;
        // Stage 0 shows an empty label; stage 3 shows "+3".
        m_stage.text = stageAgent.m_stage == 0 ? string.Empty : string.Format("+{0}", stageAgent.m_stage);
        m_stageImg.spriteName = stageCfg.icon;

        // Only the first entry of buffs2 is shown; an empty list or a null prototype hides the
        // label.
        var buffProto = stageCfg.buffs2.Count == 0 ? null : MainThread.instance.buffManager.GetBuffPrototype(stageCfg.buffs2[0]);

        if (buffProto != null)
        {
            m_buff2.gameObject.SetActive(true);
            m_buff2.text = buffProto.explain;
        }
        else
        {
            m_buff2.gameObject.SetActive(false);
        }

        m_skillLimit.text = StrUtil.GetStr("天赋当前等级上限{0}", stageCfg.roleSkillLismit);


        var desc = string.Empty;
        int index = 0;
        // Copies the dictionary values into a list so they can be sorted.
        List<HeroStageSkill> skills = new List<HeroStageSkill>(stageAgent.m_skills.Values);
        var idx = HeroStageConfig.GetHeroSkillTypes(m_rd.roleid);
        // Orders skills by the index of their type in GetHeroSkillTypes. With order [A, B, C],
        // skills C and A sort to A then C. IndexOf gives -1 for an unlisted type, so such skills
        // sort first.
        skills.Sort((sk1, sk2) =>
        {
            var order1 = idx.IndexOf(sk1.type);
            var order2 = idx.IndexOf(sk2.type);

            if (order1 < order2)
            {
                return -1;
            }
            else if (order1 > order2)
            {
                return 1;
            }

            return 0;
        });
        foreach (var skill in skills)
        {
            // Rows are filled in sorted order; index counts rows.
            var item = m_skillGroup.GetItem<UIHeroStageSkillItem>(index);
            item.skill = skill;
            item.itemEx.AddClick(OnOpenSkillUp);

            // Level 0 uses state 1 when both CanSkillUp and CanSkillMaterial hold, 4 when only
            // CanSkillUp holds, and 0 otherwise. Higher levels use 3 when both hold and 2
            // otherwise.
            if (skill.lv == 0)
            {
                if (stageAgent.CanSkillUp(skill.type) && stageAgent.CanSkillMaterial(skill.type))
                {
                    item.itemEx.SetState(1, true);
                }
                else if (stageAgent.CanSkillUp(skill.type))
                {
                    item.itemEx.SetState(4, true);
                }
                else
                {
                    item.itemEx.SetState(0, true);
                }
            }
            else
            {
                if (stageAgent.CanSkillUp(skill.type) && stageAgent.CanSkillMaterial(skill.type))
                {
                    item.itemEx.SetState(3, true);
                }
                else
                {
                    item.itemEx.SetState(2, true);
                }
            }

            item.maxFlag.gameObject.SetActive(skill.IsMax);
            if (ComLanguage.instance.UseLanguage==ComLanguage.Language.EN)
            {
                // English shows "lvl.5", other languages "Lv5".
                item.lv.text = string.Format("lvl.{0}", skill.lv);
            }
            else
            {
                item.lv.text = string.Format("Lv{0}", skill.lv);
            }
            // A level-0 skill takes its icon and name from GetNextCfg; learned skills use GetCfg.
            UIHelper.SetUISpriteAtlas(item.icon, skill.lv == 0 ? skill.GetNextCfg().icon : skill.GetCfg().icon, false);
            item.name.text = skill.lv == 0 ? skill.GetNextCfg().name : skill.GetCfg().name;

            // Only skills above level 0 that have at least one buff add text: the first buff's
            // explain plus a newline.
            var skillBuff = skill.lv == 0 || skill.GetCfg().buffs.Count == 0 ? null : MainThread.instance.buffManager.GetBuffPrototype(skill.GetCfg().buffs[0]);

            if (skillBuff != null)
            {
                desc += skillBuff.explain + "\n";
            }

            ++index;
        }


        // Empty desc means no learned skill added a buff line, so the no-skill tip replaces the
        // description.
        if (string.IsNullOrEmpty(desc))
        {
            m_noSkillTip.gameObject.SetActive(true);
            m_totalSkillDesc.gameObject.SetActive(false);
        }
        else
        {
            m_noSkillTip.gameObject.SetActive(false);
            m_totalSkillDesc.gameObject.SetActive(true);
            m_totalSkillDesc.text = desc;
        }
        m_canStageUpFx.SetActive(stageAgent.IsNeedStageUpTip());
    }

    void OnEnable()
    {
        UIHeroInfoPanel.instance.SetRoleViewShow(false);
    }

    void OnOpenStageUp()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        var stageAgent = m_rd.stageAgent;

        // At topStage a hint is shown and the stage-up panel is not opened.
        if (stageAgent.m_stage == HeroStageConfig.topStage)
        {
            NGUIManager.instance.hintPanel.ShowHint(ClientCodeMessage.GetText("stage_tip_10"));
            return;
        }

        UIPanelHeroStageUp.Open(m_rd);
    }
    void OnOpenSkillUp(UIItemEx itemEx)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // The row's skill was assigned by Init.
        var item = itemEx.GetItem<UIHeroStageSkillItem>();
        UIPanelHeroStageSkillUp.Open(m_rd, item.skill);
    }

    void OnResetSkill()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        var stageAgent = m_rd.stageAgent;
        var stageCfg = stageAgent.GetStageCfg();
        var cost = stageAgent.ResetCost;
        // The reset cost must have exactly one entry; zero or several entries log an error and
        // abort.
        if (cost.Count == 0)
        {
            Debuger.LogError("重置天赋需要的材料为0？");
            return;
        }
        if (cost.Count > 1)
        {
            Debuger.LogError("重置天赋不止需要钻石");
            return;
        }

        // Compares the owned count of item "30003" with the amount the cost list asks for; a
        // shortfall shows a hint with the needed amount.
        var containsItem = UIGetItemNum.GetitemNum("30003");
        var needItem = CostMaterial.GetNum(cost, "30003");
        if (containsItem < needItem)
        {
            ClientCodeMessage.DefaultHint("reset_stage_2", needItem);
            return;
        }

        // The reset request is sent only from the confirm callback; Cancel sends nothing.
        NGUIManager.instance.hintPanel.ShowComfirm(ClientCodeMessage.GetText("reset_stage_3", needItem), UIPanelHint.ComfirmType.OKAndCancel, () =>
        {
            NGUIManager.instance.heroStageAgent.SendResetSkill(m_rd.roleid);
        });
    }
}
