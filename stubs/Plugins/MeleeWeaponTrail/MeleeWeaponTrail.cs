using UnityEngine;

// Stand-in for the Melee Weapon Trail asset (nothing is drawn): the trail a weapon would leave. Nothing
// is drawn, so turning it on or off changes nothing.
public class MeleeWeaponTrail : MonoBehaviour
{
    public void SetPlay(bool play) { }
}
