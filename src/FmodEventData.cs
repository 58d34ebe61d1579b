/*
 * Wraps one FMOD Studio event instance for the game's sound code. GetEventData returns null when
 * the studio system is not ready or the event cannot be resolved; otherwise it returns an object
 * that has not been started. Callers then start it with PlayFmod, move it with UpdateFmod and stop
 * it with StopFmod. HasFinished uses both the hasStarted flag and the cleared instance reference
 * to report completion.
 */
using FMOD;
using FMOD.Studio;
using UnityEngine;

public class FmodEventData
{
    private EventInstance m_event;
    private bool hasStarted = false;
    private string e_path;
    private string e_id;

    public static FmodEventData GetEventData(string event_path, string event_id = "")
    {
        if (FMOD_StudioSystem.instance == null || !FMOD_StudioSystem.instance.HasInit())
        {
            return null;
        }
        string path = event_path;
        EventInstance m_event = null;

        // When English is selected, guide and player events are first looked up under a localized
        // path. For example, event:/misc/guide/intro becomes event:/misc/guide_en/intro_en, and
        // event:/player/hit becomes event:/player/player_en/hit. If that lookup gives no valid
        // instance, the original path is used instead.
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN && (event_path.StartsWith("event:/misc/guide/") || event_path.StartsWith("event:/player/")))
        {
            if (event_path.StartsWith("event:/misc/guide/"))
            {
                path = event_path.Replace("event:/misc/guide/", "event:/misc/guide_en/");
                path += "_en";
            }
            else
            {
                path = event_path.Replace("event:/player/", "event:/player/player_en/");
            }
            m_event = FMOD_StudioSystem.instance.GetEvent(path);
            if (m_event == null || !m_event.isValid())
            {
                path = event_path;
                m_event = FMOD_StudioSystem.instance.GetEvent(path);
            }
        }
        else
        {
            m_event = FMOD_StudioSystem.instance.GetEvent(path);
        }

        // Either branch can still end with an invalid instance, so validity is checked once here.
        if (m_event == null || !m_event.isValid())
        {
            return null;
        }
        FmodEventData tt = new FmodEventData();
        tt.e_path = path;
        tt.e_id = event_id;
        tt.hasStarted = false;
        tt.m_event = m_event;
        return tt;
    }

    public string GetFmodEventId
    {
        get
        {
            return this.e_id;
        }
    }

    /// <summary>
    /// Position and volume are set before start, so playback begins with them. m_event is used
    /// without a check, so call this only before StopFmod clears it.
    /// </summary>
    public void PlayFmod(Vector3 pos, float volume)
    {
        ATTRIBUTES_3D attributes = UnityUtil.to3DAttributes(pos);
        ERRCHECK(this.m_event.set3DAttributes(attributes));
        ERRCHECK(this.m_event.setVolume(volume));
        ERRCHECK(this.m_event.start());
        this.hasStarted = true;
    }

    /** Updates the 3D attributes for this event instance.
    */
    public void UpdateFmod(Vector3 pos)
    {
        ATTRIBUTES_3D attributes = UnityUtil.to3DAttributes(pos);
        ERRCHECK(this.m_event.set3DAttributes(attributes));
    }

    public void SetVolume(float volume)
    {
        if (m_event == null)
        {
            return;
        }
        ERRCHECK(m_event.setVolume(volume));
    }

    /** Stops the event instance.
     */
    public void StopFmod(bool fade = true)
    {
        // An invalid instance is only dropped. A valid one is stopped, with a fade-out when fade
        // is true, and then released. The null afterwards makes HasFinished return true.
        if (m_event == null)
        {
            return;
        }
        if (!m_event.isValid())
        {
            m_event = null;
            return;
        }
        ERRCHECK(m_event.stop(fade ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE));
        ERRCHECK(m_event.release());
        m_event = null;
    }

    public bool HasFinished()
    {
        // Returns false until PlayFmod has run, so a new event is never reported as finished.
        if (!hasStarted)
        {
            return false;
        }
        if (m_event == null)
        {
            return true;
        }
        return getPlaybackState() == FMOD.Studio.PLAYBACK_STATE.STOPPED;
    }

    public FMOD.Studio.PLAYBACK_STATE getPlaybackState()
    {
        FMOD.Studio.PLAYBACK_STATE playstate = FMOD.Studio.PLAYBACK_STATE.STOPPED;
        // Any result other than OK from the query is reported as STOPPED.
        if (ERRCHECK(this.m_event.getPlaybackState(ref playstate)) == FMOD.RESULT.OK)
        {
            return playstate;
        }
        return FMOD.Studio.PLAYBACK_STATE.STOPPED;
    }

    /// <summary>
    /// Passes the result to UnityUtil.ERRCHECK and returns it unchanged, so callers can also branch
    /// on it.
    /// </summary>
    private FMOD.RESULT ERRCHECK(FMOD.RESULT result)
    {
        UnityUtil.ERRCHECK(result);
        return result;
    }
}
