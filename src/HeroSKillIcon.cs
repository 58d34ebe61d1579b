/*
 * Shows one skill icon of a hero and forwards clicks to an IHeroSkillCallack with the skill's slot
 * index and id.
 */
using UnityEngine;


public class HeroSKillIcon : MonoBehaviour
{

    IHeroSkillCallack cb;
    int index;
    string ID;


    public void SetData( IHeroSkillCallack tempUI, int skillIndex,RoleDataSkill skilldata)
    {
        string sid = skilldata.GetSkillId(skillIndex);
        int level = skilldata.GetSkillLevel(sid);
        level = RoleDataSkill.GetSkillLevelForShow(level);
        string iconName = SkillLevelEventPrototypeNew.GetSkillIconNameForBattle(sid, level,true);
        EventDelegate.Add(this.gameObject.GetComponent<UIButton>().onClick,HeroSkillIconEvent);
        UIHelper.SetUISpriteTexture(this.transform.GetChild(0).GetComponent<UISprite>(), iconName, false, null);

        cb = tempUI;
        index = skillIndex;
        ID = sid;

        // The icon in slot 0 opens its tips right away, so the first skill's tips show without a
        // click.
        if (skillIndex == 0)
        {
            cb.OpenSkillTips(0, ID);
        }
    }

    public void HeroSkillIconEvent()
    {
        cb.OpenSkillTips(index, ID);
    }
}
