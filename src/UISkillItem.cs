/*
 * Represents one skill-level slot. SetValue stores the skill id, level and agent, fills the icon,
 * name and unlock-level label, and sets the visual state. CaleState derives normal, canUp or
 * locked from the agent and toggles the upgrade flag. A click records the selection on the agent
 * and opens the detail view through the agent's panel.
 */
using UnityEngine;

/// <summary>
/// 技能图标
/// </summary>
public class UISkillItem : MonoBehaviour
{
    public enum State
    {
        normal,
        canUp,
        locked
    }

    public UIItemEx itemEx;
    public UILabel name;
    public UISprite icon;
    public UILabel limitLv;
    //可升级的标志
    public GameObject flag;
    /// <summary>
    /// Static, so the agent from the most recent SetValue is shared by every item, and CaleState
    /// and clicks on any item use it.
    /// </summary>
    public static SkillLevelAgent lvAgent;

    [HideInInspector]
    public string skillID;
    [HideInInspector]
    public int skillLV;
    int lv;
    float lastClickTime = 1f;
    #region Public

    public void SetValue(string id, int index, SkillLevelAgent agnt)
    {
        lvAgent = agnt;
        this.skillID = id;
        this.skillLV = index;
        // lv is shown on limitLv as "Lv5", or "lvl.5" in English.
        lv = SkillLevelEventPrototypeNew.GetLimitLevel(skillID, skillLV);

        itemEx.AddClick(ClickSkillIcon, false);

        UIHelper.SetUISpriteAtlas(icon, SkillLevelEventPrototypeNew.GetSkillIconName(skillID, skillLV), false);
        name.text = SkillLevelEventPrototypeNew.GetSkillName(skillID, skillLV);
        if (limitLv != null)
        {
            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            {
                limitLv.text = "lvl." + lv;
            }
            else
                limitLv.text = "Lv" + lv;
        }
        itemEx.SetState((int)CaleState(), true, true);
    }

    /// <summary>
    /// Returns true only when the state changes and the new state is normal. For example, canUp to
    /// normal returns true, but locked to canUp returns false.
    /// </summary>
    public bool FreshState()
    {
        int beforeState = itemEx.m_curState;
        int endState = (int)CaleState();
        itemEx.SetState(endState, true, true);
        return (beforeState != endState && endState == (int)State.normal);
    }

    #endregion
    #region 事件触发点
    //计算可选状态
    public State CaleState()
    {
        // A learned level takes priority over a learnable one. The flag shows only for a learnable
        // level whose materials CanUpMaterial accepts.
        if (lvAgent.IsUP(skillID, skillLV))//已升级
        {
            if (flag != null)
                flag.gameObject.SetActive(false);
            return State.normal;
        }
        else if (lvAgent.CanUp(skillID, skillLV))//可以升级
        {
            if (flag != null)
                flag.gameObject.SetActive(lvAgent.CanUpMaterial(skillID, skillLV));
            return State.canUp;
        }
        else//此技能等级未解锁
        {
            if (flag != null)
                flag.gameObject.SetActive(false);
            return State.locked;
        }
    }

    public void ClickSkillIcon(UIItemEx itemEx)
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        lvAgent.skillID_Selected = skillID;
        lvAgent.skillLV_Selected = skillLV;
        //打开详情界面

        lvAgent.panelSkillNew2.UpdateConditionView(this);
    }
    #endregion
}
