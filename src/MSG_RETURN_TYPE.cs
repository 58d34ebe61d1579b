/// <summary>
/// Reply codes.
/// </summary>
public enum MSG_RETURN_TYPE
{
    MSG_ROOM_MANAGER_SCENE_CHANGE_LOGIC_BATTLE_FORBID = 1001,
}
