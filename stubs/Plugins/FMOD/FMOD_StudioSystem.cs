using UnityEngine;
using FMOD.Studio;

// Stand-in for the FMOD Studio sound device (no sound is made): the scene object that owns the
// studio system. Events are made by path and "play" silently.
public class FMOD_StudioSystem : MonoBehaviour
{
    static FMOD_StudioSystem theObject;
    static FMOD.Studio.System theSystem;

    // made (and kept across scenes) on first ask, with the system
    public static FMOD_StudioSystem instance
    {
        get
        {
            if (theObject == null)
            {
                GameObject host = new GameObject("FMOD_StudioSystem");
                DontDestroyOnLoad(host);
                theObject = host.AddComponent<FMOD_StudioSystem>();
                theSystem = theSystem ?? new FMOD.Studio.System();
            }
            return theObject;
        }
    }

    public static FMOD.Studio.System System { get { return theSystem ?? (theSystem = new FMOD.Studio.System()); } }

    public bool HasInit() { return theSystem != null; }

    // null (and an error in the log) for a path the system does not know
    public EventInstance GetEvent(string path)
    {
        EventInstance made;
        if (System.getEvent(path, out made) == FMOD.RESULT.OK) return made;
        UnityUtil.LogError("no FMOD event " + path);
        return null;
    }

    // a fire-and-forget sound at a place: made, placed, started and let go
    public void PlayOneShot(string path, Vector3 position)
    {
        EventInstance once = GetEvent(path);
        if (once == null) return;
        once.set3DAttributes(UnityUtil.to3DAttributes(position));
        once.start();
        once.release();
    }
}
