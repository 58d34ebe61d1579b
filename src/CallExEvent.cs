using System;
using UnityEngine;
/// <summary>
/// Summons one or more roles from a '|' separated parameter: proto id, position mode, team,
/// lifetime, count, cap proto id, cap count, fixed facing, survival flag, attribute percent,
/// no-collision flag.
/// </summary>
public class CallExEvent : BaseEvent
{
    public const string NAME = "召唤角色2";

    private ComAttribute m_atti;

    public CallExEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (source == null || source.transform == null)
        {
            return false;
        }
        string[] array = param.Split(new char[]
        {
            '|'
        });
        string text = array[0];
        int param2;
        // Position mode: 0 or missing uses the caster's position, 1 the skill point, 2 the event
        // point; any other value also falls back to the caster.
        if (array.Length < 2 || !int.TryParse(array[1], out param2))
        {
            param2 = 0;
        }
        Vector3 position = source.transform.position;
        if (param2 != 0)
        {
            if (param2 == 1)
            {
                Skill eventSkill = base.GetEventSkill();
                if (eventSkill != null)
                {
                    position = eventSkill.m_skillPoint;
                }
            }
            else if (param2 == 2)
            {
                position = point;
            }
        }
        int num;
        if (array.Length < 3 || !int.TryParse(array[2], out num))
        {
            num = 1;
        }
        float num2;
        if (array.Length < 4 || !float.TryParse(array[3], out num2))
        {
            // A negative lifetime means no survival time is set, so the summon stays until
            // something else removes it.
            num2 = -1f;
        }
        int num3;
        if (array.Length < 5 || !int.TryParse(array[4], out num3))
        {
            num3 = 1;
        }
        string text2 = string.Empty;
        if (array.Length >= 6)
        {
            text2 = array[5];
        }
        int num4;
        if (array.Length < 7 || !int.TryParse(array[6], out num4))
        {
            num4 = 1;
        }
        bool param3;
        int param4;
        if (array.Length < 8 || !int.TryParse(array[7], out param4))
        {
            param3 = false;
        }
        else
        {
            param3 = (param4 == 1);
        }
        bool param5;
        if (array.Length < 9 || !int.TryParse(array[8], out param4))
        {
            param5 = false;
        }
        else
        {
            param5 = (param4 == 1);
        }
        // -1 means no attribute scaling; only the number before any '%' is read, so "80%" gives
        // 80.
        int num5 = -1;
        if (array.Length >= 10)
        {
            string[] array2 = array[9].Split(new char[]
            {
                '%'
            });
            if (!int.TryParse(array2[0], out num5))
            {
                base.LogEventError(string.Empty);
                return false;
            }
        }
        // The clone is scaled once here and the same object is handed to every summon in this
        // call, e.g. 80 multiplies every final attribute by 0.8.
        this.m_atti = null;
        if (num5 != -1)
        {
            this.m_atti = source.m_attriAgent.RoleAttributeFinalClone(true);
            this.m_atti.MultiplyValue((float)num5 / 100f);
        }
        bool param6;
        if (array.Length < 11 || !int.TryParse(array[10], out param4))
        {
            param6 = true;
        }
        else
        {
            param6 = (param4 == 1);
        }
        // An empty cap id or "0" disables the cap; otherwise nothing spawns once that many roles
        // of the cap proto already exist.
        if (text2 != "0" && !string.IsNullOrEmpty(text2) && MainThread.instance.roleManager.GetRolesByProtoId(text2).Count >= num4)
        {
            return false;
        }
        Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
        if (currentRoom == null)
        {
            base.LogEventError("找不到当前房间");
            // Missing room logs but still returns true.
            return true;
        }
        for (int i = 0; i < num3; i++)
        {
            BaseRole role = RoleManager.CreateRole(text, (IObject.Team)num);
            Room.MonsterData data = new Room.MonsterData();
            role.m_roomData = data;
            data.npcid = text;
            data.createParam = string.Empty;
            data.pos = position;
            SkillEventHandle eventHandle = base.GetEventHandle();
            // Fixed facing, or no handle transform, uses world forward instead of the handle's
            // facing.
            if (eventHandle == null || eventHandle.Tran == null || param3)
            {
                data.rot = Vector3.forward;
            }
            else
            {
                data.rot = Quaternion.LookRotation(eventHandle.Tran.forward).eulerAngles;
            }
            data.scale = Vector3.one;
            data.loadFun = new IObject.LoadResEnd(this.LoadEnd);
            // LoadEnd reads this array by index, so the order and types here must match its casts
            // exactly.
            data.loadFunp = new object[]
            {
                source,
                data.pos,
                data.rot,
                data.scale,
                this.m_atti,
                param6,
                num5
            };
            data.team = (IObject.Team)num;
            if (num2 >= 0f)
            {
                role.SetSurvivalTime(num2, param5);
            }
        }
        return true;
    }

    /// <summary>
    /// Runs after the role's resources load; a summon that died meanwhile is left untouched.
    /// </summary>
    private void LoadEnd(IObject obj, object p)
    {
        if (obj.isdeath)
        {
            return;
        }
        BaseRole baseRole = (BaseRole)obj;
        object[] array = (object[])p;
        BaseRole baseRole2 = (BaseRole)array[0];
        baseRole.SetGroundPosition((Vector3)array[1]);
        obj.transform.rotation = Quaternion.Euler((Vector3)array[2]);
        obj.transform.localScale = (Vector3)array[3];
        ComAttribute comAttribute = (ComAttribute)array[4];
        bool flag = (bool)array[5];
        int num = (int)array[6];
        // Links the summon to its caster by object id.
        baseRole.m_callMasterId = baseRole2.objid;
        if (comAttribute != null)
        {
            baseRole.m_attriAgent.AddExtraBase(comAttribute);
        }
        if (flag)
        {
            baseRole.baseController.initLayer = ComLayer.GetLayer("noCollierRole");
            baseRole.baseController.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        }
        // Wings are copied only at exactly 100 percent, and only while the caster has role data
        // and is alive.
        if (num == 100 && baseRole2.m_roledata != null && baseRole2.afterCreateAndAlive)
        {
            WingsManage.AddWings(baseRole.model, baseRole2.m_roledata, null);
        }
    }
}
