/*
 * Maps a prototype's extraType code to the role class that builds it, and sorts codes into traps
 * and props. CreateExtraObject returns null for prototypes outside EXTRA_ROLE and for unknown
 * codes, logging only the latter. Every role it builds starts at the origin with zero rotation.
 * The team argument is passed only to the guardian, assembler, trap and switch builders; the other
 * cases ignore it.
 */
using UnityEngine;

public class ExtraRoleManage
{
    public const int WORLD_BOSS_BATTLE = 0;
    public const int WORLD_BOSS_PREPARE = 1;
    public const int JIANT = 2;
    public const int QIYU_COFFER = 3;
    public const int HELPER = 4;
    public const int PROP = 5;
    public const int GUARDIAN = 6;
	public const int ASSEMBLER = 7;

    /// <summary>
    /// Trap codes span 100 to 200 inclusive. IsTrap accepts 100, 150 and 200 but rejects 99 and
    /// 201.
    /// </summary>
    public const int TRAP = 100;
    public const int PASSIVE_TRAP = 101;
    public const int SWITCH_TRAP = 102;
    public const int END_TRAP = 200;
    public enum Type { jurenboss = JIANT, pveprogress = ASSEMBLER + 1 } // extraType codes RolePrototype tests; pveprogress (a role outside the level's progress) has no creation case

    public static bool IsTrap(int type)
    {
        return type >= TRAP && type <= END_TRAP;
    }

    public static BaseRole CreateExtraObject(RolePrototype p, IObject.Team team)
    {
        if (p.category != RoleManager.RoleCategory.EXTRA_ROLE)
            return null;
        
        Vector3 pos = Vector3.zero;
        Vector3 rot = Vector3.zero;

        switch (p.extraType)
        {
        case WORLD_BOSS_BATTLE:
            return new WorldBossBattle(p, pos, rot);
        case WORLD_BOSS_PREPARE:
            return new WorldBossPrepare(p, pos, rot);
        case JIANT:
            return new GiantRole(p, pos, rot);
        case QIYU_COFFER:
            return new QiyuCofferRole(p, pos, rot);
        case HELPER:
            // The helper, prop and guardian builders receive the prototype id and look the
            // prototype up again, while the others receive the prototype itself.
            return Helper.Create(p.id, pos, Quaternion.Euler(rot));
        case PROP:
            return PropRole.Create(p.id, pos, Quaternion.Euler(rot));
        case GUARDIAN:
            return new GuardianRole(p.id, pos, Quaternion.Euler(rot), team);
		case ASSEMBLER:
			return AssemblerRole.Create(p, pos, rot, team);
        // Plain and passive traps share TrapRole.Create; switch traps get their own builder.
        case TRAP:
        case PASSIVE_TRAP:
            return TrapRole.Create(p, pos, rot, team);
        case SWITCH_TRAP:
            return SwitchRole.Create(p, pos, rot, team);
        default:
            Debuger.LogError("不存在该扩展角色类型，roleID:" + p.id + "错误类型：" + p.extraType);
            return null;
        }
    }

    /// <summary>
    /// Only PROP and the three named trap codes qualify. Unlike IsTrap, another code in the trap
    /// range, such as 150, returns false here.
    /// </summary>
    public static bool IsPropOrTrap(RolePrototype p)
    {
        if (p.category != RoleManager.RoleCategory.EXTRA_ROLE)
            return false;

        switch (p.extraType)
        {
            case TRAP:
            case PASSIVE_TRAP:
            case SWITCH_TRAP:
            case PROP:
                return true;
            default:
                return false;       
        }
    }
}
