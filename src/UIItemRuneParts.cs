/// <summary>
/// The states of a rune hole (UIRuneCirclePicture.m_itemEx): 0 a rune set in, 1 open and empty,
/// 2 can be opened next, 3 locked.
/// </summary>
public static class UIItemRuneParts
{
    public enum ItemRuneOpenState
    {
        RUNE_OPEN = 1,
        RUNE_CAN_OPEN = 2,
    }
}
