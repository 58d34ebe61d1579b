/*
 * On Awake, finds or adds a ParticleScaler on this object and sets its particleScale from the
 * screen's aspect ratio.
 */
using UnityEngine;

public class ParticleAdapt : MonoBehaviour
{
    private ParticleScaler pScaler = null;
    private void Awake()
    {
        pScaler = this.gameObject.GetComponent<ParticleScaler>();
        if (pScaler == null)
        {
            pScaler = this.gameObject.AddComponent<ParticleScaler>();
        }
        if (pScaler != null)
        {
            int height = Screen.width;
            int width = Screen.height;
            // Screen width over height divided by 1.775, e.g. 1920x1080 gives about 1.0016;
            // narrower screens give less.
            float scaler = ((float)height / (float)width) / 1.775f;
            pScaler.particleScale = scaler;
        }
    }

    private void Start()
    {
    }
}
