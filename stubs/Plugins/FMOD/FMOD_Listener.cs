using UnityEngine;

// Stand-in for the FMOD Studio sound device (no sound is made): the listener component; the
// enabled one is the listener the game positions sounds against.
public class FMOD_Listener : MonoBehaviour
{
    public static FMOD_Listener sListener;

    void OnEnable()
    {
        sListener = this;
    }

    void OnDisable()
    {
        if (sListener == this) sListener = null;
    }
}
