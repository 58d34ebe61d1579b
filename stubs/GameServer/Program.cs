// The plain stand-in for the game's servers (not the real servers): started by the player, or alone.
namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            System.Console.WriteLine("GameServer stand-in: nothing to serve yet");
        }
    }
}
