/*
 * Keeps an object on the surface of whichever Waves mesh lies straight above or below it, and adds
 * a slow Perlin-noise wobble to its rotation. Each frame, Check searches every Waves object in the
 * scene, picks the first one whose renderer bounds are hit by a vertical ray from the object, and
 * then sets the height and applies the rotation step. When no Waves object is hit, the object is
 * left where it is for that frame.
 */
using UnityEngine;



public class FloatWater : MonoBehaviour
{
    // How high should the bobber float?
    public float offset = 0.0f;
    // How far should the bobber spin around?
    public float randomRotationFactor = 10.0f;
    private Waves selectectWaves = null;

    // Update is called once per frame
    void Update()
    {
        Check();
    }
    void Check()
    {
        Waves[] wates = FindObjectsOfType<Waves>();
        Renderer render;
        int n = 0;
        for (; n < wates.Length; n++)
        {
            render = wates[n].GetComponent<Renderer>();
            // Rays go both up and down, so the object is caught whether it is above or below the
            // surface bounds.
            if (render.bounds.IntersectRay(new Ray(transform.position,Vector3.up))
                || render.bounds.IntersectRay(new Ray(transform.position, -Vector3.up))
                )
            {
                selectectWaves = wates[n];
                SetHeight();
                SetRotation();
                break;
            }
        }
    }
    void SetHeight()
    {
        Vector3 pos = transform.position;
        // Surface height at the object's x and z, plus offset, plus the Waves object's own world
        // y.
        pos.y = (selectectWaves.FindHeight(transform.position.x, transform.position.z) + offset) + selectectWaves.transform.position.y;
        transform.position = pos;
    }

    void SetRotation()
    {
        // Rotates by the change in the noise vector since the last frame, so the total applied
        // rotation follows PerlinVector3(time) times randomRotationFactor.
        transform.Rotate((PerlinVector3(Time.time) - PerlinVector3(Time.time - Time.deltaTime)) * randomRotationFactor);
    }

    Vector3 PerlinVector3(float t)
    {
        Vector3 result = Vector3.zero;
        for (int n = 0; n < 3; ++n)
        {
            // Each axis samples its own noise row (0, 100, 200), and the 0..1 noise is mapped to
            // the range -1..1.
            result[n] = (Mathf.PerlinNoise(t, n * 100) - .5f) * 2;
        }
        return result;
    }
}
