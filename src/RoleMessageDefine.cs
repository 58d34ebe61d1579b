/*
 * Message kinds by which RoleMessage keys its callback lists.
 */
using System;

public class RoleMessageDefine
{
    public enum Type
    {

        Born,

        Dead,

        Hurt,

        Attack,

        Skill,

        SkillCtrlAdd,

        SetCtrl
    }
}
