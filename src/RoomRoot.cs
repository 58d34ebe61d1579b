/*
 * Lazily attaches one RoomRoot component to the object returned by SceneDestroy.GetObj("RoomRoot")
 * and caches it in a static field for reuse.
 */
using UnityEngine;
using PackTool;

public class RoomRoot : MonoBehaviour
{
    public RoomRoot() { }
    static RoomRoot Instance = null;
    public static RoomRoot instance
    {
        get
        {
            if (Instance == null)
            {
                Instance = SceneDestroy.GetObj("RoomRoot").AddComponent<RoomRoot>();
            }

            return Instance;
        }
    }

    void OnDestroy()
    {
        // Clearing the cache lets the next instance access create a fresh component and makes
        // IsCreate report false.
        Instance = null;
    }

    public static bool IsCreate
    {
        get { return Instance != null ? true : false; }
    }
}
