/*
 * Base-attribute page of the equipment panel. Init stores the left manager, binds the toggle
 * button and fills the labels from the role's final attributes. The values and their names come
 * from the same list, so each label pair stays matched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装备界面  基础属性
/// </summary>
public class UIHeroInfoEquipLeft_1 : MonoBehaviour
{
    public UILabel roleDataText;            //角色和   等级显示
    public UILabel attackName;              //攻击物理强度
    public UILabel lifeName;                //生命
    public UILabel magicName;               //魔法强度
    public UILabel normalDefenseName;       //物理防御
    public UILabel magicDefenseName;        //魔法防御

    public UILabel attackData;
    public UILabel lifeData;
    public UILabel magicData;
    public UILabel normalDefenseData;
    public UILabel magicDefenseData;

    public UIButton button_toDetail;      //切换详细属性
    UIHeroInfoEquipLeft leftManager;

    public void Init(UIHeroInfoEquipLeft left, RoleData roleData)
    {
        leftManager = left;
        EventDelegate.Set(button_toDetail.onClick, ChangeContent);
        InitRoleData(roleData);
    }
    public void InitRoleData(RoleData roleData)
    {
        // English uses " lvl." and other languages use " Lv". In both cases the number shown is
        // the summoner's level, not a level on the role.
        if(ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            roleDataText.text = roleData.m_rolePrototype.name
           + " lvl." + GameData.instance.summoner.level;
        }
        else
        {
            roleDataText.text = roleData.m_rolePrototype.name
           + " Lv" + GameData.instance.summoner.level;
        }
        


        //基础属性 	
        List<AttributeTip.Tip> attriList = AttributeTip.GetBaseAttri(roleData.m_attriAgent.RoleAttributeFinalClone(true));
        // Fixed indices 0 to 4 map to life, attack, magic, physical defense and magic defense, in
        // the order GetBaseAttri returns them. The list must therefore hold at least five entries.
        lifeData.text = attriList[0].uiValue;
        attackData.text = attriList[1].uiValue;
        magicData.text = attriList[2].uiValue;
        normalDefenseData.text = attriList[3].uiValue;
        magicDefenseData.text = attriList[4].uiValue;


        //属性名称
        lifeName.text = attriList[0].uitext;
        attackName.text = attriList[1].uitext;
        magicName.text = attriList[2].uitext;
        normalDefenseName.text = attriList[3].uitext;
        magicDefenseName.text = attriList[4].uitext;
    }

    /// <summary>
    /// Plays the button sound, then lets the left manager swap the two pages.
    /// </summary>
    void ChangeContent()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        leftManager.ChangeContentActive();
    }
}
