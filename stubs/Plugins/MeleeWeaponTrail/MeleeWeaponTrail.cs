using System.Collections.Generic;
using UnityEngine;

// Stand-in for the Melee Weapon Trail asset (nothing is drawn): while playing it records where the
// weapon has been over the last lifeTime seconds; SetPlay(false) stops it and clears the trail.
public class MeleeWeaponTrail : MonoBehaviour
{
    public float lifeTime = 0.3f;

    private bool emit = true;
    private readonly List<KeyValuePair<float, Vector3>> points = new List<KeyValuePair<float, Vector3>>();

    public void SetPlay(bool play)
    {
        emit = play;
        if (!play)
            points.Clear();
    }

    void Update()
    {
        if (!emit)
            return;
        float now = Time.time;
        points.Add(new KeyValuePair<float, Vector3>(now, transform.position));
        points.RemoveAll(p => now - p.Key > lifeTime);
    }
}
