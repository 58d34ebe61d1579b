using UnityEngine;

// Stand-in for the 2D light asset (nothing is lit): the light component its enter/stay/exit events
// name.
public class Light2D : MonoBehaviour
{
}
