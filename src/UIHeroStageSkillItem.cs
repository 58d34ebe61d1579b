using System;
using UnityEngine;

public class UIHeroStageSkillItem : MonoBehaviour
{
    /// <summary>
    /// Display states of a talent slot.
    /// </summary>
    public enum enState
    {
        /// <summary>
        /// 未解锁
        /// </summary>
        locked,
        /// <summary>
        /// 未解锁，可以解锁
        /// </summary>
        lockedCanUp,
        /// <summary>
        /// 已解锁，未升级 
        /// </summary>
        normal,
        /// <summary>
        /// 已解锁，可升级
        /// </summary>
        canUp,
        /// <summary>
        /// 未解锁，不可升级
        /// </summary>
        lockedCanNotUp
    }

    public UIItemEx itemEx;
    public UISprite icon;
    public UILabel lv;
    public UILabel name;
    public UISprite maxFlag;

    [NonSerialized]
    public HeroStageSkill skill;

}
