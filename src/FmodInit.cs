/// <summary>
/// Readies the sound system at start (BaseConfigLoad, on a background thread): the bank folder
/// and the FMOD studio system.
/// </summary>
public static class FmodInit
{
    public static void Init()
    {
        FMOD_FileRead.InitPath();
        if (FMOD_StudioSystem.System == null)
        {
            Debuger.LogError("FMOD studio system not created!");
        }
    }
}
