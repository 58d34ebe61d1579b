/// <summary>
/// Holds one shared role resource instance, cleared whenever a level is exited.
/// </summary>
public class LevelInstance
{
    public LevelInstance()
    {

    }

    public static RoleResPreInstance roleInstance = new RoleResPreInstance();

    public static void ExitLevel()
    {
        roleInstance.Clear();
    }
}
