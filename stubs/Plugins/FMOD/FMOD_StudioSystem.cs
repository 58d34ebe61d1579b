using UnityEngine;
using FMOD.Studio;

// Stand-in for the FMOD Studio sound device (no sound is made): the scene object that owns the
// studio system. Its transform carries the listener; events are created by path and "play" silently.
public class FMOD_StudioSystem : MonoBehaviour
{
    private static FMOD_StudioSystem sInstance;
    private static FMOD.Studio.System sSystem;

    public static FMOD_StudioSystem instance
    {
        get
        {
            if (sInstance == null)
            {
                GameObject go = new GameObject("FMOD_StudioSystem");
                sInstance = go.AddComponent<FMOD_StudioSystem>();
                DontDestroyOnLoad(go);
                if (sSystem == null) sSystem = new FMOD.Studio.System();
            }
            return sInstance;
        }
    }

    public static FMOD.Studio.System System
    {
        get
        {
            if (sSystem == null) sSystem = new FMOD.Studio.System();
            return sSystem;
        }
    }

    public bool HasInit()
    {
        return sSystem != null;
    }

    public EventInstance GetEvent(string path)
    {
        EventInstance instance;
        if (System.getEvent(path, out instance) != FMOD.RESULT.OK)
        {
            UnityUtil.LogError("FMOD event not found: " + path);
            return null;
        }
        return instance;
    }

    public void PlayOneShot(string path, Vector3 position)
    {
        EventInstance instance = GetEvent(path);
        if (instance == null) return;
        instance.set3DAttributes(UnityUtil.to3DAttributes(position));
        instance.start();
        instance.release();
    }

    void OnDestroy()
    {
        if (sInstance == this) sInstance = null;
    }
}
