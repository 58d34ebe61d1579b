/*
 * Shows the skill screen for one role: three skill rows, three extra-skill slots, a half-body
 * portrait and a reset button. Init stores the role and calls UpdatePanel, which looks up the
 * role's SkillLevelAgent, registers this panel on it, sets the static roleID_Selected and fills
 * every slot. Skill items call back into UpdateConditionView to open the detail view. PlayUpEffect
 * places an effect over an item for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelSkillNew2 : MonoBehaviour {

    public UIItemExGroup skillTreeFir;
    public UIItemExGroup skillTreeSec;
    public UIItemExGroup skillTreeThi;

    public UISkillDestailsView uiDesView;
    public UIScrollView scrollView;
    public UISprite halfPicture;

    public Transform upFx;
    public UISkillItem duoshanItem;
    public UISkillItem doubleClickItem;
    public UISkillItem teamSkillItem;
    public UIButton m_btnReset;

    RoleData roleData;                      //当前角色数据
    SkillLevelAgent lvagnt;                 //当前选择角色的技能数据
    /// <summary>
    /// Hides the effect and any open detail view before refreshing. EventDelegate.Set replaces the
    /// reset button's click list, so calling Init again does not stack handlers.
    /// </summary>
    public void Init(RoleData p_roleData)
    {
        roleData = p_roleData;
        upFx.gameObject.SetActive(false);
        if (uiDesView.gameObject.activeSelf)
            uiDesView.gameObject.SetActive(false);
        EventDelegate.Set(m_btnReset.onClick, OnResetSkill);
        UpdatePanel();
    }

    /// <summary>
    /// Compares the count from GetitemNum with the role's reset cost. A zero cost logs an error and
    /// stops. Too few items shows a hint; for example, cost 5 with 3 owned only shows the hint.
    /// Otherwise a confirm dialog sends the reset request when accepted.
    /// </summary>
    public void OnResetSkill()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        int itemNum = UIGetItemNum.GetitemNum("30003");
        int costNum = SkillLevelAgent.GetResetCost(roleData.roleid);
        if (costNum == 0)
        {
            Debuger.LogError("重置花费为0？");
            return;
        }
        if (itemNum < costNum)
        {
            ClientCodeMessage.DefaultHint("reset_skill_2", costNum);
            return;
        }
        NGUIManager.instance.hintPanel.ShowComfirm(ClientCodeMessage.GetText("reset_skill_3", costNum), UIPanelHint.ComfirmType.OKAndCancel, 
            ()=>
            {
                SkillLevelAgent.SendResetSkill(roleData.roleid);
            });
    }

    /// <summary>
    /// Hides the role view in the hero info panel each time this panel is enabled.
    /// </summary>
    void OnEnable()
    {
        UIHeroInfoPanel.instance.SetRoleViewShow(false);
    }

    /// <summary>
    /// Shows the reset button only when the role can be reset.
    /// </summary>
    public void FreshReset()
    {
        m_btnReset.gameObject.SetActive(SkillLevelAgent.CanReset(roleData.roleid));
    }

    //刷新界面数据
    public void UpdatePanel()
    {
        if (roleData == null)
        {
            Debuger.LogError("UIPanelSkillNew2面板roleData数据不能为空");
            return;
        }
        lvagnt = GameData.instance.summoner.GetBattleRoleData(roleData.roleid).skillLevelAgent;
        // Registering the panel on the agent lets each UISkillItem reach UpdateConditionView
        // through lvAgent.panelSkillNew2.
        lvagnt.panelSkillNew2 = this;
        FreshReset();
        // UISkillDestailsView reads this static selection to find the same role's agent.
        SkillLevelAgent.roleID_Selected = roleData.roleid;
        // Moves the scroll view by the difference between (0,-10,0) and its current local
        // position, bringing it back to that position. For example, from y = -250 it moves by
        // +240.
        scrollView.MoveRelative(new Vector3(0, -10, 0) - scrollView.transform.localPosition);
        // Every item in a row gets the same skill id from GetSkillId(row), with i + 1 as its
        // level, so a row shows levels 1 to Count of one skill.
        for (int i = 0; i < skillTreeFir.Count; i++)
        {
            string skillID = lvagnt.GetSkillId(0);
            skillTreeFir.GetItem<UISkillItem>(i).SetValue(skillID, i + 1,lvagnt);
        }
        for (int i = 0; i < skillTreeSec.Count; i++)
        {
            string skillID = lvagnt.GetSkillId(1);           
            skillTreeSec.GetItem<UISkillItem>(i).SetValue(skillID,i + 1,lvagnt);
        }
        for (int i = 0; i < skillTreeThi.Count; i++)
        {
            string skillID = lvagnt.GetSkillId(2);           
            skillTreeThi.GetItem<UISkillItem>(i).SetValue(skillID,i + 1, lvagnt);
        }
        UIHelper.SetUISpriteAtlas(halfPicture, roleData.m_rolePrototype.halfPicture, false);

        // Each extra-skill slot is shown at level 1 only when the prototype has that skill type;
        // otherwise it is hidden and an error is logged.
        SkillPrototype skill = roleData.m_rolePrototype.GetExtraSkill(SkillPrototype.SkillType.DOUBLE_CLICK);
        if (skill != null)
        {
            duoshanItem.gameObject.SetActive(true);
            duoshanItem.SetValue(skill.id, 1, lvagnt);

        }else
        {
            duoshanItem.gameObject.SetActive(false);
            Debuger.LogError("没有躲闪技能");
        }
        skill = roleData.m_rolePrototype.GetExtraSkill(SkillPrototype.SkillType.DOUSAN);
        if (skill != null)
        {
            doubleClickItem.gameObject.SetActive(true);
            doubleClickItem.SetValue(skill.id, 1, lvagnt);

        }else
        {
            doubleClickItem.gameObject.SetActive(false);
            Debuger.LogError("没有重击技能");
        }

        skill = roleData.m_rolePrototype.GetExtraSkill(SkillPrototype.SkillType.TEAM_ACTIVE);
        if (skill != null)
        {
            teamSkillItem.gameObject.SetActive(true);
            teamSkillItem.SetValue(skill.id, 1, lvagnt);

        }else
        {
            teamSkillItem.gameObject.SetActive(false);
            Debuger.LogError("没有组合技");
        }

    }

    //设置右侧详细生描述界面
    public void UpdateConditionView(UISkillItem skillItem)
    {
        uiDesView.gameObject.SetActive(true);
        uiDesView.SetValue(skillItem);
    }

    public void ResetView()
    {
        uiDesView.ClosePanel();
    }

    public void PlayUpEffect(UISkillItem item)
    {
        StartCoroutine(CoPlayUpEffect(item));
    }

    /// <summary>
    /// Pushes a shared handle named skill_up_effect. The first callback moves the effect onto the
    /// item, disabling it first so the activation happens again even if it was already showing. The
    /// second callback hides it. Releasing the handle after one second ends the effect.
    /// </summary>
    IEnumerator CoPlayUpEffect(UISkillItem item)
    {
        var handle = ShareThingManage.Push("skill_up_effect", 
            (object obj) =>
            {
                upFx.gameObject.SetActive(false);
                upFx.position = item.transform.position;
                upFx.gameObject.SetActive(true);
            }, (object obj) =>
            {
                upFx.gameObject.SetActive(false);
            });

        yield return new WaitForSeconds(1);
        handle.Release();
    }
}
