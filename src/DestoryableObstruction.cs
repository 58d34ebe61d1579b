/// <summary>
/// An obstacle of the level that can be attacked and destroyed; it starts in the controller its
/// prototype names (RolePrototype.GetDefaultCtrl), a passive trap when none.
/// </summary>
public abstract class DestoryableObstruction : BaseRole
{
}
