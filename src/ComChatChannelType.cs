
/// <summary>
/// Chat channels (the channelId of a chat message).
/// </summary>
public enum ComChatChannelType
{
    World = 1,
    Private = 3,
}
