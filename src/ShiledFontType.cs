/// <summary>
/// Which list of blocked words a text is checked against (UIShieldFontConfig).
/// </summary>
public enum ShiledFontType
{
    ChatMessage = 0,
    NickName = 1,
}
