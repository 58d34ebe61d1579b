
/// <summary>
/// Outcome of the SDK login handed to the login panel.
/// </summary>
public enum SdkLoginGameState
{
    SdkSucc = 0,
    SdkSauthError,
    SdkNullUid,
}
