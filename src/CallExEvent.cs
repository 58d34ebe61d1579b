/*
 * Summons one or more roles of a given prototype from a pipe-separated parameter string, then
 * finishes setting each role up once its resources have loaded. effectImpl parses up to eleven
 * fields and checks an optional population cap. It then creates each role with a Room.MonsterData
 * whose loadFun points at LoadEnd and whose loadFunp array carries the position, rotation, scale,
 * scaled attributes, collision flag and attribute percent. LoadEnd reads that array back by index,
 * so the two methods must agree on its order. The m_atti field is rebuilt on every call, and the
 * reference it holds at that moment is stored in each role's array.
 */
using System;
using UnityEngine;
public class CallExEvent : BaseEvent
{
    public const string NAME = "召唤角色2";

    /// <summary>
    /// Scaled copy of the summoner's final attributes for the current call, or null when no percent
    /// field is given; each role created in that call keeps this reference in its load array.
    /// </summary>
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
        string[] parts = param.Split(new char[]
        {
            '|'
        });
        string protoId = parts[0];
        int posMode;
        if (parts.Length < 2 || !int.TryParse(parts[1], out posMode))
        {
            posMode = 0;
        }
        Vector3 position = source.transform.position;
        // Position mode 1 uses the skill's target point when the event has a skill and otherwise
        // keeps the summoner's position; mode 2 uses the point passed in; 0 and any other value
        // keep the summoner's position.
        if (posMode != 0)
        {
            if (posMode == 1)
            {
                Skill eventSkill = base.GetEventSkill();
                if (eventSkill != null)
                {
                    position = eventSkill.m_skillPoint;
                }
            }
            else if (posMode == 2)
            {
                position = point;
            }
        }
        int team;
        if (parts.Length < 3 || !int.TryParse(parts[2], out team))
        {
            team = 1;
        }
        float lifeTime;
        if (parts.Length < 4 || !float.TryParse(parts[3], out lifeTime))
        {
            // A negative life time means no survival timer is set further down; a missing or
            // unreadable value here falls back to that default instead of failing the event.
            lifeTime = -1f;
        }
        int count;
        if (parts.Length < 5 || !int.TryParse(parts[4], out count))
        {
            count = 1;
        }
        string capProtoId = string.Empty;
        if (parts.Length >= 6)
        {
            capProtoId = parts[5];
        }
        int capCount;
        if (parts.Length < 7 || !int.TryParse(parts[6], out capCount))
        {
            capCount = 1;
        }
        bool fixedFacing;
        int flagValue;
        if (parts.Length < 8 || !int.TryParse(parts[7], out flagValue))
        {
            fixedFacing = false;
        }
        else
        {
            fixedFacing = (flagValue == 1);
        }
        bool playDeadAni;
        if (parts.Length < 9 || !int.TryParse(parts[8], out flagValue))
        {
            playDeadAni = false;
        }
        else
        {
            playDeadAni = (flagValue == 1);
        }
        // -1 marks no attribute scaling. The tenth field is read up to the first '%', so "150%"
        // gives 150 and the copied attributes are multiplied by 1.5; text that is not a number
        // there logs an error and summons nothing.
        int attriPercent = -1;
        if (parts.Length >= 10)
        {
            string[] percentParts = parts[9].Split(new char[]
            {
                '%'
            });
            if (!int.TryParse(percentParts[0], out attriPercent))
            {
                base.LogEventError(string.Empty);
                return false;
            }
        }
        this.m_atti = null;
        if (attriPercent != -1)
        {
            this.m_atti = source.m_attriAgent.RoleAttributeFinalClone(true);
            this.m_atti.MultiplyValue((float)attriPercent / 100f);
        }
        // Collision is off by default: only an eleventh field that parses to a value other than 1
        // keeps normal collisions.
        bool noCollision;
        if (parts.Length < 11 || !int.TryParse(parts[10], out flagValue))
        {
            noCollision = true;
        }
        else
        {
            noCollision = (flagValue == 1);
        }
        // When a cap prototype other than "0" is given and at least capCount roles of it already
        // exist, nothing is summoned; for example, a capCount of 3 with three such roles present
        // returns false. The check runs once, before any role of this call is created.
        if (capProtoId != "0" && !string.IsNullOrEmpty(capProtoId) && MainThread.instance.roleManager.GetRolesByProtoId(capProtoId).Count >= capCount)
        {
            return false;
        }
        // Without a current room the error is logged and true is returned without creating any
        // role.
        Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
        if (currentRoom == null)
        {
            base.LogEventError("找不到当前房间");
            return true;
        }
        for (int i = 0; i < count; i++)
        {
            BaseRole role = RoleManager.CreateRole(protoId, (IObject.Team)team);
            Room.MonsterData data = new Room.MonsterData();
            role.m_roomData = data;
            data.npcid = protoId;
            data.createParam = string.Empty;
            data.pos = position;
            SkillEventHandle eventHandle = base.GetEventHandle();
            // Rotation is a fixed value when facing is forced or the event handle has no
            // transform; otherwise the role takes the euler angles of the handle's forward
            // direction.
            if (eventHandle == null || eventHandle.Tran == null || fixedFacing)
            {
                data.rot = Vector3.forward;
            }
            else
            {
                data.rot = Quaternion.LookRotation(eventHandle.Tran.forward).eulerAngles;
            }
            data.scale = Vector3.one;
            data.loadFun = new IObject.LoadResEnd(this.LoadEnd);
            data.loadFunp = new object[]
            {
                source,
                data.pos,
                data.rot,
                data.scale,
                this.m_atti,
                noCollision,
                attriPercent
            };
            data.team = (IObject.Team)team;
            // A life time of 0 still sets a survival timer; only negative values skip it.
            if (lifeTime >= 0f)
            {
                role.SetSurvivalTime(lifeTime, playDeadAni);
            }
        }
        return true;
    }

    private void LoadEnd(IObject obj, object p)
    {
        // Roles that died before loading finished are left untouched.
        if (obj.isdeath)
        {
            return;
        }
        BaseRole baseRole = (BaseRole)obj;
        // Indices follow the loadFunp array built in effectImpl: 0 master, 1 position, 2 euler
        // rotation, 3 scale, 4 attributes, 5 no-collision flag, 6 percent.
        object[] loadParams = (object[])p;
        BaseRole master = (BaseRole)loadParams[0];
        baseRole.SetGroundPosition((Vector3)loadParams[1]);
        obj.transform.rotation = Quaternion.Euler((Vector3)loadParams[2]);
        obj.transform.localScale = (Vector3)loadParams[3];
        ComAttribute comAttribute = (ComAttribute)loadParams[4];
        bool noCollision = (bool)loadParams[5];
        int attriPercent = (int)loadParams[6];
        baseRole.m_callMasterId = master.objid;
        if (comAttribute != null)
        {
            baseRole.m_attriAgent.AddExtraBase(comAttribute);
        }
        // Both the controller's initLayer and the live GameObject layer are set to the same
        // no-collision layer, so the two stay in step.
        if (noCollision)
        {
            baseRole.baseController.initLayer = ComLayer.GetLayer("noCollierRole");
            baseRole.baseController.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        }
        // Wings are copied from the summoner only when attributes were copied at exactly 100
        // percent and the summoner has role data and is alive.
        if (attriPercent == 100 && master.m_roledata != null && master.afterCreateAndAlive)
        {
            WingsManage.AddWings(baseRole.model, master.m_roledata, null);
        }
    }
}
