// Stand-in for CodeStage Anti-Cheat Toolkit: the source of the keys the Obscured types hide their
// values with.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        [System.ThreadStatic] private static System.Random s_random;

        public static int Next()
        {
            if (s_random == null) s_random = new System.Random();
            return s_random.Next();
        }
    }
}
