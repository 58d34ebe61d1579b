/// <summary>
/// Holds a single role that casts skills which belong to no unit. InitGlobalRole loads prototype
/// "100", stores the attribute id and team, and builds an attribute agent bound to this role. It
/// then sets the monster level, refreshes attributes and replaces the static instance with itself,
/// so InitGlobalRole must run before EffectGlobalSkill reads the prototype. EffectGlobalSkill
/// creates a level-1 skill owned by this role and plays it as a UFO event aimed from one point
/// toward another.
/// </summary>
public class GlobalRole : BaseRole 
{
    public static GlobalRole instance = new GlobalRole();
    string m_attributeId;
    RolePrototype m_prototype;
    public void InitGlobalRole(IObject.Team team, string  attributeId)
    {
        m_prototype = RolePrototype.Get("100");

        m_attributeId = attributeId;
        m_team = team;
        m_attriAgent = new RoleAttributeAgent(null);
        m_attriAgent.SetRole(this);
        SetMonsterLevel();
        m_attriAgent.RefreshRoleAttribute(false);
        // Overwrites the object made by the static initializer, so later readers of instance get
        // the initialized role.
        instance = this;
    }
    public override RolePrototype prototype
    {
        get
        {
            return m_prototype;
        }
    }

    public void EffectGlobalSkill(string skillid, string ufoid, float size, UnityEngine.Vector3 frompos, UnityEngine.Vector3 topos)
    {
        if (string.IsNullOrEmpty(skillid))
        {
            // A null or empty skill id falls back to "ufo_default" rather than failing.
            skillid = "ufo_default";
        }

        Skill s = MainThread.instance.skillManager.CreateSkill(this, skillid, 1);
        if (s == null)
        {
            Debuger.LogError("EffectGlobalSkill s = null! skillid:" + skillid);
            return;
        }
        s.m_skillPoint = topos;

        // The direction is normalized before y is zeroed, so a sloped path gives a flattened
        // vector shorter than 1, and the rotation is only about y. For example, from (0,0,0) to
        // (3,0,0) gives fwd (1,0,0), a 90-degree turn from forward.
        UnityEngine.Vector3 fwd = (topos - frompos).normalized;
        fwd.y = 0;
        UnityEngine.Quaternion turnto = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.forward, fwd);
        UFOEvent evt = EventManage.s_instance.GetUFOEvent();
        evt.PlayEvent(s, this, null, frompos, turnto, size, ufoid, null);
    }
}
