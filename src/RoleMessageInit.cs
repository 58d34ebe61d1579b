/// <summary>
/// InitRolePrototype has an empty body, so calling it changes nothing.
/// </summary>
public class RoleMessageInit
{
    public static void InitRolePrototype(BaseRole role, RolePrototype roleprototype)
    {
    }
}
