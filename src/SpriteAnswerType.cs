
/// <summary>
/// State of the sprite-answer task (the server's fairyTask/state int).
/// </summary>
public enum SpriteAnswerType
{
    NotFinish = 0,
    NotGetReward,
    HaveGetReward,
}
