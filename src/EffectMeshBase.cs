/*
 * Gives mesh effects an overridable DestroySmooth that, by default, destroys the whole GameObject
 * at once.
 */
using UnityEngine;

public class EffectMeshBase : MonoBehaviour
{
    virtual public void DestroySmooth()
    {
        Destroy(gameObject);
    }
}
