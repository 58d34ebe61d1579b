// Stand-in for the Unity engine: Handheld, the device's movie player. There is none, so a movie cannot play.
namespace UnityEngine
{
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie " + path + ": no movie player");
            return false;
        }
    }

    public enum FullScreenMovieControlMode { CancelOnInput = 2 }
}
