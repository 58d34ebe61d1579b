/// <summary>
/// An equipment's forward (element) type, as in EquipForwardConfig.forwardType; CanConsume is the
/// "can use" state of the forward screen's buttons.
/// </summary>
public enum EquipForwardDefine
{
    NoForward = -1,
    Wind = 1,
    Fire = 2,
    Thunder = 3,
    Ice = 4,

    CanConsume = 1,
}
