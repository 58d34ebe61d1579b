/// <summary>
/// Module of the adventure messages.
/// </summary>
public enum MegType
{
    AdvertureDataEx = 52,
}
