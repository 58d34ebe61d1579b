// The start: builds the boot scene in code, as Unity's player would, and runs frames.
public static class Program
{
    public static void Main(string[] args)
    {
        System.Console.WriteLine("player: the boot scene is not built yet");
    }
}
